/*
 * Keeps the rush-mode HUD for player 1 up to date: counters, wave number, play time, gauges, score
 * and floating point pop-ups. Start builds a pool of ten pop-up slots from children of
 * m_cPointRoot and hides the part. Open reads every value into an m_nPrev cache and draws it.
 * After that, UpdateUI redraws a counter only when its fresh value differs from the cache, while
 * the gauges are written every frame. SetPoint starts a free slot on a two-leg flight, and each
 * slot that reaches the score target raises the score goal, which then counts up over one second.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI[プレイヤー情報].
/// </summary>
public class UIBattlePlayerRushModeInfo : UIPartsBase
{
	// Inspecter用.
	[SerializeField]
	private Text	m_cJunkPointText = null;
	/// <summary>
	/// Fill image for the special gauge; at a fill of 1.0 or more, UpdateUI also shows
	/// m_cHissatsuGaugeMax and m_cHissatsuMaxObject.
	/// </summary>
	[SerializeField]
	private Image	m_cHissatsuGauge = null;
	[SerializeField]
	private Image	m_cHissatsuGaugeMax = null;
	[SerializeField]
	private GameObject m_cHissatsuMaxObject = null;
	[SerializeField]
	private Image	m_cPlayerBG = null;
	[SerializeField]
	private Image	m_cAttackPowerItemIcon = null;
	[SerializeField]
	private Image	m_cCreateBlockIcon = null;
	[SerializeField]
	private Image	m_cCreateBlockIntervalIcon = null;
	[SerializeField]
	private Text	m_cAttackPowerValue = null;
	[SerializeField]
	private Text	m_cEnemyDestroyCount = null;
	[SerializeField]
	private UINumberImageRenderer	m_cScorePoint = null;
	[SerializeField]
	private UINumberImageRenderer[]	m_aWaveCount = null;
	/// <summary>
	/// Parent of the pop-up slots; Start expects children named Obj_00 to Obj_09.
	/// </summary>
	[SerializeField]
	private Transform	m_cPointRoot = null;
	/// <summary>
	/// The screen position that pop-ups fly to and fade out at during the score-suction leg.
	/// </summary>
	[SerializeField]
	private Transform	m_cPointTargetTrans = null;
	/// <summary>
	/// Curves are sampled with the elapsed time of each one-second leg, and their output is used as
	/// the Lerp rate.
	/// </summary>
	[SerializeField]
	private AnimationCurve	m_cPointScoreMoveAnimationCurve = null;
	[SerializeField]
	private AnimationCurve	m_cPointCrushMoveAnimationCurve = null;
	[SerializeField]
	private UINumberImageRenderer	m_cCurrentEnemyDestroyCount = null;
	[SerializeField]
	private Image			m_cPushPowerUltimate = null;
	[SerializeField]
	private Text			m_cPlayTimeText = null;
	[SerializeField]
	private UINumberImageRenderer	m_cGoalEnemyCount = null;
	[SerializeField]
	private Image			m_cAttackGauge = null;
	[SerializeField]
	private Image			m_cAttackGaugeMax = null;

	// Inspecter用 1/22 
	[SerializeField]
	private Image			m_cInfinite_00 = null;
	/// <summary>
	/// Both infinite images are turned on together once the wave number reaches 99, and Open turns
	/// them off again.
	/// </summary>
	[SerializeField]
	private Image			m_cInfinite_01 = null;
	
	// 定数.
	// フォーマット.
	private static readonly string FORMAT = "00";
	
	// 構造体.
	public class PointData
	{
		// 列挙.
		public enum ESTATE
		{
			/// <summary>
			/// eNONE marks a free slot, parked at s_vDisablePos3; SetPoint only takes slots in this
			/// state.
			/// </summary>
			eNONE = 0,
			eCRUSH_MOVE,	// 破壊位置から移動.
			eSCORE_SUCTION,	// スコアに吸い込まれる処理.
		}
		
		// クラス変数.
		public Transform			m_cTrans = null;
		public UINumberImageRenderer m_cImageNumberRender = null;
		public CanvasGroup			m_cCanvasGroup = null;
		/// <summary>
		/// Start position of the current leg; it is reset to the slot's position when the crush leg
		/// ends.
		/// </summary>
		public Vector3 				m_vMovePos = GlobalParam.vZero;
		/// <summary>
		/// End of the crush leg: the start position plus the direction vector times 200.
		/// </summary>
		public Vector3				m_vCrushEndPos = GlobalParam.vZero;
		public Vector3				m_vDir = GlobalParam.vZero;
		/// <summary>
		/// Time the current leg began, measured against GlobalParam.s_Time.
		/// </summary>
		public float				m_fStartTime;
		/// <summary>
		/// Handle of the pop-in animation started by SetPoint, or -1; it is stopped when the crush
		/// leg ends.
		/// </summary>
		public int					m_nAnimHandle = -1;
		public ESTATE				m_eState;
	}

	// クラス変数.
	private Stage.ECUBE_ID	m_ePlayerCubeID;
	/// <summary>
	/// Ten slots, so at most ten pop-ups can be in flight at once.
	/// </summary>
	private PointData[] 	m_aPointList = new PointData[10];
	/// <summary>
	/// Score count-up runs from m_nStartPoint to m_nEndPoint; when the two are equal, no count-up
	/// is running.
	/// </summary>
	private int				m_nStartPoint = 0;
	private int				m_nEndPoint = 0;
	/// <summary>
	/// Time the current count-up began; it is reset each time a pop-up reaches the target.
	/// </summary>
	private float			m_fStartTime = 0.0f;
	/// <summary>
	/// Each m_nPrev cache holds the last drawn value, so text and renderers are only rebuilt when a
	/// value changes.
	/// </summary>
	private int				m_nPrevPlayerCubePushPower = 0;
	private int				m_nPrevPlayerEnemyDestroyCount = 0;
	private int				m_nPrevPlayerJunkPoint = 0;
	private int				m_nPrevCurrentRushEnemyDestroyCount = 0;
	private int				m_nPrevGoalEnemyDestroyCount = 0;
	private int				m_nPrevWaveCount = 0;
	private int				m_nPrevPlayTime = 0;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		this.RegisterUI(UI.EUI_PARTS_ID.eBATTLE_PLAYER_RUSH_MODE_INFO, true);
		
		// 加算ポイント表示用のデータ生成.
		for(int i = 0; i < this.m_aPointList.Length; i++)
		{
			PointData cPointData = new PointData();
			// Each slot's Transform, CanvasGroup and UINumberImageRenderer all come from the same
			// named child.
			cPointData.m_cTrans = UIUtility.GetComponent<Transform>(this.m_cPointRoot, "Obj_" + i.ToString("00"));
			cPointData.m_cCanvasGroup = cPointData.m_cTrans.GetComponent<CanvasGroup>();
			cPointData.m_cImageNumberRender = cPointData.m_cTrans.GetComponent<UINumberImageRenderer>();
			cPointData.m_cImageNumberRender.Render(9999);	// とりあえず表示しておき、位置情報を確定させておく.
			// Slots start parked off screen at s_vDisablePos3 until SetPoint uses them.
			cPointData.m_cTrans.localPosition = GlobalParam.s_vDisablePos3;
			this.m_aPointList[i] = cPointData;
		}

		// とりあえず一度描画しておく.
		this.m_cCurrentEnemyDestroyCount.Render(99);
		this.m_aWaveCount[0].Render(9);
		this.m_aWaveCount[1].Render(99);
		this.m_cScorePoint.Render(999999999);

        this.SetActive(false);
	}
	
	/// <summary>
	/// 画面描画用の更新.
	/// </summary>
    protected override void UpdateUI()
    {
		// 初回だけは強制更新.
		Character cChara = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);

		// The block icon is refreshed only when the character's block ID changes; the interval
		// icon reuses the same sprite.
		if(this.m_ePlayerCubeID != cChara.m_eCreateBlockID)
		{
			this.m_ePlayerCubeID = cChara.m_eCreateBlockID;
			
			SelroZa.CubeInfo cCubeInfo = StageManager.GetCubeData(this.m_ePlayerCubeID);
			this.m_cCreateBlockIcon.sprite = UIManager.GetIconSprite(cCubeInfo.icon);
			this.m_cCreateBlockIntervalIcon.sprite = this.m_cCreateBlockIcon.sprite;
		}
		
		// プレイヤー.
		// 埋め込みブロックポイント.
		int nPlayerCubePushPower = cChara.m_cStatus.GetCubePushPower();
		if(this.m_nPrevPlayerCubePushPower != nPlayerCubePushPower)
		{
			this.m_nPrevPlayerCubePushPower = nPlayerCubePushPower;
			// A push power of 3 is shown as "x3".
			this.m_cAttackPowerValue.text = string.Format("x{0}", nPlayerCubePushPower.ToString());
		}
		
		// スクラップ（倒した数）.
		int nPlayerEnemyDestroyCount = GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1).m_nEnemyDestroyCount;
		if(this.m_nPrevPlayerEnemyDestroyCount != nPlayerEnemyDestroyCount)
		{
			this.m_nPrevPlayerEnemyDestroyCount = nPlayerEnemyDestroyCount;
			this.m_cEnemyDestroyCount.text = nPlayerEnemyDestroyCount.ToString();
		}
		
		// ジャンクポイント.
		int nPlayerJunkPoint = cChara.m_cStatus.GetAllJunkPoint();
		if(this.m_nPrevPlayerJunkPoint != nPlayerJunkPoint)
		{
			this.m_nPrevPlayerJunkPoint = nPlayerJunkPoint;
			this.m_cJunkPointText.text = nPlayerJunkPoint.ToString();
		}

		// 現在の敵破壊数.
		int nCurrentEnemyDestroyCount = ScrapRushManager.GetCurrentWaveEnemyDestroyCount();
		if(this.m_nPrevCurrentRushEnemyDestroyCount != nCurrentEnemyDestroyCount)
		{
			this.m_nPrevCurrentRushEnemyDestroyCount = nCurrentEnemyDestroyCount;		

			// 現在のウェーブ.
			int nWave = ScrapRushManager.GetCurrentWave() + 1;

			// GetCurrentWave is zero-based, so nWave reaches 99 once it returns 98; from then on,
			// the counters are cleared with Init and replaced by the infinite symbols instead of
			// being rendered.
			if( 99 <= nWave )
			{	// 無限記号.
				// The enabled check makes the Init calls run only once; this block and the one
				// below both set both symbols, so whichever runs first does the work.
				if( ! m_cInfinite_01.enabled )
				{
					m_cInfinite_00.enabled = true;
					m_cInfinite_01.enabled = true;

					this.m_cGoalEnemyCount.Init();
					this.m_cCurrentEnemyDestroyCount.Init();
				}
			}
			else
			{
				this.m_cCurrentEnemyDestroyCount.Render(nCurrentEnemyDestroyCount, FORMAT);
			}
		}

		// 現在の敵破壊目標数
		int nGoalEnemyDestroyCount = ScrapRushManager.GetGoalEnemyDestroyCount();
		if(this.m_nPrevGoalEnemyDestroyCount != nGoalEnemyDestroyCount)
		{
			this.m_nPrevGoalEnemyDestroyCount = nGoalEnemyDestroyCount;

			// 現在のウェーブ.
			int nWave = ScrapRushManager.GetCurrentWave() + 1;
			
			if( 99 <= nWave )
			{	// 無限記号.
				if( ! m_cInfinite_00.enabled )
				{
					m_cInfinite_00.enabled = true;
					m_cInfinite_01.enabled = true;

					this.m_cGoalEnemyCount.Init();
					this.m_cCurrentEnemyDestroyCount.Init();
				}
			}
			else
			{
				this.m_cGoalEnemyCount.Render(nGoalEnemyDestroyCount, FORMAT);
			}
		}

		// ウェーブ数.
		int nWaveCount = ScrapRushManager.GetCurrentWave() + 1;
		// The cache keeps the value before clamping, so 100 is clamped to 99 for display only.
		if(this.m_nPrevWaveCount != nWaveCount)
		{
			this.m_nPrevWaveCount = nWaveCount;

			if( nWaveCount == 100 )
			{
				nWaveCount = 99;	// 99で限界.
			}
			
			// Waves 1 to 9 use the single-digit renderer [0] and higher waves use [1]. For
			// example, a move from wave 9 to wave 10 hides [0], shows [1] and renders 10.
			if( nWaveCount < 10 )
			{
				if( ! this.m_aWaveCount[0].gameObject.activeInHierarchy )
				{
					this.m_aWaveCount[1].gameObject.SetActive(false);
					this.m_aWaveCount[0].gameObject.SetActive(true);
				}
				
				this.m_aWaveCount[0].Render(nWaveCount);
			}
			else
			{
				if( ! this.m_aWaveCount[1].gameObject.activeInHierarchy )
				{
					this.m_aWaveCount[0].gameObject.SetActive(false);
					this.m_aWaveCount[1].gameObject.SetActive(true);
				}
				
				this.m_aWaveCount[1].Render(nWaveCount);
			}
		}

		// 経過時間.
		int nPlayTime = ScrapRushManager.GetPlayTime();
		if(this.m_nPrevPlayTime != nPlayTime)
		{
			this.m_nPrevPlayTime = nPlayTime;

			// For example, 125 seconds gives 2 minutes and 125 - 120 = 5 seconds, shown as "2:05".
			int nPlayTime_Min = nPlayTime / 60;
			int nPlayTime_Sec = nPlayTime - (nPlayTime_Min * 60);;
			
			this.m_cPlayTimeText.text = string.Format(nPlayTime_Min.ToString() + ":" + nPlayTime_Sec.ToString("00"), "0");
		}
		
		this.m_cHissatsuGauge.fillAmount = cChara.GetRushHissatsuGaugeValue();
		
		// The max overlay and its object are switched only on a change, when the fill crosses 1.0
		// in either direction.
		if(this.m_cHissatsuGauge.fillAmount >= 1.0f)
		{
			if(this.m_cHissatsuGaugeMax.enabled == false)
			{
				this.m_cHissatsuMaxObject.SetActive(true);
				this.m_cHissatsuGaugeMax.enabled = true;
			}
		}
		else
		{
			if(this.m_cHissatsuGaugeMax.enabled == true)
			{
				this.m_cHissatsuMaxObject.SetActive(false);
				this.m_cHissatsuGaugeMax.enabled = false;
			}
		}

		m_cAttackGauge.fillAmount = cChara.GetAttackGaugeValue();
		// This reads m_cAttackGaugeMax.enabled before the assignment further down, so it reflects
		// the ultimate flag from the previous frame.
		m_cAttackGauge.enabled = !m_cAttackGaugeMax.enabled;
		
		// スコア.
		if(this.m_nStartPoint != this.m_nEndPoint)
		{
			// The count-up lasts one second, and Mathf.Lerp clamps its rate to 0..1. For example,
			// with a start of 100, an end of 300 and 0.5 s elapsed, it renders 200.
			float fTime = (GlobalParam.s_Time - this.m_fStartTime) / 1.0f;
			this.m_cScorePoint.Render((int)Mathf.Lerp(this.m_nStartPoint, this.m_nEndPoint, fTime));
			
			if(fTime >= 1.0f)
			{
				// Once the count-up is done, setting start to end stops it until a pop-up raises
				// m_nEndPoint again.
				this.m_nStartPoint = this.m_nEndPoint;
			}
		}

		m_cAttackGaugeMax.enabled = cChara.m_bUltimateFlag;
		
		// ポイント.
		for(int i = 0; i < this.m_aPointList.Length; i++)
		{
			float fTime = 0.0f;
			float fRate = 0.0f;
			
			switch(this.m_aPointList[i].m_eState)
			{
			case PointData.ESTATE.eCRUSH_MOVE:
				// 破壊時の位置から移動させる.
				fTime = (GlobalParam.s_Time - this.m_aPointList[i].m_fStartTime) / 1.0f;
				fRate = this.m_cPointCrushMoveAnimationCurve.Evaluate(fTime);
				Vector3 vCrushPos = Vector3.Lerp(this.m_aPointList[i].m_vMovePos, this.m_aPointList[i].m_vCrushEndPos, fRate);
				this.m_aPointList[i].m_cTrans.position = vCrushPos;
				
				if(fTime >= 1.0f)
				{
					// When the crush leg ends, the pop-in animation is stopped, the current
					// position becomes the start of the next leg, and the timer restarts for the
					// suction leg.
					this.StopAnimation(ref this.m_aPointList[i].m_nAnimHandle);
					this.m_aPointList[i].m_vMovePos = this.m_aPointList[i].m_cTrans.position;
					this.m_aPointList[i].m_fStartTime = GlobalParam.s_Time;
					this.m_aPointList[i].m_eState = PointData.ESTATE.eSCORE_SUCTION;
				}
				break;
			case PointData.ESTATE.eSCORE_SUCTION:
				fTime = (GlobalParam.s_Time - this.m_aPointList[i].m_fStartTime) / 1.0f;
				fRate = this.m_cPointScoreMoveAnimationCurve.Evaluate(fTime);
				this.m_aPointList[i].m_cTrans.position = Vector3.Lerp(this.m_aPointList[i].m_vMovePos, this.m_cPointTargetTrans.position, fRate);
				// The pop-up fades from fully opaque to transparent at the same rate it moves
				// toward the target.
				this.m_aPointList[i].m_cCanvasGroup.alpha = Mathf.Lerp(1.0f, 0.0f, fRate);
				
				if(fTime >= 1.0f)
				{
					this.m_aPointList[i].m_eState = PointData.ESTATE.eNONE;
					this.m_aPointList[i].m_cTrans.position = GlobalParam.s_vDisablePos3;
					
					// The score goal is read from the player's rush enemy point only as each
					// pop-up lands, so the shown score rises as points arrive. The count restarts
					// from m_nStartPoint with a fresh start time.
					this.m_nEndPoint = GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1).m_nRushEnemyPoint;
					this.m_fStartTime = GlobalParam.s_Time;
				}
				break;
			}
		}
    }
	
	/// <summary>
	/// 開く.
	/// </summary>
    protected override void Open()
    {
        this.SetActive(true);	// 表示.
		
		Character cChara = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);

		this.m_cAttackPowerItemIcon.sprite = UIManager.GetIconSprite(UI.EICON_ID.eID_ICON_ITEM_OIL);

		SelroZa.CubeInfo cCubeInfo = StageManager.GetCubeData(cChara.m_eCreateBlockID);
		this.m_cCreateBlockIcon.sprite = UIManager.GetIconSprite(cCubeInfo.icon);
		this.m_cCreateBlockIntervalIcon.sprite = this.m_cCreateBlockIcon.sprite;
		
		// Seeding the caches here stops the first UpdateUI from redrawing values that this method
		// already draws.
		this.m_nPrevPlayerCubePushPower = cChara.m_cStatus.GetCubePushPower();
		this.m_nPrevPlayerEnemyDestroyCount = GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1).m_nEnemyDestroyCount;
		this.m_nPrevPlayerJunkPoint = cChara.m_cStatus.GetAllJunkPoint();
		this.m_nPrevCurrentRushEnemyDestroyCount = GameParam.GetPlayerParam(ECHARACTER_NO.eNO_1).m_nEnemyDestroyCount;
		this.m_nPrevGoalEnemyDestroyCount = ScrapRushManager.GetGoalEnemyDestroyCount();
		this.m_nPrevWaveCount = ScrapRushManager.GetCurrentWave() + 1;
		this.m_nPrevPlayTime = ScrapRushManager.GetPlayTime();
		
		int nPlayTime_Min = this.m_nPrevPlayTime / 60;
		int nPlayTime_Sec = this.m_nPrevPlayTime - (nPlayTime_Min * 60);;

		this.m_cPlayTimeText.text = string.Format(nPlayTime_Min.ToString() + ":" + nPlayTime_Sec.ToString("00"), "0");
		this.m_cAttackPowerValue.text = string.Format("x{0}", this.m_nPrevPlayerCubePushPower.ToString());
		this.m_cEnemyDestroyCount.text = this.m_nPrevPlayerEnemyDestroyCount.ToString();		
		this.m_cJunkPointText.text = this.m_nPrevPlayerJunkPoint.ToString();
		
		this.m_cCurrentEnemyDestroyCount.Render(this.m_nPrevCurrentRushEnemyDestroyCount, FORMAT);
		this.m_cGoalEnemyCount.Render(this.m_nPrevGoalEnemyDestroyCount, FORMAT);
		this.m_cScorePoint.Render(0);
		
		// The single-digit or two-digit wave renderer is picked here the same way as in UpdateUI,
		// so the first update does not need to switch them.
		if(this.m_nPrevWaveCount < 10)
		{
			this.m_aWaveCount[1].gameObject.SetActive(false);
			this.m_aWaveCount[0].gameObject.SetActive(true);
			this.m_aWaveCount[0].Render(this.m_nPrevWaveCount);
		}
		else
		{
			this.m_aWaveCount[0].gameObject.SetActive(false);
			this.m_aWaveCount[1].gameObject.SetActive(true);
			this.m_aWaveCount[1].Render(this.m_nPrevWaveCount);
		}
		
		this.m_cJunkPointText.text = cChara.m_cStatus.GetAllJunkPoint().ToString();
		
		this.m_cHissatsuGauge.fillAmount = cChara.GetRushHissatsuGaugeValue();
		this.m_cHissatsuGaugeMax.enabled = false;
		this.m_cHissatsuMaxObject.SetActive(false);
		
		this.m_cPushPowerUltimate.enabled = false;
		
		// 初期化.
		this.m_nStartPoint = 0;
		this.m_nEndPoint = 0;

		for(int i = 0; i < this.m_aPointList.Length; i++)
		{
			this.m_aPointList[i].m_eState = PointData.ESTATE.eNONE;
			this.m_aPointList[i].m_cTrans.position = GlobalParam.s_vDisablePos3;
		}
		
		// 無限記号表示はリセットしておく
		m_cInfinite_00.enabled = false;
		m_cInfinite_01.enabled = false;
    }
	
	/// <summary>
	/// 閉じる.
	/// </summary>
    protected override void Close()
    {
		this.SetActive(false);	// 非表示.
		this.m_cTransform.localPosition = GlobalParam.vUp * 1000;	// 念のため画面外に.
    }
	
	/// <summary>
	/// クリエイトブロックのインターバル時間をセット.
	/// </summary>
	public void SetCreateBlockUseTime(float fNormalTime)
	{
		// fNormalTime is a 0..1 progress value used as the fill; at 1 or more the interval overlay
		// is hidden.
		this.m_cCreateBlockIntervalIcon.fillAmount = fNormalTime;
		
		if(fNormalTime >= 1.0f)
		{
			this.m_cCreateBlockIntervalIcon.enabled = false;
		}
		else
		{
			this.m_cCreateBlockIntervalIcon.enabled = true;
		}
	}
	
	/// <summary>
	/// 加算ポイントを設定する.
	/// </summary>
	public void SetPoint(int nAddPoint, ref Vector3 vPos, EMOVE_DIRECTION eDir)
	{
		// 加算ポイント表示用のデータ生成.
		Camera cUICamera = CameraManager.GetUICamera();
		// The first free slot takes the pop-up; if all ten are in flight, this point is not shown.
		for(int i = 0; i < this.m_aPointList.Length; i++)
		{
			if(this.m_aPointList[i].m_eState != PointData.ESTATE.eNONE)	// 使用中.
			{
				continue;
			}
			
			// 向きベクトルを取得（画面外まで飛ばすため、長めのベクトル）.
			BattleUtility.GetDirectionVector(ref this.m_aPointList[i].m_vDir, eDir);
			
			this.m_aPointList[i].m_eState = PointData.ESTATE.eCRUSH_MOVE;
            // The world position is turned into a screen position, and the crush leg ends 200
            // units along the direction vector.
            this.m_aPointList[i].m_vMovePos = UIUtility.ToScreenPositionCaseScreenSpaceOverlay(ref vPos, cUICamera);
            this.m_aPointList[i].m_vCrushEndPos = this.m_aPointList[i].m_vMovePos + (this.m_aPointList[i].m_vDir * 200.0f);
			this.m_aPointList[i].m_cImageNumberRender.Render(nAddPoint);
            this.m_aPointList[i].m_fStartTime = GlobalParam.s_Time;
			this.m_aPointList[i].m_cCanvasGroup.alpha = 1.0f;
			// The handle is kept so that UpdateUI can stop this animation when the crush leg ends.
			this.m_aPointList[i].m_nAnimHandle = this.PlayAnimation(this.m_aPointList[i].m_cTrans, "uianim_battle_rush_point_in");
			
			break;
		}
	}
}
