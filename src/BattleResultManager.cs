using DG.Tweening;
using GamepadInput;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// バトルリザルトマネージャー
/// </summary>
public class BattleResultManager : ManagerBase<BattleResultManager>
{
	public class ResultTeamObjectData
	{
		public Transform m_cTrans;							// オブジェクトのパワプレ参照
		public Transform m_cCharaTrans;						// キャラオブジェクトのパワプレ参照
		public Transform m_cJunkBoxTrans;					// ガラクタオブジェクトのパワプレ参照
		public Transform m_cJunkBoxCoverTrans;				// ガラクタオブジェクトのカバーのパワプレ参照
		public Transform m_cJunkCreatePointTrans;			// ガラクタを作成座標のパワプレ参照
		public Text m_cJunkCountText;						// ガラクタ数のUI参照
		public Transform m_cRareJunkTrans;					// レアガラクタのパワプレ参照
		public Animation m_cRareJunkAnimation;				// レアガラクタのアニメーション参照
		public AnimationState m_cRareJunkAnimationState;	// レアガラクタのアニメーションステータス
		public Image[] m_aRankIconList;						// ランクアイコンのUI参照リスト
		public Image m_cWinIcon;							// 勝利アイコン
		public Image m_cLoseIcon;							// 敗北アイコン
		public float m_fStartTime;							// 開始時間(上の個数を算出するときに使う)
		public int m_nRank;									// 順位
		public bool m_bRareJunk;							// レアガラクタを持ってたたかどうか
		public int m_nTempJunkPoint;						// 途中までのガラクタポイント
		public int m_nTempRareJunkCount;					// 途中まで到達したレアガラクタのインデックス
		public int m_nTeamSumPoint;							// チーム合計ポイント
		public int m_nTeamSumRareCount;						// チーム合計レアガラクタ数
		public bool m_bCreatedJunk;							// ガらくた作ったか

		public List<BattleResultCharacter> m_lstResultCharacters = new List<BattleResultCharacter>();	// ポイントマッチリザルト用キャラクターリスト
		public GameDefine.ETEAM_TYPE m_eTeamID = GameDefine.ETEAM_TYPE.eMAX;							// ガラクタを回収したチームのID
		public List<Stage.EJUMK_ID> m_lstRareJunkHistory = new List<Stage.EJUMK_ID>();
	}

	// リザルトで使うレアガラクタの定義
	private class ResultRareJunkData
	{
		public JunkObject	m_cJunk;
		public int			m_nTeamIndex;
	}

	// どのバトルリザルト遷移に入ったか
	public enum EEND_TRANSITION_TYPE
	{
		eRESTART,
		eSTAGE_SELECT,
		eBATTLE_PREPARE,
		eMODE_SELECT,
		eMISSION_NEXT,
		eMISSION_CONTINUE,
		eMISSION_END,
		eFINISH_TUTORIAL,
		eTUTORIAL_FAILURE,
	}

	private enum ESEQ_STATE
	{
		eNONE,
		ePOINT_INIT,
		ePOINT_CHARA_IN,
		ePOINT_JUNK_COUNT_SHOW,
		ePOINT_RARE_JUNK,
		ePOINT_LAST_RESULT,
		eSURVIVAL_INIT,
		eSURVIVAL_CAMERA_ZOOM_IN,
		eSURVIVAL_CAMERA_ZOOM_OUT,
		eJUNK_STEAL_INIT,
		eJUNK_STEAL_CHARA_IN,
		eJUNK_STEAL_JUNK_COUNT_SHOW,
		eJUNK_STEAL_JUNK_FALL,
		eJUNK_STEAL_LAST_RESULT,
		eBOSS_INIT,
		eBOSS_WIN_EVENT,
		eBOSS_WIN_ACTION_STARTWAIT,
		eBOSS_WIN_ACTION,
		eBOSS_VICTORY_CUT,
		eBOSS_PLAYER_LOSE,
		eRUSH_INIT,
		eRUSH_RESULT,
		eRESULT_LAST,
		eBONUS_RESULT,
		eSELECT_UI,
		eFINISH,
	}

	//*************************************************************************
	// ポイントマッチリザルト
	//*************************************************************************

	public static readonly Vector3 RESULT_MAP_POS = new Vector3(5000, 0, 0);
	private const int CREATE_MAX_JUNK_COUNT_JUNKSTEAL	= 1000;		// ガラクタ強奪リザルトでの最大ゴミ作成数
	private const int JUNK_STEAL_TEAM_COUNT				= 2;		// ガラクタ強奪リザルトのチーム数
	private const float CREATE_JUNK_RATE				= 0.4f;		// ガラクタ作成本数に使う割合
	private const int CREATE_MAX_JUNK_COUNT				= 500;		// ゴミ作成最大数
	private const int WIN_ACTION_COUNT					= 2;		// 勝利時のモーションパターン数

	[SerializeField] private GameObject m_cResultRoot;												// リザルトモードのトップノード
	[SerializeField] private Transform m_cPlayerRoot;												// リザルトモードのプレイヤーオブジェクトのパワプレ参照
	[SerializeField] private AnimationCurve m_cZoomOutAnimationCurve = new AnimationCurve();		// アニメーションカーブ
	[SerializeField] private GameObject[] m_aHiddenSurvivalMatchGameObjects;						// サバイバルマッチ時に非表示にするゲームオブジェクトのパワプレ参照
	[SerializeField] private GameObject[] m_aHiddenPointMatchGameObjects;							// サバイバルマッチとボスバトル時に非表示にするゲームオブジェクトのパワプレ参照
	[SerializeField] private MonoBehaviour[] m_aHiddenSurvivalMatchComponents;						// サバイバルマッチ時に非表示にするコンポーネントのパワプレ参照
	[SerializeField] private MonoBehaviour[] m_aHiddenPointMatchComponents;							// サバイバルマッチとボスバトル時に非表示にするコンポーネントのパワプレ参照
	[SerializeField] private Image m_cLastResultBG;													// 最後のリザルトの背景
	[SerializeField] private MeshRenderer[] m_aLastResultWinEffect;									// 最後のリザルトのエフェクト
	[SerializeField] private GameObject m_cSurvivalCameraObj;										// カメラ参照
	[SerializeField] private GameObject m_cResultCameraObj;											// リザルト用カメラ参照
	[SerializeField] private Light m_cPointResultCharacterLight;									// ポイントマッチのリザルト演出で使うライト
	[SerializeField] private RawImage m_cBackgroundImage;											// カメラのクリアカラー代わりになる画像のUI参照
	[SerializeField] private UIBattleResultVictoryCutIn m_cResultVictoryCutIn;						// サバイバルビクトリーカットイン
	[SerializeField] private UIBattleResultSurvivalVictory m_cResultSurvivalVictory;				// サバイバルビクトリーカットイン
	[SerializeField] private UIBattleResultPointVictory m_cResultPointVictory;						// ポイントマッチリザルトターン数Victory
	[SerializeField] private Light m_cVictoryCutinLight;											// ビクトリーカットインで使うライト
	[SerializeField] private GameObject m_cJunkBankLightGroup;										// ガラクタ回収演出で使うライトグループ
	private UtilSequence<ESEQ_STATE> m_eSeqState = new UtilSequence<ESEQ_STATE>();					// ポイントマッチリザルトのシーケンス
	private ResultTeamObjectData[] m_aTeamObjectList = new ResultTeamObjectData[(int) GameDefine.ETEAM_TYPE.eMAX];	// リザルトチーム用オブジェクトリスト
	private Vector3 m_vStartPos = new Vector3();													// 開始座標番号
	private Vector3 m_vEndPos = new Vector3();														// 終了座標番号
	private List<int> m_lstWinTeamIndexs = new List<int>();											// 1位だったチームのインデックスのリスト
	private int m_nResultConfettiHandle = -1;														// リザルトで生成した紙吹雪のエフェクトのハンドル
	private List<JunkObject> m_lstJunkObjectList = new List<JunkObject>();							// リザルトで生成したゴミのリスト
	private List<ResultRareJunkData> m_lstRareJunkList = new List<ResultRareJunkData>();			// リザルトで生成したレアガラクタリスト
	private int m_nSE_DrumID = -1;																	// ドラムSEのID
	private List<JunkObject> lstJunkBankJunks = new List<JunkObject>();								// ガラクタ回収演出で生成したゴミのリスト
	private List<Light> m_lstActiveLightList = new List<Light>(10);								// リザルト中に無効化したライトのリスト



	//*************************************************************************
	// サバイバルマッチリザルト
	//*************************************************************************

	/// <summary>
	/// サバイバル非表示用オブジェクトのGetter/Setter
	/// </summary>
	/// <value>The A hidden survival match game objects.</value>
	public GameObject[] AHiddenSurvivalMatchGameObjects
    {
        get { return m_aHiddenSurvivalMatchGameObjects; }
        set { m_aHiddenSurvivalMatchGameObjects = value; }
    }

	#region 変数宣言

	// Use this for initialization
	protected override void DoAwake()
	{
		m_cPlayerRootAnimation = m_cPlayerRoot.GetComponent<Animation>();
		m_cWinLightAnimation = m_aLastResultWinEffect[0].transform.GetComponent<Animation>();

		for (int i = 0; i < m_aTeamObjectList.Length; ++i)
		{
			ResultTeamObjectData cTeam		= new ResultTeamObjectData();
			cTeam.m_cTrans					= m_cPlayerRoot.Find("Player_" + i.ToString("00"));
			cTeam.m_cCharaTrans				= cTeam.m_cTrans.Find("chara");
			cTeam.m_cJunkBoxTrans			= cTeam.m_cTrans.Find("junkbox");
			cTeam.m_cJunkCreatePointTrans	= cTeam.m_cJunkBoxTrans.Find("JunkCreatePoint");
			cTeam.m_cJunkBoxCoverTrans		= cTeam.m_cJunkBoxTrans.Find("Cover");
			cTeam.m_cJunkCountText			= cTeam.m_cJunkBoxTrans.Find("Text_Count").GetComponent<Text>();
			cTeam.m_cRareJunkTrans			= cTeam.m_cTrans.Find("rarejunk");
			cTeam.m_cRareJunkAnimation		= cTeam.m_cRareJunkTrans.GetComponent<Animation>();
			cTeam.m_aRankIconList			= new Image[(int) GameDefine.ETEAM_TYPE.eMAX];
			cTeam.m_cWinIcon				= UIUtility.GetComponent<Image>(cTeam.m_cTrans, "Image_WinIcon");
			cTeam.m_cLoseIcon				= UIUtility.GetComponent<Image>(cTeam.m_cTrans, "Image_LoseIcon");
			for (int j = 0; j < cTeam.m_aRankIconList.Length; ++j)
			{
				cTeam.m_aRankIconList[j]	= cTeam.m_cTrans.Find("Image_Rank" + j.ToString("00")).GetComponent<Image>();
				cTeam.m_aRankIconList[j].enabled = false;
			}

			m_aTeamObjectList[i] = cTeam;
		}

		m_cResultRoot.SetActive(false);
		m_cJunkBankLightGroup.SetActive(false);
	}

	/// <summary>
	/// インスタンスの番号を返す
	/// </summary>
	/// <returns>The type.</returns>
	public override EMANAGER_TYPE ManagerType()
	{
		return EMANAGER_TYPE.eBATTLE_RESULT;
	}

	#endregion

	private Animation m_cPlayerRootAnimation;	// プレイヤールートのアニメーション
	private Animation m_cWinLightAnimation;		// 勝利ライトのアニメーション
	private AnimationState m_cAnimationState;	// リザルトアニメーション用ステートマシン
	private float m_fElapsedTime;				// 経過時間
	private float m_fStartTime;					// 開始時間
	private EEND_TRANSITION_TYPE m_eEndTransitionType = EEND_TRANSITION_TYPE.eRESTART;	// どの遷移に移行するか保存しておく
	private int m_nRareJunkCount;				// レアガラクタの数をカウント
	private bool m_bPlayFlag = false;
	private BattleMapObject m_cBattleMapObjectData;		//!< マップに配置しているオブジェクトのデータを参照するためのコンポーネント

	private void Update()
	{
		Update_Point();
		Update_Survival();
		Update_Boss();
		Update_JunkSteal();
		Update_Rush();

		switch ( m_eSeqState.GetSequence() )
		{
		case ESEQ_STATE.eRESULT_LAST:
			UpdateResultLast();
			break;

		// ボーナス演出
		case ESEQ_STATE.eBONUS_RESULT:
			UpdateBonusResult();
			break;

		case ESEQ_STATE.eSELECT_UI:
			UpdateTransitionSelectUI();
			break;
		}
	}

	#region ボスバトル

	/// <summary>
	/// 演出の開始
	/// </summary>
	private void Play_Boss()
	{
		m_eSeqState.ChangeSequence( ESEQ_STATE.eBOSS_INIT );
	}

	/// <summary>
	/// 更新
	/// </summary>
	private void Update_Boss()
	{
		switch ( m_eSeqState.GetSequence() )
		{
		// 初期化
		case ESEQ_STATE.eBOSS_INIT:
			UpdateBossInit();
			break;

			//BOSSバトル終了イベント
		case ESEQ_STATE.eBOSS_WIN_EVENT:
			UpdateBossWinEvent();
			break;

		case ESEQ_STATE.eBOSS_WIN_ACTION_STARTWAIT:
			UpdateBossWinActionStartWait();
			break;

		case ESEQ_STATE.eBOSS_WIN_ACTION:
			UpdateBossWinAction();
			break;

		case ESEQ_STATE.eBOSS_VICTORY_CUT:
			UpdateBossVictoryCut();
			break;

		case ESEQ_STATE.eBOSS_PLAYER_LOSE:
			UpdatePlayerLose();
			break;
		}
	}

	void UpdateBossInit()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			GameParamUtil.SaveBattleData();
			SoundManager.StopCurrentBGM( 0.5f );

			m_fElapsedTime = 0f;
			m_eSeqState.SetSequenceInit( true );

			// チームリストの作成
			for ( GameDefine.ETEAM_TYPE i = GameDefine.ETEAM_TYPE.eMIN; i < GameDefine.ETEAM_TYPE.eMAX; ++i )
			{
				int nIndex = ( int ) i;
				m_aTeamObjectList[ nIndex ].m_lstResultCharacters.Clear();
				m_aTeamObjectList[ nIndex ].m_eTeamID = i;
				m_aTeamObjectList[ nIndex ].m_nRank = ( int ) GameDefine.ETEAM_TYPE.eMAX;
			}

			//勝ちか負けか
			if ( MissionManager.IsClearMission() == true )
			{
				// マップをリセットしておく
				TileManager.ResetTileObjectState();

				// 演出開始
				m_eSeqState.ChangeSequence( ESEQ_STATE.eBOSS_WIN_EVENT );
			}
			else
			{
				// 負けシーケンスへ
				m_eSeqState.ChangeSequence( ESEQ_STATE.eBOSS_PLAYER_LOSE );
			}
		}
	}

	public void UpdateBossWinEvent()
	{
#if true
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			//---InGameUI消す---
			//プレイヤーパネル、各ボタン、ミッションストーリー
			UIUtility.Close( UI.EUI_PARTS_ID.eID_BATTLE_FINISH );
			UIBattleController.ClosePlayerUI();

			//タイルを消す
			TileManager.DestroyField();

			//キャラクターの情報表示
			PlayerManager.PlayerCharacterData[] aPlayerData = PlayerManager.GetCharacters();
			for ( int nPlayerLoop = 0; nPlayerLoop < aPlayerData.Length; nPlayerLoop++ )
			{
				if ( aPlayerData[ nPlayerLoop ].m_bNullCharacter == false )
				{
					//キャラクター表示
					aPlayerData[ nPlayerLoop ].m_cCharacter.GetTimelineActor().PlayableActor( ( 1 + nPlayerLoop ) );
				}
			}
			EnemyManager.GetCharacter( EnemyManager.EEMENY_TYPE.eENEMY_1 ).GetTimelineActor().PlayableActor( 7 );
			EnemyManager.GetCharacter( EnemyManager.EEMENY_TYPE.eENEMY_2 ).GetTimelineActor().PlayableActor( 8 );
			EnemyManager.GetCharacter( EnemyManager.EEMENY_TYPE.eENEMY_3 ).GetTimelineActor().PlayableActor( 9 );

			//ボスキャラクターの表示
			BossCharacter cBossCharaObj = EnemyManager.GetBossCharcter();
			cBossCharaObj.GetTimelineEventActor().PlayableActor( 15 );	//ボスをタイムラインに映す
			cBossCharaObj.OnStartMissionVictoryEvent();

			//小ボスキャラクターの表示
			SmallBossCharacter cSmallBossObj = EnemyManager.GetSmallBossCharacter() as SmallBossCharacter;
			cSmallBossObj.GetTimelineActor().PlayableActor( 10 );

			//---ビクトリー用マップ---
			TileManager.s_TileNum_X = 13;
			TileManager.s_TileNum_Z = 11;

			//演出の開始
			Vector3 vTemp = GlobalParam.vZero;
			TimelineEventManager.PlayEvent( ref vTemp, "lanrolia_mission_boss_victory", false );
			m_eSeqState.SetSequenceInit( true );
		}
		else if ( m_eSeqState.GetStep() == 0 )
		{
			if ( TimelineEventManager.IsPlaying() == false )
			{
				//マップを消す
				TileManager.s_TileNum_X = 0;
				TileManager.s_TileNum_Z = 0;

				m_eSeqState.NextStep();
			}
		}
		else if ( m_eSeqState.GetStep() == 1 )
		{
			//ビクトリ後のドラマチックシーンが終了 ( ビクトリー用画像が非表示 )
			if ( UIUtility.IsMissionStoryEnd() == true )
			{
				m_eSeqState.NextStep();
				//次画面フェードアウト
				UtilFade.FadeOut( ref GlobalParam.cColorBlack, false );
			}
		}
		else if ( m_eSeqState.GetStep() == 2 )
		{
			//フェードアウト終了
			if ( UtilFade.GetFinish() == true )
			{
				m_eSeqState.ChangeSequence( ESEQ_STATE.eBOSS_WIN_ACTION_STARTWAIT );
			}
		}
#endif
	}

	public void UpdateBossWinActionStartWait()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			// 不要なオブジェクトを非表示にする
			for ( int i = 0; i < AHiddenSurvivalMatchGameObjects.Length; ++i )
			{
				AHiddenSurvivalMatchGameObjects[ i ].SetActive( false );
			}
			for ( int i = 0; i < m_aHiddenSurvivalMatchComponents.Length; ++i )
			{
				m_aHiddenSurvivalMatchComponents[ i ].enabled = false;
			}
			// バトルオブジェクトの非表示を行う
			ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetBackgroundObject().SetActive( false );
			ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetLightObject().SetActive( false );

			// カメラを有効化
			m_cSurvivalCameraObj.SetActive( true );
			m_cSurvivalCameraObj.GetComponent<PostProcessingBehaviour>().enabled = true;

			// シーン読み込み
			ScrapDollSceneManager.AdditiveLoad( SceneDefine.ESCENE.eBATTLE_RESULT, false );	// ロード開始
			m_eSeqState.SetSequenceInit( true );
		}
		else if ( m_eSeqState.GetStep() == 0 )
		{
			// ローディング待ち
			if ( ScrapDollSceneManager.IsLoadedScene( SceneDefine.ESCENE.eBATTLE_RESULT ) == true )
			{
				//明るくさせるのでミッションストーリー解放
				UIUtility.Close( UI.EUI_PARTS_ID.ePICTURE_STORY_SHOW );
				//フェードインさせる[GlobalParam.csvのFOR_MISSIONは 勝利演出通過後起動の為引数にfalse]
				UtilFade.FadeIn( ref GlobalParam.cColorBlack, false );

				SoundManager.PlayBGM( SoundLabel.EBGMID.eID_SND_BGM_BATTLE_RESULT, 0.0f, 0.0f, true, false );

				QualitySettings.shadowDistance = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.BATTLE_RESULT_SHADOW_DISTANCE );

				Transform cTileTrans = TileManager.GetTileRoot();
				GameObjectUtil.SetLayer( cTileTrans.gameObject, 18 );
				cTileTrans.localPosition = RESULT_MAP_POS;	// 見えないところに持っていく

				int nHalfX = ( int ) BattleUtility.RoundToInt( TileManager.s_TileNum_X / 2.0f );
				int nHalfZ = ( int ) BattleUtility.RoundToInt( TileManager.s_TileNum_Z / 2.0f );
				m_lstWinTeamIndexs.Clear();
				GameDefine.ETEAM_TYPE eWinTeam = BattleManager.GetSurvivalVictoryTeamID();
				if ( eWinTeam == GameDefine.ETEAM_TYPE.eMAX )
				{
					eWinTeam = BattleUtility.GetAliveTeamID( null );
				}

				Vector3 vPos = new Vector3( 8.0f, -0.5f, 5.0f );

				//キャラクターの座標
				int nIndex = 0;
				float fOffset = 0f;

				int nWinIndex = 0;
				m_lstWinTeamIndexs.Add( nWinIndex );
				m_aTeamObjectList[ nWinIndex ].m_nRank = 1;
				{
					List<Character> cCharaList = BattleUtility.GetTeamCharacters( GameDefine.ETEAM_TYPE.eMIN );
					int nSum = cCharaList.Count;
					for ( int j = 0; j < nSum; j++ )
					{
						Chara_Status.ELEVEL eLevel = cCharaList[ j ].GetCurrentLevel();

						Character cChara = cCharaList[ j ];
						cChara.SetPause( true );
						cChara.m_cRigidBody.isKinematic = true;
						GameObjectUtil.SetLayer( cChara.gameObject, 18 );

						BattleResultCharacter cResultChara = cChara.gameObject.AddComponent<BattleResultCharacter>();
						cResultChara.SetupParam( cCharaList[ j ], cCharaList[ j ].m_cResultParam );
						m_aTeamObjectList[ nWinIndex ].m_lstResultCharacters.Add( cResultChara );


						//マテリアルの設定
						Renderer cRenderer = cResultChara.GetComponentInChildren<Renderer>();
						if ( cRenderer != null )
						{
							cRenderer.material = CharacterSkinManager.GetCharacterSkinMaterial( cCharaList[ j ].m_ePlayerNo, eLevel );
						}

						switch ( nSum )
						{
						case 1:	// 1人
							fOffset = 0;
							break;

						case 2:	// 2人
							fOffset = nIndex * 1f - 0.5f;
							break;

						case 3:	// 3人
							fOffset = nIndex * 1f - 1f;
							break;

						case 4:
							fOffset = nIndex * 1f - 1.5f;
							break;

						default:
							break;
						}

						Vector3 vCharaPos = new Vector3( vPos.x, vPos.y, vPos.z + fOffset );
						nIndex++;
						cChara.GetSelfTrans().SetParent( m_cResultRoot.transform );
						cChara.GetSelfTrans().localPosition = vCharaPos;
						cChara.GetSelfTrans().localPosition += RESULT_MAP_POS;  // 見えないところに持っていく
						cChara.GetSelfTrans().localEulerAngles = new Vector3( 0.0f, 90.0f, 0.0f );
						cChara.GetSelfTrans().localScale = GlobalParam.vOne * 1.0f;
					}
				}

				//ボスの処理
				BossCharacter cChara02 = (BossCharacter) EnemyManager.GetBossCharcter();
				cChara02.GetSelfTransform().localPosition = new Vector3( 3f, -0.5f, 5f );
				cChara02.GetSelfTransform().localPosition += RESULT_MAP_POS;        // 見えないところに持っていく
				cChara02.GetSelfTransform().localEulerAngles = new Vector3( 0.0f, 90.0f, 0.0f );
				GameObjectUtil.SetLayer( cChara02.gameObject, 18 );
				cChara02.m_cAnimator.Play( "Base Layer.chrmd_50_boss_lose" );

				m_cResultCameraObj.SetActive( true );
				m_eSeqState.NextStep();
			}
		}
		else if ( m_eSeqState.GetStep() == 1 )
		{
			if ( UtilFade.GetFinish() == true )
			{
				m_eSeqState.ChangeSequence( ESEQ_STATE.eBOSS_WIN_ACTION );
			}
		}
	}

	public void UpdateBossWinAction()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			m_eSeqState.SetSequenceInit( true );

			// 開始時間を取る
			m_fElapsedTime = 0;
		}
		else
		{
			m_fElapsedTime += GlobalParam.s_DeltaTime;
			if ( m_fElapsedTime >= 0.5f )
			{
				int nWinIndex = m_lstWinTeamIndexs[ 0 ];
				int nType = UnityEngine.Random.Range( 0, WIN_ACTION_COUNT );
				for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
				{
					if ( nWinIndex != i )
					{
						// 敗北時の処理
						for ( int j = 0; j < m_aTeamObjectList[ i ].m_lstResultCharacters.Count; ++j )
						{
							m_aTeamObjectList[ i ].m_lstResultCharacters[ j ].LossAction();
						}
					}
					else
					{
						// 勝利時の処理
						for ( int j = 0; j < m_aTeamObjectList[ i ].m_lstResultCharacters.Count; ++j )
						{
							m_aTeamObjectList[ i ].m_lstResultCharacters[ j ].WinAction( nType );
						}
					}
				}
				m_fElapsedTime = 0f;
				m_eSeqState.ChangeSequence( ESEQ_STATE.eBOSS_VICTORY_CUT );
			}
		}
	}
	//ビクトリー演算終了を待つ
	public void UpdateBossVictoryCut()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			m_eSeqState.SetSequenceInit( true );
		}

		// 勝ったチームのアニメーションが終了したか
		bool bWinAnimationEnd = true;
		for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
		{
			ResultTeamObjectData cTeamObjectData = m_aTeamObjectList[ i ];

			if ( cTeamObjectData.m_nRank == 1 &&
			     cTeamObjectData.m_lstResultCharacters.Count > 0 &&
			     cTeamObjectData.m_lstResultCharacters[ 0 ].IsAnimationPlayEnd() == false )
			{
				bWinAnimationEnd = false;
				break;
			}
		}

		// ビクトリーカットインが終了したらリザルト表示
		if ( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_RESULT_SURVIVAL_VICTORY ) == true &&
		     bWinAnimationEnd == true )
		{
			// リザルトに遷移
			m_eSeqState.ChangeSequence( ESEQ_STATE.eRESULT_LAST );
		}
	}


	private void UpdatePlayerLose()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			// 不要なオブジェクトを非表示にする
			for ( int i = 0; i < AHiddenSurvivalMatchGameObjects.Length; ++i )
			{
				AHiddenSurvivalMatchGameObjects[ i ].SetActive( false );
			}
			for ( int i = 0; i < m_aHiddenSurvivalMatchComponents.Length; ++i )
			{
				m_aHiddenSurvivalMatchComponents[ i ].enabled = false;
			}

			// バトルオブジェクトの非表示を行う
			ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetBackgroundObject().SetActive( false );
			ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetLightObject().SetActive( false );

			// カメラを有効化
			m_cSurvivalCameraObj.SetActive( true );
			m_cSurvivalCameraObj.GetComponent<PostProcessingBehaviour>().enabled = true;

			ScrapDollSceneManager.AdditiveLoad( SceneDefine.ESCENE.eBATTLE_RESULT, false );
			m_eSeqState.SetSequenceInit( true );
		}

		if ( m_eSeqState.GetStep() == 0 )
		{
			// ローディング待ち
			if ( ScrapDollSceneManager.IsLoadedScene( SceneDefine.ESCENE.eBATTLE_RESULT ) == true )
			{
				//オープ後リザルト起動
				UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE );

				SoundManager.PlayBGM( SoundLabel.EBGMID.eID_SND_BGM_BATTLE_RESULT, 0.0f, 0.0f, true, false );

				QualitySettings.shadowDistance = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.BATTLE_RESULT_SHADOW_DISTANCE );

				Transform cTileTrans = TileManager.GetTileRoot();
				GameObjectUtil.SetLayer( cTileTrans.gameObject, 18 );
				cTileTrans.localPosition = RESULT_MAP_POS;	// 見えないところに持っていく

				for ( GameDefine.ETEAM_TYPE eTeam = GameDefine.ETEAM_TYPE.eMIN; eTeam <= GameDefine.ETEAM_TYPE.eTEAM_B; ++eTeam )
				{
					int nIndex = ( int ) eTeam;
					List<Character> cCharaList = BattleUtility.GetTeamCharacters( eTeam );
					for ( int j = 0; j < cCharaList.Count; ++j )
					{
						Character cChara = cCharaList[ j ];
						cChara.SetPause( true );
						cChara.GetSelfTrans().localPosition = GlobalParam.s_vDisablePos3;	// 見えないところに持っていく

						BattleResultCharacter cResultChara = cChara.gameObject.AddComponent<BattleResultCharacter>();
						cResultChara.SetupParam( cCharaList[ j ], cCharaList[ j ].m_cResultParam );

						m_aTeamObjectList[ nIndex ].m_lstResultCharacters.Add( cResultChara );
					}

					if ( nIndex == ( int ) GameDefine.ETEAM_TYPE.eMIN )
					{
						m_aTeamObjectList[ nIndex ].m_nRank = 4;
					}
					else
					{
						m_aTeamObjectList[ nIndex ].m_nRank = 1;
						m_lstWinTeamIndexs.Add( nIndex );
					}
				}

				//ボスキャラクター
				BossCharacter cBossChara = EnemyManager.GetBossCharcter();
				cBossChara.OnStartMissionLaseEvent();

				m_cResultCameraObj.SetActive( true );
				m_fElapsedTime = 0f;
				m_eSeqState.NextStep();
			}
		}
		else if ( m_eSeqState.GetStep() == 1 )
		{
			// ローディング待ち
			if ( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE ) == true )
			{
				BossCharacter cBossCharaObj = EnemyManager.GetBossCharcter();
				cBossCharaObj.m_cAnimator.Play( "Base Layer.chrmd_50_boss_shout" );

				m_eSeqState.NextStep();
			}
		}
		else if ( m_eSeqState.GetStep() == 2 )
		{
			m_fElapsedTime += GlobalParam.s_DeltaTime;
			if ( m_fElapsedTime >= 4f )
			{
				m_eSeqState.ChangeSequence( ESEQ_STATE.eRESULT_LAST );
			}
		}
	}

	#region ガラクタ強奪

	/// <summary>
	/// 演出の開始
	/// </summary>
	public void Play_JunkSteal()
	{
		m_eSeqState.ChangeSequence( ESEQ_STATE.eJUNK_STEAL_INIT );
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update_JunkSteal()
	{
		switch ( m_eSeqState.GetSequence() )
		{
		// 初期化
		case ESEQ_STATE.eJUNK_STEAL_INIT:
			UpdateJunkStealInit();
			break;

		// キャラクター登場
		case ESEQ_STATE.eJUNK_STEAL_CHARA_IN:
			UpdateJunkStealCharaIn();
			break;

		// ガラクタ回収演出
		case ESEQ_STATE.eJUNK_STEAL_JUNK_FALL:
			UpdateJunkStealJunkFall();
			break;

		// ガラクタ獲得数表示
		case ESEQ_STATE.eJUNK_STEAL_JUNK_COUNT_SHOW:
			UpdateJunkStealJunkCount();
			break;

		// ラスト
		case ESEQ_STATE.eJUNK_STEAL_LAST_RESULT:
			UpdateJunkStealLastResult();
			break;
		}
	}

	/// <summary>
	/// 更新 初期化
	/// </summary>
	private void UpdateJunkStealInit()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			GameParamUtil.SaveBattleData();
			SoundManager.StopCurrentBGM( 0.5f );
			SoundManager.PlayBGM( SoundLabel.EBGMID.eID_SND_BGM_LP_RESULT_START, 0.0f, 0.0f, true, false );

			// バトルオブジェクトの非表示を行う
			ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetBackgroundObject().SetActive( false );
			ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetLightObject().SetActive( false );

			// チームリストの作成
			for ( GameDefine.ETEAM_TYPE i = GameDefine.ETEAM_TYPE.eMIN; i < GameDefine.ETEAM_TYPE.eMAX; ++i )
			{
				int nIndex = ( int ) i;
				m_aTeamObjectList[ nIndex ].m_lstResultCharacters.Clear();
				m_aTeamObjectList[ nIndex ].m_lstRareJunkHistory.Clear();
				m_aTeamObjectList[ nIndex ].m_eTeamID = i;
				m_aTeamObjectList[ nIndex ].m_bRareJunk = false;

				// チームメンバーを追加していく
				List<Character> cCharaList = BattleUtility.GetTeamCharacters( i );
				if ( cCharaList.Count > 0 )
				{
					m_aTeamObjectList[ nIndex ].m_cTrans.gameObject.SetActive( true );

					// コンポーネントの追加
					for ( int j = 0; j < cCharaList.Count; ++j )
					{
						Chara_Status.ELEVEL eLevel = cCharaList[ j ].GetCurrentLevel();

						Character cChara = cCharaList[ j ];
						cChara.SetPause( true );
						cChara.GetSelfTrans().SetParent( m_aTeamObjectList[ nIndex ].m_cCharaTrans );

						if ( j > 0 )
						{
							if ( cCharaList.Count >= 4 )
							{
								cChara.GetSelfTrans().localPosition = GlobalParam.vRight * -0.6f * j;
								cChara.GetSelfTrans().localScale = GlobalParam.vOne * 0.5f;
							}
							else
							{
								cChara.GetSelfTrans().localPosition = GlobalParam.vRight * -0.8f * j;
								cChara.GetSelfTrans().localScale = GlobalParam.vOne * 1.0f;
							}
						}
						else
						{
							cChara.GetSelfTrans().localPosition = GlobalParam.vZero;
							cChara.GetSelfTrans().localScale = GlobalParam.vOne * 1.0f;
						}

						cChara.m_cRigidBody.isKinematic = true;
						GameObjectUtil.SetLayer( cChara.gameObject, 18 );

						BattleResultCharacter cResultChara = cChara.gameObject.AddComponent<BattleResultCharacter>();
						cResultChara.SetupParam( cCharaList[ j ], cCharaList[ j ].m_cResultParam );
						m_aTeamObjectList[ nIndex ].m_lstResultCharacters.Add( cResultChara );
						m_aTeamObjectList[ nIndex ].m_lstRareJunkHistory.AddRange( cResultChara.GetCharacter().m_cStatus.GetRareJunkHistoryList() );

						//マテリアルの設定
						Renderer cRenderer = cResultChara.GetComponentInChildren<Renderer>();
						if ( cRenderer != null )
						{
							cRenderer.material = CharacterSkinManager.GetCharacterSkinMaterial( cCharaList[ j ].m_ePlayerNo, eLevel );
						}
					}

					m_aTeamObjectList[ nIndex ].m_bRareJunk = ( m_aTeamObjectList[ nIndex ].m_lstRareJunkHistory.Count > 0 );
				}
				// プレイヤーがいないチームなら非表示にしておく
				else
				{
					m_aTeamObjectList[ nIndex ].m_cTrans.gameObject.SetActive( false );
				}
			}

			CalcJunkPointRank_JunkSteal();

			// プレイヤーインアニメーションのポイント算出
			for ( int i = 0; i < JUNK_STEAL_TEAM_COUNT; ++i )
			{
				Territory cTerritory = TileManager.GetTerritory((int)m_aTeamObjectList[i].m_eTeamID);
				if (cTerritory != null)
				{
					m_aTeamObjectList[i].m_nTeamSumPoint = cTerritory.GetPoint();
				}
				else
				{
					m_aTeamObjectList[i].m_nTeamSumPoint = 0;
				}

				m_aTeamObjectList[i].m_cJunkCountText.text = "----";
				m_aTeamObjectList[i].m_cJunkBoxCoverTrans.gameObject.SetActive( false );
			}

			// ランクテキストの初期化
			for ( int i = 0; i < JUNK_STEAL_TEAM_COUNT; ++i )
			{
				for ( int j = 0; j < m_aTeamObjectList[ i ].m_aRankIconList.Length; ++j )
				{
					m_aTeamObjectList[ i ].m_aRankIconList[ j ].enabled = false;
				}

				m_aTeamObjectList[ i ].m_cWinIcon.enabled = false;
				m_aTeamObjectList[ i ].m_cLoseIcon.enabled = false;
			}

			m_cBackgroundImage.enabled = true;
			CameraManager.GetCamera().enabled = false;

			for ( int i = 0; i < ManagerBase<BattleResultManager>.Instance.m_aHiddenPointMatchGameObjects.Length; ++i )
			{
				ManagerBase<BattleResultManager>.Instance.m_aHiddenPointMatchGameObjects[ i ].SetActive( false );
			}
			for ( int i = 0; i < ManagerBase<BattleResultManager>.Instance.m_aHiddenPointMatchComponents.Length; ++i )
			{
				ManagerBase<BattleResultManager>.Instance.m_aHiddenPointMatchComponents[ i ].enabled = false;
			}

			m_fElapsedTime = 0;
			m_eSeqState.SetSequenceInit( true );
		}
		else if ( m_eSeqState.GetStep() == 0 )
		{
			for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
			{
				for ( int j = 0; j < m_aTeamObjectList[ i ].m_lstResultCharacters.Count; ++j )
				{
					BattleResultCharacter cChara = m_aTeamObjectList[ i ].m_lstResultCharacters[ j ];
					Vector3 vPos = GlobalParam.vZero;
					vPos.y = cChara.transform.position.y;
					vPos.x = RESULT_MAP_POS.x + 170f;
					cChara.transform.LookAt( vPos );
				}
			}
			m_cPointResultCharacterLight.enabled = true;
			m_cResultCameraObj.SetActive( true );
			UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE );

			m_eSeqState.NextStep();
		}
		else if ( m_eSeqState.GetStep() == 1 )
		{
			if ( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE ) == true )
			{
				m_eSeqState.ChangeSequence( ESEQ_STATE.eJUNK_STEAL_CHARA_IN );
			}
		}
	}

	/// <summary>
	/// ガラクタ強奪リザルトで使うポイントの計算
	/// </summary>
	private void CalcJunkPointRank_JunkSteal()
	{
		for ( int i = 0; i < JUNK_STEAL_TEAM_COUNT; ++i )
		{
			m_aTeamObjectList[ i ].m_nTeamSumPoint = 0;
			m_aTeamObjectList[ i ].m_nTeamSumRareCount = 0;
		}

		// 現在のガラクタ数を1つのリストに格納する
		int[] aTempPoint = new int[ JUNK_STEAL_TEAM_COUNT ];
		for (int i = 0; i < aTempPoint.Length; ++i)
		{
			Territory cTerritory = TileManager.GetTerritory(i);
			if (cTerritory == null)
			{
				continue;
			}
			aTempPoint[i] = cTerritory.GetPoint();
			m_aTeamObjectList[i].m_nTeamSumPoint = cTerritory.GetPoint();
		}

		// 格納されてる内容から順位を決める
		int[] aRankList = new int[ JUNK_STEAL_TEAM_COUNT ];
		for ( int i = 0; i < aRankList.Length; ++i )
		{
			int nCounter = 0;
			for ( GameDefine.ETEAM_TYPE j = GameDefine.ETEAM_TYPE.eMIN; j <= GameDefine.ETEAM_TYPE.eTEAM_B; ++j )
			{
				if ( aTempPoint[ ( int ) j ] > aTempPoint[ i ] )
				{
					++nCounter;
				}
			}
			aRankList[ i ] = nCounter + 1;
		}

		// 配列のサイズ順にm_aTeamObjectListを並び変える
		m_lstWinTeamIndexs.Clear();
		for ( int i = 0; i < aRankList.Length; ++i )
		{
			for ( int j = 0; j < JUNK_STEAL_TEAM_COUNT; ++j )
			{
				ResultTeamObjectData cTeamObjectData = m_aTeamObjectList[ j ];
				if ( ( int ) cTeamObjectData.m_eTeamID != i )
				{
					continue;
				}

				cTeamObjectData.m_nRank = aRankList[ i ];
				if ( cTeamObjectData.m_nRank == 1 )
				{
					m_lstWinTeamIndexs.Add( j );
				}
			}
		}

		// クエストなのに1位が複数いた場合はプレイヤーを負けにする
		if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION && m_lstWinTeamIndexs.Count > 1 )
		{
			m_lstWinTeamIndexs.Clear();
			m_lstWinTeamIndexs.Add( 1 );
			m_aTeamObjectList[ 0 ].m_nRank = 2;
		}
	}

	/// <summary>
	/// 更新 キャラクター登場
	/// </summary>
	private void UpdateJunkStealCharaIn()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			m_cAnimationState = m_cPlayerRootAnimation.PlayQueued( "objmt_battle_result_player_in" );
			m_eSeqState.SetSequenceInit( true );
		}
		else
		{
			if ( m_cAnimationState.normalizedTime >= 1 )
			{
				m_cPlayerRootAnimation.Stop();
				m_cAnimationState = null;
				m_eSeqState.ChangeSequence( ESEQ_STATE.eJUNK_STEAL_JUNK_FALL );
			}
		}
	}

	/// <summary>
	/// 更新 ガラクタオブジェクトフォール
	/// </summary>
	private void UpdateJunkStealJunkFall()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			for ( int i = 0; i < JUNK_STEAL_TEAM_COUNT; ++i )
			{
				if ( m_aTeamObjectList[ i ].m_nTeamSumPoint > 0 )
				{
					StartCoroutine( AsyncCreateJunk_JunkSteal( i ) );
				}
			}

			m_fElapsedTime = 0f;
			m_eSeqState.SetSequenceInit( true );
		}
		else
		{
			bool bEnd = true;
			for ( int i = 0; i < m_lstJunkObjectList.Count; ++i )
			{
				if ( m_lstJunkObjectList[ i ].m_cRigidBody.isKinematic == false )
				{
					bEnd = false;
					break;
				}
			}

			m_fElapsedTime += GlobalParam.s_DeltaTime;
			if ( m_fElapsedTime >= 2f )
			{
				bEnd = true;
			}

			if ( bEnd == true )
			{
				m_eSeqState.ChangeSequence( ESEQ_STATE.eJUNK_STEAL_JUNK_COUNT_SHOW );
			}
		}
	}

	/// <summary>
	/// ゴミの生成 ガラクタ強奪リザルト
	/// </summary>
	/// <param name="nTeamIndex">チームのインデックス</param>
	/// <returns></returns>
	private IEnumerator AsyncCreateJunk_JunkSteal( int nTeamIndex )
	{
		int nCount = 0;
		int nCreateCount = 0;
		int[] aRandomTable = {		JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_NUT ).result_junk_rate,
									JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_SCREW ).result_junk_rate,
									JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_TV ).result_junk_rate,
									JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_VACUUM_TUBE ).result_junk_rate,
									JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_MINI_GEAR ).result_junk_rate,
									JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_PULG ).result_junk_rate,
									JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_DRY_BATTERY ).result_junk_rate,
									JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_GEAR ).result_junk_rate,
									JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_ARM ).result_junk_rate,
									JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_DUCT ).result_junk_rate,
									JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_IC_CHIP ).result_junk_rate	};

		ResultTeamObjectData cTeamData = m_aTeamObjectList[nTeamIndex];
		GameDefine.ETEAM_TYPE eTeamID = cTeamData.m_eTeamID;
		Transform cCreateTrans = cTeamData.m_cJunkCreatePointTrans;
		Territory cTerritory = TileManager.GetTerritory((int)eTeamID);
		int nPoint = (int)(cTerritory.GetPoint() * 0.6f);
		int nNutPoint = JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_NUT ).point;
		Stage.EJUMK_ID eCreateJunkID = Stage.EJUMK_ID.eID_JUNK_NUT;

		// 獲得ガラクタポイントの6割分の数を生成する ( 処理が重いので )
		while (true)
		{
			nCount++;
			if ( nCount > 10 )
			{
				nCount = 0;
				yield return new WaitForEndOfFrame();
			}

			int nIndex = GameParamUtil.Lottery( ref aRandomTable );
			eCreateJunkID = JunkManager.JUNK_TABLE[ nIndex ];   // 生成するガラクタを抽選

			// 生成するガラクタのポイントを見て残りポイントと比較し、ポイントを超えているならナットを作成
			int nTempPoint = JunkManager.GetJunkData( eCreateJunkID ).point;
			if ( nPoint < nTempPoint )
			{
				eCreateJunkID = Stage.EJUMK_ID.eID_JUNK_NUT;
				nTempPoint = nNutPoint;
			}
			nPoint -= nTempPoint;

			//----------------------------

			Vector3 vCreatePos = cCreateTrans.position;
			vCreatePos.z += Random.Range( -0.3f, 0.3f );
			vCreatePos.x += Random.Range( -0.3f, 0.3f );
			vCreatePos.y += 25.0f;
			JunkObject cJunk = JunkManager.CreateJunkResult( eCreateJunkID, ref vCreatePos, eTeamID, cCreateTrans );
			m_lstJunkObjectList.Add( cJunk );

			// ポイントが0になったらループ終了
			if ( nPoint <= 0 )
			{
				break;
			}

			nCreateCount++;
			if ( nCreateCount >= CREATE_MAX_JUNK_COUNT_JUNKSTEAL )
			{
				break;
			}
		}
	}

	/// <summary>
	/// 更新 ガラクタ獲得数表示
	/// </summary>
	private void UpdateJunkStealJunkCount()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			for ( int i = 0; i < JUNK_STEAL_TEAM_COUNT; ++i )
			{
				m_aTeamObjectList[ i ].m_fStartTime = GlobalParam.s_Time;
			}
			m_eSeqState.SetSequenceInit( true );
		}

		// 全チームのガラクタのカウントが終わったら次のシーケンスに行く
		bool bEnd = true;
		for ( int i = 0; i < JUNK_STEAL_TEAM_COUNT; ++i )
		{
			float fValue = ( GlobalParam.s_Time - m_aTeamObjectList[ i ].m_fStartTime ) / 2.0f;
			int Junk = ( int ) Mathf.Lerp( 0.0f, m_aTeamObjectList[ i ].m_nTeamSumPoint, fValue );
			m_aTeamObjectList[ i ].m_cJunkCountText.text = Junk.ToString();

			if ( fValue < 1 )
			{
				bEnd = false;
			}
		}

		if ( bEnd == true )
		{
			m_eSeqState.ChangeSequence( ESEQ_STATE.eJUNK_STEAL_LAST_RESULT );
		}
	}

	/// <summary>
	/// 更新 ラスト
	/// </summary>
	private void UpdateJunkStealLastResult()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			// 正確な値を出す為に、再度代入
			for ( int i = 0; i < JUNK_STEAL_TEAM_COUNT; ++i )
			{
				m_aTeamObjectList[ i ].m_cJunkCountText.text = m_aTeamObjectList[ i ].m_nTeamSumPoint.ToString();
			}

			//アウト後、これが読み込まれます
			m_cLastResultBG.enabled = true;
			m_eSeqState.SetSequenceInit( true );
			m_fElapsedTime = 0.0f;
		}

		switch ( m_eSeqState.GetStep() )
		{
		case 0:
			// 演算終わったフレームにフェードを呼ぶと失敗する
			m_fElapsedTime += GlobalParam.s_DeltaTime;
			if ( m_fElapsedTime > 0.5f )
			{
				m_eSeqState.NextStep();
				m_fElapsedTime = 0;
				UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE );
			}
			break;

		case 1:
			if ( UIUtility.IsOpend( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE ) == true )
			{
				SoundManager.StopCurrentBGM( 0.5f );

				// リザルトの勝者チームオブジェクト群を生成
				int nCharacterCount = 0;
				List<BattleResultCharacter> cWinCharacterList = new List<BattleResultCharacter>();
				List<BattleResultCharacter> cLoseCharacterList = new List<BattleResultCharacter>();
				for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
				{
					ResultTeamObjectData cTeamObjectData = m_aTeamObjectList[ i ];
					if ( cTeamObjectData.m_nRank == 1 )
					{
						cWinCharacterList.AddRange( cTeamObjectData.m_lstResultCharacters );
						nCharacterCount += cTeamObjectData.m_lstResultCharacters.Count;
					}
					else
					{
						cLoseCharacterList.AddRange( cTeamObjectData.m_lstResultCharacters );
					}
				}
				m_cResultPointVictory.SetVictoryCount( ref cWinCharacterList, ref cLoseCharacterList );
				UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_RESULT_POINT_VICTORY );
				m_cVictoryCutinLight.enabled = true;
				m_cPointResultCharacterLight.enabled = false;

				// 画面だまを非表示
				UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE );
				m_eSeqState.NextStep();
			}
			break;

		case 2:
			if ( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE ) )
			{
				SoundManager.PlayBGM( SoundLabel.EBGMID.eID_SND_BGM_BATTLE_RESULT, 0.0f, 0.0f, true, false );

				int nWinType = Random.Range( 0, WIN_ACTION_COUNT );
				for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
				{
					ResultTeamObjectData cTeamObjectData = m_aTeamObjectList[ i ];
					if ( cTeamObjectData.m_nRank == 1 )
					{
						// プレイヤーハイスピードイン演出
						for ( int j = 0; j < cTeamObjectData.m_lstResultCharacters.Count; ++j )
						{
							cTeamObjectData.m_lstResultCharacters[ j ].WinAction( nWinType );
						}
					}
					else
					{
						// 負けモーション
						for ( int j = 0; j < cTeamObjectData.m_lstResultCharacters.Count; ++j )
						{
							cTeamObjectData.m_lstResultCharacters[ j ].LossAction();
							SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_BREAK_ALL, 0.0f );
						}
					}
				}

				m_eSeqState.NextStep();
			}
			break;

		case 3:
			#region ビクトリーカットイン終了待ち
			bool bWinAnimationEnd = true;
			for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
			{
				ResultTeamObjectData cTeamObjectData = m_aTeamObjectList[ i ];

				if ( cTeamObjectData.m_nRank == 1 &&
				     cTeamObjectData.m_lstResultCharacters.Count > 0 &&
				     cTeamObjectData.m_lstResultCharacters[ 0 ].IsAnimationPlayEnd() == false )
				{
					bWinAnimationEnd = false;
					break;
				}
			}

			// ビクトリーカットインが終了したら
			if ( bWinAnimationEnd == true )
			{
				m_fElapsedTime += GlobalParam.s_DeltaTime;
				if ( m_fElapsedTime >= 1.0f )
				{
					// 演出終了
					m_eSeqState.ChangeSequence( ESEQ_STATE.eRESULT_LAST );
				}
			}
			#endregion
			break;

		default:
			break;
		}
	}

	#endregion

	#region ポイントマッチ

	/// <summary>
	/// 演出の開始
	/// </summary>
	public void Play_Point()
	{
		m_eSeqState.ChangeSequence( ESEQ_STATE.ePOINT_INIT );
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update_Point()
	{
		switch ( m_eSeqState.GetSequence() )
		{
		// 初期化
		case ESEQ_STATE.ePOINT_INIT:
			UpdatePointInit();
			break;

		// キャラクター登場
		case ESEQ_STATE.ePOINT_CHARA_IN:
			UpdatePointCharaIn();
			break;

		// ガラクタ獲得数表示
		case ESEQ_STATE.ePOINT_JUNK_COUNT_SHOW:
			UpdatePointJunkCountShow();
			break;

		// レアガラクタ演出
		case ESEQ_STATE.ePOINT_RARE_JUNK:
			UpdatePointRareJunk();
			break;

		// ラスト
		case ESEQ_STATE.ePOINT_LAST_RESULT:
			UpdatePointLastResult();
			break;
		}
	}

	/// <summary>
	/// 更新 初期化
	/// </summary>
	private void UpdatePointInit()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			GameParamUtil.SaveBattleData();
			SoundManager.StopCurrentBGM( 0.5f );
			SoundManager.PlayBGM( SoundLabel.EBGMID.eID_SND_BGM_LP_RESULT_START, 0.0f , 0.0f, true, false );

			// バトルオブジェクトの非表示を行う
			ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetBackgroundObject().SetActive( false );
			ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetLightObject().SetActive( false );

			// チームリストの作成
			for ( GameDefine.ETEAM_TYPE i = GameDefine.ETEAM_TYPE.eMIN; i < GameDefine.ETEAM_TYPE.eMAX; ++i )
			{
				int nIndex = ( int ) i;
				m_aTeamObjectList[ nIndex ].m_lstResultCharacters.Clear();
				m_aTeamObjectList[ nIndex ].m_lstRareJunkHistory.Clear();
				m_aTeamObjectList[ nIndex ].m_eTeamID = i;
				m_aTeamObjectList[ nIndex ].m_bRareJunk = false;

				// チームメンバーを追加していく
				List<Character> cCharaList = BattleUtility.GetTeamCharacters( i );
				if ( cCharaList.Count > 0 )
				{
					m_aTeamObjectList[ nIndex ].m_cTrans.gameObject.SetActive( true );

					// コンポーネントの追加
					for ( int j = 0; j < cCharaList.Count; ++j )
					{
						Chara_Status.ELEVEL eLevel = cCharaList[ j ].GetCurrentLevel();

						Character cChara = cCharaList[ j ];
						cChara.SetPause( true );
						cChara.GetSelfTrans().SetParent( m_aTeamObjectList[ nIndex ].m_cCharaTrans );

						if ( j > 0 )
						{
							if ( cCharaList.Count >= 4 )
							{
								cChara.GetSelfTrans().localPosition = GlobalParam.vRight * -0.6f * j;
								cChara.GetSelfTrans().localScale = GlobalParam.vOne * 0.5f;
							}
							else
							{
								cChara.GetSelfTrans().localPosition = GlobalParam.vRight * -0.8f * j;
								cChara.GetSelfTrans().localScale = GlobalParam.vOne * 1.0f;
							}
						}
						else
						{
							cChara.GetSelfTrans().localPosition = GlobalParam.vZero;
							cChara.GetSelfTrans().localScale = GlobalParam.vOne * 1.0f;
						}

						cChara.m_cRigidBody.isKinematic = true;
						GameObjectUtil.SetLayer( cChara.gameObject, 18 );

						cChara.HiddenCrown();

						BattleResultCharacter cResultChara = cChara.gameObject.AddComponent<BattleResultCharacter>();
						cResultChara.SetupParam( cCharaList[ j ], cCharaList[ j ].m_cResultParam );
						m_aTeamObjectList[ nIndex ].m_lstResultCharacters.Add( cResultChara );
						m_aTeamObjectList[ nIndex ].m_lstRareJunkHistory.AddRange( cResultChara.GetCharacter().m_cStatus.GetRareJunkHistoryList() );

						//マテリアルの設定
						Renderer cRenderer = cResultChara.GetComponentInChildren<Renderer>();
						if ( cRenderer != null )
						{
							cRenderer.material = CharacterSkinManager.GetCharacterSkinMaterial( cCharaList[ j ].m_ePlayerNo, eLevel );
						}
					}

					m_aTeamObjectList[ nIndex ].m_bRareJunk = ( m_aTeamObjectList[ nIndex ].m_lstRareJunkHistory.Count > 0 );
				}
				// プレイヤーがいないチームなら非表示にしておく
				else
				{
					m_aTeamObjectList[ nIndex ].m_cTrans.gameObject.SetActive( false );
				}
			}

			CalcJunkPointRank( false );

			for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
			{
				m_aTeamObjectList[ i ].m_cJunkCountText.text = "----";
				if ( m_aTeamObjectList[ i ].m_nTeamSumPoint > 0 )
				{
					m_aTeamObjectList[ i ].m_cJunkBoxCoverTrans.gameObject.SetActive( true );
					m_aTeamObjectList[ i ].m_bCreatedJunk = false;

					// キャラクターが持ってるガラクタを集計(生成するものを決める為に)
					int nAllJunkPoint = 0;
					List<Chara_Status.CharaHeadHistoryData> lstTemp = new List<Chara_Status.CharaHeadHistoryData>();
					for ( int j = 0; j < m_aTeamObjectList[ i ].m_lstResultCharacters.Count; j++ )
					{
						BattleResultCharacter cChara = m_aTeamObjectList[ i ].m_lstResultCharacters[ j ];
						nAllJunkPoint += cChara.GetResultParam().m_nJunkPoint;

						// ヘッドパーツのガラクタを作成
						lstTemp.AddRange(cChara.GetCharacter().m_cStatus.GetHeadJunkHistoryList());
					}

					StartCoroutine( AsyncCreateJunk( i, nAllJunkPoint, lstTemp ) );
				}
				else
				{
					// 0ならそのままtrue
					m_aTeamObjectList[ i ].m_bCreatedJunk = true;
				}
			}

#if true
			// ランクテキストの初期化
			for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
			{
				for ( int j = 0; j < m_aTeamObjectList[ i ].m_aRankIconList.Length; ++j )
				{
					m_aTeamObjectList[ i ].m_aRankIconList[ j ].enabled = false;
				}

				m_aTeamObjectList[ i ].m_cWinIcon.enabled = false;
				m_aTeamObjectList[ i ].m_cLoseIcon.enabled = false;
			}
#endif

			m_cBackgroundImage.enabled = true;
			CameraManager.GetCamera().enabled = false;

			for ( int i = 0; i < m_aHiddenPointMatchGameObjects.Length; ++i )
			{
				m_aHiddenPointMatchGameObjects[ i ].SetActive( false );
			}
			for ( int i = 0; i < m_aHiddenPointMatchComponents.Length; ++i )
			{
				m_aHiddenPointMatchComponents[ i ].enabled = false;
			}

			m_fElapsedTime = 0;
			m_eSeqState.SetSequenceInit( true );
		}
		else if ( m_eSeqState.GetStep() == 0 )
		{
			m_fElapsedTime += GlobalParam.s_DeltaTime;
			// ボックスが全て生成されたら
			if ( m_fElapsedTime > 3f )
			{
				bool bEnd = true;
				for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
				{
					if ( m_aTeamObjectList[ i ].m_bCreatedJunk == false )
					{
						bEnd = false;
						break;
					}
				}

				// ボックスが生成されたら開始
				if ( bEnd == true )
				{

					for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
					{
						for ( int j = 0; j < m_aTeamObjectList[ i ].m_lstResultCharacters.Count; ++j )
						{
							BattleResultCharacter cChara = m_aTeamObjectList[ i ].m_lstResultCharacters[ j ];
							Vector3 vPos = GlobalParam.vZero;
							vPos.y = cChara.transform.position.y;
							vPos.x = RESULT_MAP_POS.x + 170f;
							cChara.transform.LookAt( vPos );
						}
					}
					m_cPointResultCharacterLight.enabled = true;
					m_cResultCameraObj.SetActive( true );
					UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE );
					m_eSeqState.NextStep();

					m_fElapsedTime = 0;

					for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
					{
						m_aTeamObjectList[ i ].m_cJunkBoxCoverTrans.gameObject.SetActive( false );
					}
				}
			}
		}
		else if ( m_eSeqState.GetStep() == 1 )
		{
			if ( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE ) == true )
			{
				m_eSeqState.ChangeSequence( ESEQ_STATE.ePOINT_CHARA_IN );
			}
		}
	}

	/// <summary>
	/// ゴミの生成 ポイントマッチリザルト
	/// </summary>
	/// <param name="nIndex">チームのインデックス</param>
	/// <param name="nAllJunkPoint">チームの合計ガラクタポイント</param>
	/// <param name="lstCharaHeadHistory">ヘッドパーツの取得履歴</param>
	/// <returns></returns>
	private IEnumerator AsyncCreateJunk(int nIndex, int nAllJunkPoint, List<Chara_Status.CharaHeadHistoryData> lstCharaHeadHistory)
	{
		int nCount = 0;
		int[] aRandomTable = {	JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_NUT).result_junk_rate,
								JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_SCREW).result_junk_rate,
								JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_TV).result_junk_rate,
								JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_VACUUM_TUBE).result_junk_rate,
								JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_MINI_GEAR).result_junk_rate,
								JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_PULG).result_junk_rate,
								JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_DRY_BATTERY).result_junk_rate,
								JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_GEAR).result_junk_rate,
								JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_ARM).result_junk_rate,
								JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_DUCT).result_junk_rate,
								JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_IC_CHIP).result_junk_rate	};
		int nNextCount = 0;
		WaitForEndOfFrame cTime = new WaitForEndOfFrame();

		//---------------------
		Transform cCreateTrans = m_aTeamObjectList[ nIndex ].m_cJunkCreatePointTrans;
		
		int nPoint = ( int ) ( nAllJunkPoint * CREATE_JUNK_RATE );

		int nNutPoint = JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_NUT ).point;
		Stage.EJUMK_ID eCreateJunkID = Stage.EJUMK_ID.eID_JUNK_NUT;

		// 獲得ガラクタポイントの4割分の数を生成する ( 処理が重いので )
		while (true)
		{
			int nJunkIndex = GameParamUtil.Lottery( ref aRandomTable );
			eCreateJunkID = JunkManager.JUNK_TABLE[ nJunkIndex ];	// 生成するガラクタを抽選
			
			// 生成するガラクタのポイントを見て残りポイントと比較し、ポイントを超えているならナットを作成
			int nTempPoint = JunkManager.GetJunkData( eCreateJunkID ).point;
			if ( nPoint < nTempPoint )
			{
				eCreateJunkID = Stage.EJUMK_ID.eID_JUNK_NUT;
				nTempPoint = nNutPoint;
			}
			nPoint -= nTempPoint;

			//---

			// ガラクタを生成する座標をランダムで求める
			Vector3 vCreatePos = cCreateTrans.position;
			vCreatePos.z += Random.Range( -0.2f, 0.2f );
			vCreatePos.x += Random.Range( -0.2f, 0.2f );
			CreateJunk( ref vCreatePos, eCreateJunkID, ( GameDefine.ETEAM_TYPE ) nIndex, cCreateTrans );

			// ポイントが0になったらループ終了
			if ( nPoint <= 0 )
			{
				break;
			}

			++nNextCount;
			if ( nNextCount >= 100 )
			{
				nNextCount = 0;
				yield return cTime;
			}

			++nCount;
			if ( nCount > CREATE_MAX_JUNK_COUNT )
			{
				break;
			}
		}

#if true
		// ヘッドパーツネジ生成
		int[] aCreateHeadCounts = new int[ 16 ];
		for ( int i = 0; i < lstCharaHeadHistory.Count; ++i )
		{
			Chara_Status.CharaHeadHistoryData cGetData = lstCharaHeadHistory[ i ];
			if ( aCreateHeadCounts[ ( int ) cGetData.m_ePlayerNo ] >= 3 )
			{
				continue;
			}

			Vector3 vCreatePos = cCreateTrans.position;
			vCreatePos.z += Random.Range( -0.2f, 0.2f );
			vCreatePos.x += Random.Range( -0.2f, 0.2f );
			JunkObject cJunkObject = JunkManager.CreateCharacterHeadResult( ref cGetData, ref vCreatePos, ( GameDefine.ETEAM_TYPE ) nIndex, cCreateTrans );
			if ( cJunkObject != null )
			{
				m_lstJunkObjectList.Add( cJunkObject );
				aCreateHeadCounts[ ( int ) cGetData.m_ePlayerNo ]++;
			}
		}
#endif

		//-------------
		m_aTeamObjectList[nIndex].m_bCreatedJunk = true;
	}

	/// <summary>
	/// ゴミの生成
	/// </summary>
	/// <param name="eTeam">チーム番号</param>
	/// <param name="vCreatePos">作成座標</param>
	/// <param name="eJunkID">生成するゴミ</param>
	/// <param name="cParent">親</param>
	private void CreateJunk( ref Vector3 vCreatePos, Stage.EJUMK_ID eJunkID, GameDefine.ETEAM_TYPE eTeam, Transform cParent = null )
	{
		JunkObject cJunk = JunkManager.CreateJunkResult( eJunkID, ref vCreatePos, eTeam, cParent );
		m_lstJunkObjectList.Add( cJunk );
	}

	/// <summary>
	/// ポイントマッチリザルトで使うポイントの計算
	/// </summary>
	/// <param name="bLastResult">獲得ガラクタ数が欲しいときにtrue、T</param>
	private void CalcJunkPointRank( bool bLastResult )
	{
		for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
		{
			m_aTeamObjectList[ i ].m_nTeamSumPoint = 0;
			m_aTeamObjectList[ i ].m_nTeamSumRareCount = 0;
		}

		// 現在のガラクタ数を1つのリストに格納する
		int[] aTempPoint = new int[ m_aTeamObjectList.Length ];
		for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
		{
			int nTempJunk = 0;
			int nTempRareCount = 0;
			if ( bLastResult == true )
			{
				for ( int j = 0; j < m_aTeamObjectList[ i ].m_lstResultCharacters.Count; ++j )
				{
					nTempJunk += m_aTeamObjectList[ i ].m_lstResultCharacters[ j ].GetResultParam().m_nAllJunkPoint;		// BattleResultPlayerGameParamが持つ
					nTempRareCount += m_aTeamObjectList[ i ].m_lstResultCharacters[ j ].GetCharacter().m_cStatus.GetRareJunkCount();
				}
			}
			else
			{
				for ( int j = 0; j < m_aTeamObjectList[ i ].m_lstResultCharacters.Count; ++j )
				{
					nTempJunk += m_aTeamObjectList[ i ].m_lstResultCharacters[ j ].GetResultParam().m_nJunkPoint;		// BattleResultPlayerGameParamが持つ
					nTempRareCount += m_aTeamObjectList[ i ].m_lstResultCharacters[ j ].GetCharacter().m_cStatus.GetRareJunkCount();
				}
			}
			aTempPoint[ i ] = nTempJunk;					// ランク計算用リスト
			m_aTeamObjectList[ i ].m_nTeamSumPoint = nTempJunk;	// 各チームがラストリザルト時表示に使う
			m_aTeamObjectList[ i ].m_nTeamSumRareCount = nTempRareCount;
		}

		// 格納されてる内容から順位を決める
		int[] aRankList = new int[ m_aTeamObjectList.Length ];
		for ( int i = 0; i < aRankList.Length; ++i )
		{
			int nCounter = 0;
			for ( GameDefine.ETEAM_TYPE j = GameDefine.ETEAM_TYPE.eMIN; j < GameDefine.ETEAM_TYPE.eMAX; ++j )
			{
				if ( aTempPoint[ ( int ) j ] > aTempPoint[ i ] )
				{
					++nCounter;
				}
			}
			aRankList[ i ] = nCounter + 1;
		}

		// 配列のサイズ順にm_aTeamObjectListを並び変える
		m_lstWinTeamIndexs.Clear();
		for ( int i = 0; i < aRankList.Length; ++i )
		{
			for ( int j = 0; j < m_aTeamObjectList.Length; ++j )
			{
				ResultTeamObjectData cTeamObjectData = m_aTeamObjectList[ j ];
				if ( ( int ) cTeamObjectData.m_eTeamID != i )
				{
					continue;
				}

				cTeamObjectData.m_nRank = aRankList[ i ];
				if ( cTeamObjectData.m_nRank == 1 )
				{
					m_lstWinTeamIndexs.Add( j );
				}
			}
		}

		// クエストなのに1位が複数いた場合はプレイヤーを負けにする
		if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION && m_lstWinTeamIndexs.Count > 1 )
		{
			m_lstWinTeamIndexs.Clear();
			m_lstWinTeamIndexs.Add( 1 );
			m_aTeamObjectList[ 0 ].m_nRank = 2;
		}
	}

	/// <summary>
	/// 更新 キャラクター登場
	/// </summary>
	private void UpdatePointCharaIn()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			m_cAnimationState = m_cPlayerRootAnimation.PlayQueued( "objmt_battle_result_player_in" );
			m_eSeqState.SetSequenceInit( true );
		}
		else
		{
			if ( m_cAnimationState.normalizedTime >= 1 )
			{
				m_cPlayerRootAnimation.Stop();
				m_cAnimationState = null;
				m_eSeqState.ChangeSequence( ESEQ_STATE.ePOINT_JUNK_COUNT_SHOW );
			}
		}
	}

	/// <summary>
	/// 更新 ガラクタ獲得数表示
	/// </summary>
	private void UpdatePointJunkCountShow()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
			{
				m_aTeamObjectList[ i ].m_fStartTime = GlobalParam.s_Time;
			}
			m_eSeqState.SetSequenceInit( true );
		}

		// 全チームのガラクタのカウントが終わったら次のシーケンスに行く
		bool bEnd = true;
		for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
		{
			float fValue = ( GlobalParam.s_Time - m_aTeamObjectList[ i ].m_fStartTime ) / 2.0f;
			int Junk = ( int ) Mathf.Lerp( 0.0f, m_aTeamObjectList[ i ].m_nTeamSumPoint, fValue );
			m_aTeamObjectList[ i ].m_cJunkCountText.text = Junk.ToString();

			if ( fValue < 1 )
			{
				bEnd = false;
			}
		}

		if ( bEnd == true )
		{
			m_eSeqState.ChangeSequence( ESEQ_STATE.ePOINT_RARE_JUNK );
		}
	}

	/// <summary>
	/// 更新 レアガラクタ演出
	/// </summary>
	private void UpdatePointRareJunk()
	{
		bool bEnd = true;
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
			{
				if ( m_aTeamObjectList[ i ].m_bRareJunk == true )
				{
					bEnd = false;
					m_aTeamObjectList[ i ].m_cRareJunkAnimationState = m_aTeamObjectList[ i ].m_cRareJunkAnimation.PlayQueued( "objmt_battle_result_rare_junk_in", QueueMode.PlayNow );
					m_aTeamObjectList[ i ].m_nTempRareJunkCount = m_aTeamObjectList[ i ].m_nTeamSumRareCount;
				}
			}
			
			if (bEnd == true)
			{
				m_eSeqState.ChangeSequence( ESEQ_STATE.ePOINT_LAST_RESULT );
			}
			else
			{
				m_eSeqState.SetSequenceInit( true );
			}
			return;
		}

		switch ( m_eSeqState.GetStep() )
		{
		// 機械君登場アニメーション終了待ち
		case 0:
			for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
			{
				if ( m_aTeamObjectList[ i ].m_cRareJunkAnimationState != null &&
				     m_aTeamObjectList[ i ].m_cRareJunkAnimationState.normalizedTime < 1 )
				{
					bEnd = false;
					break;
				}
			}

			if ( bEnd == true )
			{
				for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
				{
					m_aTeamObjectList[ i ].m_cRareJunkAnimation.Stop();
					m_aTeamObjectList[ i ].m_cRareJunkAnimationState = null;
					m_aTeamObjectList[ i ].m_nTempJunkPoint = m_aTeamObjectList[ i ].m_nTeamSumPoint;
				}
				m_eSeqState.NextStep();
				m_fElapsedTime = 1.0f;
			}
			break;

		// レアガラクタが全て初期位置に移動するまで
		case 1:
			m_fElapsedTime += GlobalParam.s_DeltaTime;
			if ( m_fElapsedTime > 0.5f )
			{
				// レア素材が入り込む
				for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
				{
					if ( m_aTeamObjectList[ i ].m_nTempRareJunkCount > 0 )
					{
						m_bPlayFlag = true;
						var cJunkData = m_aTeamObjectList[ i ].m_lstRareJunkHistory;
						Stage.EJUMK_ID eRareJunkID = cJunkData[m_aTeamObjectList[i].m_nTempRareJunkCount - 1];
						Vector3 vPos = m_aTeamObjectList[ i ].m_cRareJunkTrans.position + GlobalParam.vUp * 10f;
						JunkObject cJunk = JunkManager.CreateJunkResult( eRareJunkID, ref vPos, (GameDefine.ETEAM_TYPE)i, m_aTeamObjectList[ i ].m_cJunkCreatePointTrans );
						m_aTeamObjectList[ i ].m_nTempRareJunkCount--;

						ResultRareJunkData cRareJunkData = new ResultRareJunkData();
						cRareJunkData.m_cJunk = cJunk;
						cRareJunkData.m_nTeamIndex = i;
						m_lstRareJunkList.Add( cRareJunkData );
					}
				}
				m_fElapsedTime = 0;
			}

			// 生成したレアガラクタの処理
			for ( int i = m_lstRareJunkList.Count - 1; i >= 0; --i )
			{
				int nTeamIndex = m_lstRareJunkList[ i ].m_nTeamIndex;

				Vector3 vTemp = m_aTeamObjectList[ nTeamIndex ].m_cRareJunkTrans.position;
				Vector3 vTemp02 = m_lstRareJunkList[ i ].m_cJunk.GetSelfTrans().position;
				// 重力分落ちたか
				if ( m_lstRareJunkList[ i ].m_cJunk.GetSelfTrans().position.y < vTemp.y )
				{
					PlayRareJunkSE();
					if ( m_bPlayFlag == true )
					{
						m_bPlayFlag = false;
						++m_nRareJunkCount;

						if ( ( m_nRareJunkCount % 2 ) == 0 )
						{
							SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_RESULT_JUNK_BELL, 0.0f );
						}
					}
					// レアガラクタを小さいのに分解して回収
					Stage.EJUMK_ID eRareJunkID = m_lstRareJunkList[ i ].m_cJunk.GetID();
					StartCoroutine( AsyncCreateConvertRareJunkToNormalJunk( eRareJunkID, vTemp02, m_lstRareJunkList[ i ].m_cJunk.GetSelfTrans().parent, (GameDefine.ETEAM_TYPE)nTeamIndex ) );

					// UI用
					m_aTeamObjectList[ nTeamIndex ].m_nTempJunkPoint += m_lstRareJunkList[ i ].m_cJunk.GetJunkPoint();

					m_aTeamObjectList[ nTeamIndex ].m_cJunkCountText.text = m_aTeamObjectList[ nTeamIndex ].m_nTempJunkPoint.ToString();
					m_lstRareJunkList[ i ].m_cJunk.DestroyResultJunk();
					m_lstRareJunkList.RemoveAt( i );
				}

				bEnd = false;
			}

			// 全てのレアガラクタが出し終わったかを確認
			for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
			{
				// まだ生成すべきレアガラクタが残っているなら終了をfalse
				if ( m_aTeamObjectList[ i ].m_nTempRareJunkCount > 0 )
				{
					bEnd = false;
					break;
				}
			}

			if ( bEnd == true )
			{
				m_eSeqState.NextStep();
			}
			break;

		// 機械君引き込みアニメーション
		case 2:
			m_fElapsedTime += GlobalParam.s_DeltaTime;
			if ( m_fElapsedTime > 0.5f )
			{
				for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
				{
					if ( m_aTeamObjectList[ i ].m_bRareJunk == true )
					{
						m_aTeamObjectList[ i ].m_cRareJunkAnimationState = m_aTeamObjectList[ i ].m_cRareJunkAnimation.PlayQueued( "objmt_battle_result_rare_junk_out", QueueMode.PlayNow );
					}
				}
				m_eSeqState.NextStep();
			}
			break;

		// 機械君引き込みアニメーション終了待ち
		case 3:
			for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
			{
				if ( m_aTeamObjectList[ i ].m_cRareJunkAnimationState != null &&
				     m_aTeamObjectList[ i ].m_cRareJunkAnimationState.normalizedTime < 1 )
				{
					bEnd = false;
					break;
				}
			}

			if ( bEnd == true )
			{
				for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
				{
					m_aTeamObjectList[ i ].m_cRareJunkAnimation.Stop();
					m_aTeamObjectList[ i ].m_cRareJunkAnimationState = null;
				}
				m_eSeqState.ChangeSequence( ESEQ_STATE.ePOINT_LAST_RESULT );
			}
			break;
		}
	}

	public void PlayRareJunkSE()
	{
		switch ( Random.Range(0, 4))
		{
			case 0:
				SoundManager.PlaySE(
					SoundLabel.ESEID.eID_SND_SE_RESULT_JUNK_01,
					0.0f);
				break;
			case 1:
				SoundManager.PlaySE(
						SoundLabel.ESEID.eID_SND_SE_RESULT_JUNK_02,
						0.0f);
				break;
			case 2:
				SoundManager.PlaySE(
						SoundLabel.ESEID.eID_SND_SE_RESULT_JUNK_03,
						0.0f);
				break;
			case 3:
				SoundManager.PlaySE(
						SoundLabel.ESEID.eID_SND_SE_RESULT_JUNK_04,
						0.0f);
				break;
		}
	}

	/// <summary>
	/// レアガラクタを小さいガラクタに分解しながら生成する処理(重いので非同期で出す)
	/// </summary>
	/// <param name="eRareJunkID">レアガラクタのID</param>
	/// <param name="vPos">座標</param>
	/// <param name="cParent">親</param>
	/// <param name="eTeam">チームID</param>
	/// <returns></returns>
	private IEnumerator AsyncCreateConvertRareJunkToNormalJunk(Stage.EJUMK_ID eRareJunkID, Vector3 vPos, Transform cParent, GameDefine.ETEAM_TYPE eTeam)
	{
		int nNextCount = 10;
		WaitForEndOfFrame cTime = new WaitForEndOfFrame();

		++m_nRareJunkCount;
		if ( ( m_nRareJunkCount % 2 ) == 0 )
		{
			SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_RESULT_JUNK_BELL, 0.0f );
		}

		// レアガラクタを潰して生成するリストを決める
		Stage.EJUMK_ID eNormalJunkID = Stage.EJUMK_ID.eID_NULL;
		switch ( eRareJunkID )
		{
		case Stage.EJUMK_ID.eID_JUNK_NUT_RARE:	eNormalJunkID = Stage.EJUMK_ID.eID_JUNK_NUT;	break;
		case Stage.EJUMK_ID.eID_JUNK_SCREW_RARE:eNormalJunkID = Stage.EJUMK_ID.eID_JUNK_SCREW;	break;
		case Stage.EJUMK_ID.eID_JUNK_TV_RARE:	eNormalJunkID = Stage.EJUMK_ID.eID_JUNK_TV;		break;

		default:
			break;
		}

		int nPoint = JunkManager.GetJunkPoint( eRareJunkID );
		int nCouht = nPoint / JunkManager.GetJunkPoint( eNormalJunkID );
		int nCreateCount = ( int ) ( nCouht * CREATE_JUNK_RATE );

		for ( int i = 0; i < nCreateCount; ++i )
		{
			Vector3 vCreatePos = vPos;
			vCreatePos.z += Random.Range( -0.1f, 0.1f );
			vCreatePos.x += Random.Range( -0.1f, 0.1f );
			CreateJunk( ref vCreatePos, eNormalJunkID, eTeam, cParent );

			--nNextCount;
			if ( nNextCount <= 0 )
			{
				nNextCount = 10;
				yield return cTime;
			}
		}
	}


	/// <summary>
	/// 更新 ラスト
	/// </summary>
	private void UpdatePointLastResult()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			// ポイントを計算し直す
			CalcJunkPointRank( true );

			// 正確な値を出す為に、再度代入
			for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
			{
				m_aTeamObjectList[ i ].m_cJunkCountText.text = m_aTeamObjectList[ i ].m_nTeamSumPoint.ToString();
			}

			//アウト後、これが読み込まれます
			m_cLastResultBG.enabled = true;
			m_eSeqState.SetSequenceInit( true );
			m_fElapsedTime = 0.0f;
		}

		switch ( m_eSeqState.GetStep() )
		{
		case 0:
			// 演算終わったフレームにフェードを呼ぶと失敗する
			m_fElapsedTime += GlobalParam.s_DeltaTime;
			if ( m_fElapsedTime > 0.5f )
			{
				m_eSeqState.NextStep();
				m_fElapsedTime = 0;
				UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE );
			}
			break;

		case 1:
			if ( UIUtility.IsOpend( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE ) == true )
			{
				SoundManager.StopCurrentBGM( 0.5f );

				// リザルトの勝者チームオブジェクト群を生成
				int nCharacterCount = 0;
				List<BattleResultCharacter> cWinCharacterList = new List<BattleResultCharacter>();
				List<BattleResultCharacter> cLoseCharacterList = new List<BattleResultCharacter>();
				for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
				{
					ResultTeamObjectData cTeamObjectData = m_aTeamObjectList[ i ];
					if ( cTeamObjectData.m_nRank == 1 )
					{
						cWinCharacterList.AddRange( cTeamObjectData.m_lstResultCharacters );
						nCharacterCount += cTeamObjectData.m_lstResultCharacters.Count;
					}
					else
					{
						cLoseCharacterList.AddRange( cTeamObjectData.m_lstResultCharacters );
					}
				}
				m_cResultPointVictory.SetVictoryCount( ref cWinCharacterList, ref cLoseCharacterList );
				UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_RESULT_POINT_VICTORY );
				m_cVictoryCutinLight.enabled = true;
				m_cPointResultCharacterLight.enabled = false;

				// 画面だまを非表示
				UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE );
				m_eSeqState.NextStep();
			}
			break;

		case 2:
			if ( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE ) )
			{
				SoundManager.PlayBGM( SoundLabel.EBGMID.eID_SND_BGM_BATTLE_RESULT, 0.0f, 0.0f, true, false );

				int nWinType = Random.Range( 0, WIN_ACTION_COUNT );
				for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
				{
					ResultTeamObjectData cTeamObjectData = m_aTeamObjectList[ i ];
					if ( cTeamObjectData.m_nRank == 1 )
					{
						// プレイヤーハイスピードイン演出
						for ( int j = 0; j < cTeamObjectData.m_lstResultCharacters.Count; ++j )
						{
							cTeamObjectData.m_lstResultCharacters[ j ].WinAction( nWinType );
						}
					}
					else
					{
						// 負けモーション
						for ( int j = 0; j < cTeamObjectData.m_lstResultCharacters.Count; ++j )
						{
							cTeamObjectData.m_lstResultCharacters[ j ].LossAction();
							SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_BREAK_ALL, 0.0f );
						}
					}
				}

				m_eSeqState.NextStep();
			}
			break;

		case 3:
			#region ビクトリーカットイン終了待ち
			bool bWinAnimationEnd = true;
			for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
			{
				ResultTeamObjectData cTeamObjectData = m_aTeamObjectList[ i ];

				if ( cTeamObjectData.m_nRank == 1 &&
				     cTeamObjectData.m_lstResultCharacters.Count > 0 &&
				     cTeamObjectData.m_lstResultCharacters[ 0 ].IsAnimationPlayEnd() == false )
				{
					bWinAnimationEnd = false;
					break;
				}
			}

			// ビクトリーカットインが終了したら
			if ( bWinAnimationEnd == true)
			{
				m_fElapsedTime += GlobalParam.s_DeltaTime;
				if ( m_fElapsedTime >= 1.0f )
				{
					// 演出終了
					m_eSeqState.ChangeSequence( ESEQ_STATE.eRESULT_LAST );
				}
			}
			#endregion
			break;

		default:
			break;
		}
	}

	#endregion

	#region ラッシュモード

	private void Play_Rush()
	{
		m_eSeqState.ChangeSequence( ESEQ_STATE.eRUSH_INIT );
	}

	private void Update_Rush()
	{
		switch( m_eSeqState.GetSequence() )
		{
		case ESEQ_STATE.eRUSH_INIT:
			UpdateRushInit();
			break;

		case ESEQ_STATE.eRUSH_RESULT:
			UpdateRushResult();
			break;
		}
	}

	/// <summary>
	/// 更新 初期化
	/// </summary>
	private void UpdateRushInit()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			GameParamUtil.SaveBattleData();
			SoundManager.StopCurrentBGM( 0.5f );

			m_fElapsedTime = 0f;
			m_eSeqState.SetSequenceInit( true );

			// チームリストの作成
			for ( GameDefine.ETEAM_TYPE i = GameDefine.ETEAM_TYPE.eMIN; i < GameDefine.ETEAM_TYPE.eMAX; ++i )
			{
				int nIndex = ( int ) i;
				m_aTeamObjectList[ nIndex ].m_lstResultCharacters.Clear();
				m_aTeamObjectList[ nIndex ].m_eTeamID = i;
				m_aTeamObjectList[ nIndex ].m_nRank = ( int ) GameDefine.ETEAM_TYPE.eMAX;

				List<Character> cCharaList = BattleUtility.GetTeamCharacters( i );
				for ( int j = 0; j < cCharaList.Count; ++j )
				{
					BattleResultCharacter cResultChara = cCharaList[ j ].gameObject.AddComponent<BattleResultCharacter>();
					cResultChara.SetupParam( cCharaList[ j ], cCharaList[ j ].m_cResultParam );
					m_aTeamObjectList[ nIndex ].m_lstResultCharacters.Add( cResultChara );
				}
			}

			// バトルオブジェクトの非表示を行う
			ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetBackgroundObject().SetActive( false );
			ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetLightObject().SetActive( false );

			m_cBackgroundImage.enabled = true;
			CameraManager.GetCamera().enabled = false;

			for ( int i = 0; i < m_aHiddenPointMatchGameObjects.Length; ++i )
			{
				m_aHiddenPointMatchGameObjects[ i ].SetActive( false );
			}
			for ( int i = 0; i < m_aHiddenPointMatchComponents.Length; ++i )
			{
				m_aHiddenPointMatchComponents[ i ].enabled = false;
			}

			m_cResultCameraObj.SetActive( true );
			UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE );
			m_eSeqState.SetSequenceInit( true );
		}

		m_eSeqState.ChangeSequence( ESEQ_STATE.eRUSH_RESULT );
	}

	/// <summary>
	/// 更新 
	/// </summary>
	public void UpdateRushResult()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_RESULT_RUSH );
			m_eSeqState.SetSequenceInit( true );
		}
		else
		{
			if ( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE ) == true )
			{
				// リザルトに遷移
				m_eSeqState.ChangeSequence( ESEQ_STATE.eRESULT_LAST );
			}
		}
	}
#endregion

	#region サバイバルマッチ

	/// <summary>
	/// 演出の開始
	/// </summary>
	public void Play_Survival()
	{
		m_eSeqState.ChangeSequence( ESEQ_STATE.eSURVIVAL_INIT );
	}

	/// <summary>
	/// 更新
	/// </summary>
	public void Update_Survival()
	{
		switch ( m_eSeqState.GetSequence() )
		{
		// 初期化
		case ESEQ_STATE.eSURVIVAL_INIT:
			UpdateSurvivalInit();
			break;

		// 勝利演出
		case ESEQ_STATE.eSURVIVAL_CAMERA_ZOOM_IN:
			UpdateSurvivalWinAction();
			break;

		// ビクトリーカットイン待ち
		case ESEQ_STATE.eSURVIVAL_CAMERA_ZOOM_OUT:
			UpdateSurvivalVictoryCut();
			break;
		}
	}

	/// <summary>
	/// 更新 初期化
	/// </summary>
	public void UpdateSurvivalInit()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			GameParamUtil.SaveBattleData();
			//影の描画距離を設定
			QualitySettings.shadowDistance = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.BATTLE_RESULT_SHADOW_DISTANCE );
			//演出開始する前にBGMを止める
			SoundManager.StopCurrentBGM( 0.5f );

			ScrapDollSceneManager.AdditiveLoad( SceneDefine.ESCENE.eBATTLE_RESULT, false );	//ロード開始

			// バトルオブジェクトの非表示を行う
			ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetBackgroundObject().SetActive( false );
			ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetLightObject().SetActive( false );

			//サバイバルマップレイヤーをResultマップに移動させる
			Transform cTileTrans = TileManager.GetTileRoot();
			GameObjectUtil.SetLayer( cTileTrans.gameObject, 18 );
			//見えないところに持っていく
			cTileTrans.localPosition = RESULT_MAP_POS;

			for ( int i = 0; i < m_aHiddenSurvivalMatchGameObjects.Length; ++i )
			{
				m_aHiddenSurvivalMatchGameObjects[ i ].SetActive( false );
			}
			for ( int i = 0; i < m_aHiddenSurvivalMatchComponents.Length; ++i )
			{
				m_aHiddenSurvivalMatchComponents[ i ].enabled = false;
			}

			//--- チームリストの作成
			int nHalfX = ( int ) BattleUtility.RoundToInt( TileManager.s_TileNum_X / 2.0f );
			int nHalfZ = ( int ) BattleUtility.RoundToInt( TileManager.s_TileNum_Z / 2.0f );
			m_lstWinTeamIndexs.Clear();
			GameDefine.ETEAM_TYPE eWinTeam = BattleManager.GetSurvivalVictoryTeamID();
			if ( eWinTeam == GameDefine.ETEAM_TYPE.eMAX )
			{
				eWinTeam = BattleUtility.GetAliveTeamID( null );
			}
			for ( GameDefine.ETEAM_TYPE i = GameDefine.ETEAM_TYPE.eMIN; i < GameDefine.ETEAM_TYPE.eMAX; ++i )
			{
				int nIndex = ( int ) i;
				m_aTeamObjectList[ nIndex ].m_lstResultCharacters.Clear();
				m_aTeamObjectList[ nIndex ].m_eTeamID = i;

				// チームメンバーを追加していく
				List<Character> cCharaList = BattleUtility.GetTeamCharacters( i );
				for ( int j = 0; j < cCharaList.Count; ++j )
				{
					Chara_Status.ELEVEL eLevel = cCharaList[ j ].GetCurrentLevel();

					Character cChara = cCharaList[ j ];
					cChara.SetPause( true );
					cChara.GetSelfTrans().SetParent( m_cResultRoot.transform );
					cChara.GetSelfTrans().localPosition = GlobalParam.vZero;
					cChara.GetSelfTrans().localScale = GlobalParam.vOne * 1.0f;
					cChara.GetSelfTrans().localEulerAngles = GlobalParam.vZero;
					cChara.m_cRigidBody.isKinematic = true;
					GameObjectUtil.SetLayer( cChara.gameObject, 18 );

					BattleResultCharacter cResultChara = cChara.gameObject.AddComponent<BattleResultCharacter>();
					cResultChara.SetupParam( cCharaList[ j ], cCharaList[ j ].m_cResultParam );
					m_aTeamObjectList[ nIndex ].m_lstResultCharacters.Add( cResultChara );

					//マテリアルの設定
					Renderer cRenderer = cResultChara.GetComponentInChildren<Renderer>();
					if ( cRenderer != null )
					{
						cRenderer.material = CharacterSkinManager.GetCharacterSkinMaterial( cCharaList[ j ].m_ePlayerNo, eLevel );
					}
				}

				if ( eWinTeam == i )
				{
					m_lstWinTeamIndexs.Add( nIndex );

					m_aTeamObjectList[ nIndex ].m_nRank = 1;
				}
				else
				{
					m_aTeamObjectList[ nIndex ].m_nRank = ( int ) GameDefine.ETEAM_TYPE.eMAX; // 負け判定の為に、何時もとは逆の設定
				}
			}

			Vector3 vPos = new Vector3( 8.0f, -0.5f, 5.0f );
			Dictionary<int, Vector3[]> dicPos = new Dictionary<int, Vector3[]>();
			dicPos.Add( 1, new Vector3[] { new Vector3( 6f, -0.5f, 3.0f ),
										   new Vector3( 6f, -0.5f, 5.8f ),
										   new Vector3( 6f, -0.5f, 7.8f ) } );
			dicPos.Add( 2, new Vector3[] { new Vector3( 6f, -0.5f, 2.5f ),
										   new Vector3( 6f, -0.5f, 7.5f ) } );
			dicPos.Add( 3, new Vector3[] { new Vector3( 6f, -0.5f, 7.0f ) } );
			dicPos.Add( 4, new Vector3[] { new Vector3( 6f, -0.5f, 2.2f ),
										   new Vector3( 6f, -0.5f, 4.0f ),
										   new Vector3( 6f, -0.5f, 5.8f ),
										   new Vector3( 6f, -0.5f, 7.8f ) } );

			//キャラクターの配置を決める
			int nLoopNumSub = 0;
			int nLoopNum = 0;
			int nWinIndex = m_lstWinTeamIndexs[ 0 ];
			int nWinTeamCount = m_aTeamObjectList[ nWinIndex ].m_lstResultCharacters.Count;
			for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
			{
				Vector3 vPosition = GlobalParam.vZero;
				int nRank = m_aTeamObjectList[ i ].m_nRank;
				int nSum = m_aTeamObjectList[ i ].m_lstResultCharacters.Count;
				for ( int j = 0; j < nSum; ++j )
				{
					float fOffset = 0.0f;

					if ( nRank == 1 )
					{
						switch ( nSum )
						{
						case 1:	// 1人
							fOffset = 0;
							break;

						case 2:	// 2人
							fOffset = nLoopNum * 1f - 0.5f;
							break;

						case 3:	// 3人
							fOffset = nLoopNum * 1f - 1f;
							break;

						case 4:
							fOffset = nLoopNum * 1f - 1.5f;
							break;

						default:
							break;
						}

						vPosition = new Vector3( vPos.x, vPos.y, vPos.z + fOffset );
						++nLoopNum;
					}
					else
					{
						if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION )
						{
							vPosition = dicPos[ 4 ][ nLoopNumSub ];
						}
						else
						{
							vPosition = dicPos[ nWinTeamCount ][ nLoopNumSub ];
						}

						++nLoopNumSub;
					}

					Transform cTrans = m_aTeamObjectList[ i ].m_lstResultCharacters[ j ].transform;
					cTrans.localPosition = vPosition;
					cTrans.localPosition += RESULT_MAP_POS; // 見えないところに持っていく
					cTrans.localEulerAngles = new Vector3( 0, 90, 0 );
				}
			}

			// 座標リセットして演出をに見えなくする
			TileManager.ResetTileObjectState();

			m_cSurvivalCameraObj.SetActive( true );
			m_cSurvivalCameraObj.GetComponent<PostProcessingBehaviour>().enabled = true;

			m_eSeqState.SetSequenceInit( true );
			m_fElapsedTime = 0f;
		}
		else if ( m_eSeqState.GetStep() == 0 )
		{
			// ローディング待ち
			if ( ScrapDollSceneManager.IsLoadedScene( SceneDefine.ESCENE.eBATTLE_RESULT ) == true )
			{
				ScrapDollSceneManager.SetActiveScene( SceneDefine.ESCENE.eBATTLE_RESULT );
				m_eSeqState.NextStep();
			}
		}
		else if ( m_eSeqState.GetStep() == 1 )
		{
			m_fElapsedTime += GlobalParam.s_DeltaTime;
			if ( m_fElapsedTime > 1.0f )
			{
				m_cResultCameraObj.SetActive( true );
				UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE );
				m_eSeqState.NextStep();
			}
		}
		else if ( m_eSeqState.GetStep() == 2 )
		{
			// ローディング待ち
			if ( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_RESULT_TRANSITION_FADE ) == true )
			{
				//オープ後、打鍵可能
				m_eSeqState.NextStep();
				m_eSeqState.ChangeSequence( ESEQ_STATE.eSURVIVAL_CAMERA_ZOOM_IN );
			}
		}
	}

	/// <summary>
	/// 更新 勝利演出
	/// </summary>
	public void UpdateSurvivalWinAction()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			SoundManager.PlayBGM( SoundLabel.EBGMID.eID_SND_BGM_BATTLE_RESULT, 0.0f, 0.0f, true, false );
			m_eSeqState.SetSequenceInit( true );
			m_fElapsedTime = 0.0f;
		}
		else
		{
			if ( m_eSeqState.GetStep() == 0 )
			{
				// 一定時間経過したらキャラクターが動く
				m_fElapsedTime += GlobalParam.s_DeltaTime;
				if ( m_fElapsedTime >= 0.5f )
				{
					int nWinIndex = m_lstWinTeamIndexs[ 0 ];
					int nType = Random.Range( 0, WIN_ACTION_COUNT );
					for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
					{
						if ( nWinIndex != i )
						{
							// 敗北時の処理
							for ( int j = 0; j < m_aTeamObjectList[ i ].m_lstResultCharacters.Count; ++j )
							{
								m_aTeamObjectList[ i ].m_lstResultCharacters[ j ].LossAction();
							}
						}
						else
						{
							// 勝利時の処理
							for ( int j = 0; j < m_aTeamObjectList[ i ].m_lstResultCharacters.Count; ++j )
							{
								m_aTeamObjectList[ i ].m_lstResultCharacters[ j ].WinAction( nType );
							}
						}
					}

					SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_BREAK_ALL, 0.0f );

					m_fElapsedTime = 0f;
					m_eSeqState.ChangeSequence( ESEQ_STATE.eSURVIVAL_CAMERA_ZOOM_OUT );
				}
			}
		}
	}

	/// <summary>
	/// 更新 ビクトリーカットイン待ち
	/// </summary>
	public void UpdateSurvivalVictoryCut()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			m_eSeqState.SetSequenceInit( true );
		}

		#region ビクトリーカットイン終了待ち
		// 勝ったチームのアニメーションが終了したか
		bool bWinAnimationEnd = true;
		for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
		{
			ResultTeamObjectData cTeamObjectData = m_aTeamObjectList[ i ];

			if ( cTeamObjectData.m_nRank == 1 &&
			     cTeamObjectData.m_lstResultCharacters.Count > 0 &&
			     cTeamObjectData.m_lstResultCharacters[ 0 ].IsAnimationPlayEnd() == false )
			{
				bWinAnimationEnd = false;
				break;
			}
		}

		// ビクトリーカットインが終了したらリザルト表示
		if ( UIUtility.IsClosed( UI.EUI_PARTS_ID.eBATTLE_RESULT_SURVIVAL_VICTORY ) == true &&
		     bWinAnimationEnd == true )
		{
			// リザルトに遷移
			m_eSeqState.ChangeSequence( ESEQ_STATE.eRESULT_LAST );
		}
		#endregion
	}
	#endregion

	#region ボーナス演出

	/// <summary>
	/// ボーナス経験値演出
	/// </summary>
	private void UpdateBonusResult()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			UIUtility.PlayBattleResultBonusCutIn();
			m_eSeqState.SetSequenceInit( true );
		}
		else
		{
			if ( m_eSeqState.GetStep() == 0 )
			{
				if ( UIUtility.IsBattleResultBankOpend() == true )
				{
					m_eSeqState.NextStep();
				}
			}
			else if ( m_eSeqState.GetStep() == 1 )
			{
				int nJunkPoint = GameParam.GetGlobalGameParam().m_nBonusJunkPoint;
				CreateJunkToJunkBank( nJunkPoint );

				m_eSeqState.NextStep();
				GameParam.GetGlobalGameParam().m_nBonusJunkPoint = 0;
			}
			else if ( m_eSeqState.GetStep() == 2 )
			{
				int nSumPoint = 10;
				for ( int i = lstJunkBankJunks.Count - 1; i >= 0; --i )
				{
					if ( lstJunkBankJunks[ i ].GetSelfTrans().localPosition.y < -850.0f )
					{
						if ( GameParamUtil.IsUpperLimitePlayerJunkPoint() == false )
						{
							UIUtility.AddBattleResultBankPoint( lstJunkBankJunks[ i ].GetJunkPoint() );
						}

						lstJunkBankJunks[ i ].DestroyResultJunk();
						lstJunkBankJunks.RemoveAt( i );

						nSumPoint++;
						if ( nSumPoint > 5 )
						{
							nSumPoint = 0;
							SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_JUNK_SAVINGS, 0.0f );
						}
					}
				}

				if ( lstJunkBankJunks.Count == 0 )
				{
					UIUtility.CloseBattleResultBank();
					m_eSeqState.NextStep();
				}
			}
			else if ( m_eSeqState.GetStep() == 3 )
			{
				if ( UIUtility.IsBattleResultBankClosed() == true )
				{
					ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eUI );
					if ( ScrapDollInputManager.IsAnyButton(false, false) == true )
					{
						UIUtility.StopBattleResultButtonAnimation();
						m_eSeqState.ChangeSequence( ESEQ_STATE.eSELECT_UI );
					}
				}
			}
		}
	}

	#endregion

	/// <summary>
	/// リザルトの終了
	/// </summary>
	private void UpdateResultLast()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			if ( ScrapRushManager.IsRushMode() == true )
			{
			}
			else
			{
				for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
				{
					for ( int j = 0; j < m_aTeamObjectList[ i ].m_lstResultCharacters.Count; ++j )
					{
						BattleResultCharacter cChara = m_aTeamObjectList[ i ].m_lstResultCharacters[ j ];
						UIUtility.SetBattleResultViewParam( ( int ) cChara.GetCharacter().m_ePlayerNo,
														 cChara.GetResultParam(),
														 m_aTeamObjectList[ i ].m_nRank,
														 cChara.GetCharacter().GetSkinID() );
					}
				}
				UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_RESULT );
			}

			// 有効なライトを一時的に無効化して保存しておく
			m_lstActiveLightList.Clear();
			Light[] aLights = FindObjectsOfType<Light>();
			for ( int i = 0; i < aLights.Length; ++i )
			{
				if ( aLights[ i ].enabled == true )
				{
					aLights[ i ].enabled = false;
					m_lstActiveLightList.Add( aLights[ i ] );
				}
			}

			m_cJunkBankLightGroup.SetActive( true );

			m_eSeqState.SetSequenceInit( true );
		}
		else
		{
			if ( m_eSeqState.GetStep() == 0 )
			{
				if ( UIUtility.IsBattleResultBankOpend() == true )
				{
					m_eSeqState.NextStep();
				}
			}
			else if ( m_eSeqState.GetStep() == 1 )
			{
				int nJunkPoint = GameParamUtil.GetPlayerBattleJunkPoint();
				if (nJunkPoint <= 0)
				{
					m_eSeqState.NextStep();
					return;
				}
				CreateJunkToJunkBank( nJunkPoint );

				m_eSeqState.NextStep();
			}
			else if ( m_eSeqState.GetStep() == 2 )
			{
				int nSumPoint = 10;
				for ( int i = lstJunkBankJunks.Count - 1; i >= 0; --i )
				{
					if ( lstJunkBankJunks[ i ].GetSelfTrans().localPosition.y < -850.0f )
					{
						if ( GameParamUtil.IsUpperLimitePlayerJunkPoint() == false )
						{
							UIUtility.AddBattleResultBankPoint( lstJunkBankJunks[ i ].GetJunkPoint() );
						}

						lstJunkBankJunks[ i ].DestroyResultJunk();
						lstJunkBankJunks.RemoveAt( i );

						nSumPoint++;
						if ( nSumPoint > 5 )
						{
							nSumPoint = 0;
							SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_SE_JUNK_SAVINGS, 0.0f );
						}
					}
				}

				if ( lstJunkBankJunks.Count == 0 )
				{
					UIUtility.CloseBattleResultBank();
					m_eSeqState.NextStep();
				}
			}
			else if ( m_eSeqState.GetStep() == 3 )
			{
				if ( UIUtility.IsBattleResultBankClosed() == true )
				{
					bool bBonus = GameParam.GetGlobalGameParam().m_nBonusJunkPoint > 0;
					if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION && MissionManager.IsClearMission() == false )
					{
						bBonus = false;
					}
					if ( bBonus == true )
					{
						m_eSeqState.ChangeSequence( ESEQ_STATE.eBONUS_RESULT );
					}
					else if ( ScrapDollInputManager.IsAnyButton(true, false) == true)
					{
						// UIの選択ポップアップ
						UIUtility.StopBattleResultButtonAnimation();
						m_eSeqState.ChangeSequence( ESEQ_STATE.eSELECT_UI );
					}
				}
			}
		}
	}

	/// <summary>
	/// ガラクタ回収演出で使うゴミを生成する処理
	/// </summary>
	/// <param name="nPoint">生成するゴミのポイントの合計</param>
	private void CreateJunkToJunkBank( int nPoint )
	{
		int[] aRandomTable =
		{
			JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_NUT).result_junk_rate,
			JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_SCREW).result_junk_rate,
			JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_TV).result_junk_rate,
			JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_VACUUM_TUBE).result_junk_rate,
			JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_MINI_GEAR).result_junk_rate,
			JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_PULG).result_junk_rate,
			JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_DRY_BATTERY).result_junk_rate,
			JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_GEAR).result_junk_rate,
			JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_ARM).result_junk_rate,
			JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_DUCT).result_junk_rate,
			JunkManager.GetJunkData(Stage.EJUMK_ID.eID_JUNK_IC_CHIP).result_junk_rate
		};

		Vector3 vPos = GlobalParam.vZero;

		int nNutPoint = JunkManager.GetJunkData( Stage.EJUMK_ID.eID_JUNK_NUT ).point;
		Stage.EJUMK_ID eCreateJunkID = Stage.EJUMK_ID.eID_JUNK_NUT;

		while ( true )
		{
			int nIndex = GameParamUtil.Lottery( ref aRandomTable );
			eCreateJunkID = JunkManager.JUNK_TABLE[ nIndex ];   // 生成するガラクタを抽選

			// 生成するガラクタのポイントを見て残りポイントと比較し、ポイントを超えているならナットを作成
			int nTempPoint = JunkManager.GetJunkData( eCreateJunkID ).point;
			if ( nPoint < nTempPoint )
			{
				eCreateJunkID = Stage.EJUMK_ID.eID_JUNK_NUT;
				nTempPoint = nNutPoint;
			}
			nPoint -= nTempPoint;

			//---------------------

			vPos.x = Random.Range( -200.0f, 200.0f );
			vPos.y = Random.Range( 0.0f, 250.0f );
			JunkObject cJunkObject = JunkManager.CreateBankJunkResult( eCreateJunkID, ref vPos, UIUtility.GetBattleResultJunkBankPointTrans() );
			lstJunkBankJunks.Add( cJunkObject );

			// ポイントが0になったらループ終了
			if ( nPoint <= 0 )
			{
				break;
			}
		}
	}

	/// <summary>
	/// 更新 移行に関するダイアログに画面を変える
	/// </summary>
	private void UpdateTransitionSelectUI()
	{
		if ( m_eSeqState.GetSequenceInit() == false )
		{
			if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE )
			{
				string strTitle = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_TITLE );
				string strInfo = string.Empty;
				UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OTHER_02, ref strTitle, ref strInfo, true );
				UIUtility.SetDialogButtonText( EDIALOGTYPE.eDIALOG_OTHER_02, new string[] { GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_01 ),
																										GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_02 ),
																										GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_03 ),
																										GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_04 ) } );
			}
			else if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION )
			{
				if ( MissionManager.IsClearMission() == true )
				{
					if ( MissionManager.IsCompleted( MissionManager.GetCurrentMissionType() ) == true )
					{
						string strTitle = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_CLEAR_TITLE );
						string strInfo = string.Empty;

						switch ( MissionManager.GetCurrentMissionType() )
						{
						case MissionManager.EMISSION_TYPE.eID_NORMAL:
							strInfo = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_CLEAR_NORMAL_INFO );
							break;

						case MissionManager.EMISSION_TYPE.eID_HARD:
							strInfo = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_CLEAR_HARD_INFO );
							break;
						}

						UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OK, ref strTitle, ref strInfo, true );
						UIUtility.SetDialogButtonText( EDIALOGTYPE.eDIALOG_OK, new string[] { GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_CLEAR_OK ) } );

						m_eSeqState.ChangeStep( 2 );
					}
					else
					{
						int nCount = MissionManager.GetCurrentMissionStageCount();

						string strTitle = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_TITLE );
						string strInfo = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_INFO ).Replace( "{COUNT}", nCount.ToString() );
						UIUtility.ChancelIDSet(SoundLabel.ESEID.eID_SE_ENTER1);
						UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_YESNO, ref strTitle, ref strInfo, true );
						UIUtility.SetDialogButtonText( EDIALOGTYPE.eDIALOG_YESNO, new string[] { GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_YES ),
																								 GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_NO ) } );

						SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_STAGECLEAR, 0.0f);
						m_eSeqState.ChangeStep( 1 );
					}
				}
				else
				{
					if ( MissionManager.GetRemainContinueCount() > 0 )
					{
						string strTitle = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_CONTINUE_TITLE );
						string strInfo = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_CONTINUE_INFO );
						strInfo = strInfo.Replace( "{COUNT}", MissionManager.GetRemainContinueCount().ToString() );

						UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OTHER_01, ref strTitle, ref strInfo, true );
						UIUtility.SetDialogButtonText( EDIALOGTYPE.eDIALOG_OTHER_01, new string[] { GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_CONTINUE_YES ),
																									GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_NO ),
																									GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_CONTINUE_NO ) } );


						m_eSeqState.ChangeStep( 3 );
					}
					else
					{
						string strTitle = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_FAILURE_TITLE );
						string strInfo = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_FAILURE_INFO );

						UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_YESNO, ref strTitle, ref strInfo, true );
						UIUtility.SetDialogButtonText( EDIALOGTYPE.eDIALOG_YESNO, new string[] { GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_FAILURE_YES ),
																								 GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_BATTLE_RESULT_SELECT_MISSION_FAILURE_NO ) } );

						m_eSeqState.ChangeStep( 4 );
					}
				}
			}
			else if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL )
			{
				GameDefine.ETEAM_TYPE eRank = m_aTeamObjectList[ m_lstWinTeamIndexs[ 0 ] ].m_eTeamID;
				if ( eRank == GameDefine.ETEAM_TYPE.eMIN )
				{
					string strTitle = GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_BATTLE_SUCCESS_DIALOG_TITLE );
					string strInfo = GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_BATTLE_SUCCESS_DIALOG_INFO_01 );
					UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OK, ref strTitle, ref strInfo, true );

					m_eSeqState.ChangeStep( 10 );
				}
				else
				{
					string strTitle = GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_BATTLE_FAILURE_DIALOG_TITLE );
					string strInfo = GameTextManager.GetText( GameText.EGAMEID.eTUTORIAL_BATTLE_FAILURE_DIALOG_INFO );
					UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_OK, ref strTitle, ref strInfo, true );

					m_eSeqState.ChangeStep( 10 );
				}
			}
			else if ( GameParam.GetGameMode() == GameDefine.EGAME_MODE.eRUSH_MODE )
			{
				string strTitle = GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_RUSH_RESULT_TITLE );
				string strInfo = string.Empty;
				UIUtility.OpenDialog( EDIALOGTYPE.eDIALOG_YESNO, ref strTitle, ref strInfo, true );
				UIUtility.SetDialogButtonText( EDIALOGTYPE.eDIALOG_YESNO, new string[] { GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_RUSH_RESULT_SELECT_00 ),
																						 GameTextManager.GetText( GameText.EGAMEID.eID_DIALOG_RUSH_RESULT_SELECT_01 ) } );
				m_eSeqState.ChangeStep( 11 );
			}
			m_eSeqState.SetSequenceInit( true );
		}

		if ( UIUtility.GetPushDialogType() != EDIALOGPUSHTYPE.ePUSH_ERROR )
		{
			// OKでリトライ
			if ( m_eSeqState.GetStep() == 0 )
			{
				switch ( UIUtility.GetPushDialogType() )
				{
				case EDIALOGPUSHTYPE.ePUSH_01:  m_eEndTransitionType = EEND_TRANSITION_TYPE.eRESTART;		break;
				case EDIALOGPUSHTYPE.ePUSH_02:  m_eEndTransitionType = EEND_TRANSITION_TYPE.eSTAGE_SELECT;	break;
				case EDIALOGPUSHTYPE.ePUSH_03:  m_eEndTransitionType = EEND_TRANSITION_TYPE.eBATTLE_PREPARE;	break;
				case EDIALOGPUSHTYPE.ePUSH_04:  m_eEndTransitionType = EEND_TRANSITION_TYPE.eMODE_SELECT;	break;
				case EDIALOGPUSHTYPE.ePUSH_BACK:	return;
				default:
					break;
				}
			}
			else if ( m_eSeqState.GetStep() == 1 )
			{
				switch ( UIUtility.GetPushDialogType() )
				{
				case EDIALOGPUSHTYPE.ePUSH_YES:	m_eEndTransitionType = EEND_TRANSITION_TYPE.eMISSION_NEXT;		break;
				case EDIALOGPUSHTYPE.ePUSH_NO:	m_eEndTransitionType = EEND_TRANSITION_TYPE.eBATTLE_PREPARE;	break;
				case EDIALOGPUSHTYPE.ePUSH_BACK: return;
				default:
					break;
				}
			}
			else if ( m_eSeqState.GetStep() == 2 )
			{
				switch ( UIUtility.GetPushDialogType() )
				{
				case EDIALOGPUSHTYPE.ePUSH_OK:	m_eEndTransitionType = EEND_TRANSITION_TYPE.eMODE_SELECT;		break;
				case EDIALOGPUSHTYPE.ePUSH_BACK:return;
				default:
					break;
				}
			}
			else if ( m_eSeqState.GetStep() == 3 )
			{
				switch ( UIUtility.GetPushDialogType() )
				{
				case EDIALOGPUSHTYPE.ePUSH_01:	m_eEndTransitionType = EEND_TRANSITION_TYPE.eMISSION_CONTINUE;	break;
				case EDIALOGPUSHTYPE.ePUSH_02:	m_eEndTransitionType = EEND_TRANSITION_TYPE.eBATTLE_PREPARE;	break;
				case EDIALOGPUSHTYPE.ePUSH_03:	m_eEndTransitionType = EEND_TRANSITION_TYPE.eMISSION_END;		break;
				case EDIALOGPUSHTYPE.ePUSH_BACK:return;
				default:
					break;
				}
			}
			else if ( m_eSeqState.GetStep() == 4 )
			{
				switch ( UIUtility.GetPushDialogType() )
				{
				case EDIALOGPUSHTYPE.ePUSH_YES:	m_eEndTransitionType = EEND_TRANSITION_TYPE.eMISSION_NEXT;		break;
				case EDIALOGPUSHTYPE.ePUSH_NO:	m_eEndTransitionType = EEND_TRANSITION_TYPE.eMISSION_END;		break;
				case EDIALOGPUSHTYPE.ePUSH_BACK:return;
				default:
					break;
				}
			}
			else if ( m_eSeqState.GetStep() == 10 )
			{
				if ( UIUtility.GetPushDialogType() == EDIALOGPUSHTYPE.ePUSH_OK )
				{
					GameDefine.ETEAM_TYPE eRank = m_aTeamObjectList[ m_lstWinTeamIndexs[ 0 ] ].m_eTeamID;
					if ( eRank == GameDefine.ETEAM_TYPE.eMIN )
					{
						m_eEndTransitionType = EEND_TRANSITION_TYPE.eFINISH_TUTORIAL;
					}
					else
					{
						m_eEndTransitionType = EEND_TRANSITION_TYPE.eTUTORIAL_FAILURE;
					}
				}
				else
				{
					return;
				}
			}
			else if ( m_eSeqState.GetStep() == 11 )
			{
				switch ( UIUtility.GetPushDialogType() )
				{
				case EDIALOGPUSHTYPE.ePUSH_YES: m_eEndTransitionType = EEND_TRANSITION_TYPE.eRESTART;		break;
				case EDIALOGPUSHTYPE.ePUSH_NO: m_eEndTransitionType = EEND_TRANSITION_TYPE.eMODE_SELECT;	break;
				case EDIALOGPUSHTYPE.ePUSH_BACK: return;
				default:
					break;
				}
			}
			else if ( m_eSeqState.GetStep() == 20 )
			{
				if ( UIUtility.GetPushDialogType() != EDIALOGPUSHTYPE.ePUSH_OK )
				{
					return;
				}
				UIUtility.Open( UI.EUI_PARTS_ID.ePRODUCT_GUIDE );
				m_eSeqState.NextStep();
				return;	// terminate
			}
			else if ( m_eSeqState.GetStep() == 21 )
			{
				if ( UIUtility.IsClosed( UI.EUI_PARTS_ID.ePRODUCT_GUIDE ) )
				{
					// いいえ もしくはOKした時のアウト ( 変更する場合OKをUI nullにしてForce )
					m_eEndTransitionType = EEND_TRANSITION_TYPE.eMODE_SELECT;
				}
				else
				{
					return;
				}
			}

			// 終了にするか
			m_eSeqState.ChangeSequence( ESEQ_STATE.eFINISH );
		}
	}

	/// <summary>
	/// バトルリザルトに変わる
	/// </summary>
	public static void StartResultScene()
	{
		GameSystemManager.OnStartBattleResultNotify();					// 通知

		// エフェクト系の初期化
		EffectManager.StopAllEffect();
		UIBattleController.ClosePlayerUI();

		// 背景の初期化
		ManagerBase<BattleResultManager>.Instance.m_cLastResultBG.enabled = false;
		for ( int i = 0; i < ManagerBase<BattleResultManager>.Instance.m_aLastResultWinEffect.Length; ++i )
		{
			ManagerBase<BattleResultManager>.Instance.m_aLastResultWinEffect[ i ].enabled = false;
		}

		// リザルト演出を開始
		ManagerBase<BattleResultManager>.Instance.m_cResultRoot.SetActive( true );

		// ラッシュモード
		if ( ScrapRushManager.IsRushMode() == true )
		{
			ManagerBase<BattleResultManager>.Instance.Play_Rush();
		}
		else
		{
			switch ( BattleManager.GetBattleMode() )
			{
			case EBATTLE_MODE.eBOSS:
				ManagerBase<BattleResultManager>.Instance.Play_Boss();
				break;

			case EBATTLE_MODE.eSURVIVAL:
				ManagerBase<BattleResultManager>.Instance.Play_Survival();
				break;

			case EBATTLE_MODE.eJUNK_STEAL:
				ManagerBase<BattleResultManager>.Instance.Play_JunkSteal();
				break;

			case EBATTLE_MODE.ePOINT:
				ManagerBase<BattleResultManager>.Instance.Play_Point();
				break;

			default:
				break;
			}
		}

		//初期設定
		ManagerBase<BattleResultManager>.Instance.m_cPointResultCharacterLight.enabled = false;
		ScrapDollInputManager.SetGamePadOperatorIndex( GamePad.Index.Min );
		ScrapDollInputManager.ChangeInputType( EINPUT_TYPE.eUI );
		// 遷移先の初期化
		ManagerBase<BattleResultManager>.Instance.m_eEndTransitionType = EEND_TRANSITION_TYPE.eRESTART;

		// バトルオブジェクトのデータを引いてくる
		ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData = FindObjectOfType<BattleMapObject>();
	}

	/// <summary>
	/// バトルリザルトの終了処理
	/// </summary>
	public static void EndResultScene()
	{
		if ( ManagerBase<BattleResultManager>.Instance.m_eSeqState.GetSequence() == ESEQ_STATE.eNONE )
		{
			return;
		}

		for ( int i = 0; i < ManagerBase<BattleResultManager>.Instance.m_aHiddenPointMatchGameObjects.Length; ++i )
		{
			ManagerBase<BattleResultManager>.Instance.m_aHiddenPointMatchGameObjects[ i ].SetActive( true );
		}
		for ( int i = 0; i < ManagerBase<BattleResultManager>.Instance.m_aHiddenPointMatchComponents.Length; ++i )
		{
			ManagerBase<BattleResultManager>.Instance.m_aHiddenPointMatchComponents[ i ].enabled = true;
		}
		for ( int i = 0; i < ManagerBase<BattleResultManager>.Instance.AHiddenSurvivalMatchGameObjects.Length; ++i )
		{
			ManagerBase<BattleResultManager>.Instance.AHiddenSurvivalMatchGameObjects[ i ].SetActive( true );
		}
		for ( int i = 0; i < ManagerBase<BattleResultManager>.Instance.m_aHiddenSurvivalMatchComponents.Length; ++i )
		{
			ManagerBase<BattleResultManager>.Instance.m_aHiddenSurvivalMatchComponents[ i ].enabled = true;
		}

		// ガラクタを全て破棄する
		for ( int i = 0; i < ManagerBase<BattleResultManager>.Instance.m_lstJunkObjectList.Count; ++i )
		{
			ManagerBase<BattleResultManager>.Instance.m_lstJunkObjectList[ i ].DestroyResultJunk();
		}
		ManagerBase<BattleResultManager>.Instance.m_lstJunkObjectList.Clear();

		ManagerBase<BattleResultManager>.Instance.m_cPlayerRoot.localPosition = new Vector3(5000, 0, 0);
		ManagerBase<BattleResultManager>.Instance.m_cLastResultBG.enabled = false;
		for ( int i = 0; i < ManagerBase<BattleResultManager>.Instance.m_aLastResultWinEffect.Length; ++i )
		{
			ManagerBase<BattleResultManager>.Instance.m_aLastResultWinEffect[ i ].enabled = false;
		}

		// リザルト用キャラクターを削除し、元の親に戻す
		// ※SetParentして座標・回転・スケールを初期化し、BattleResultCharacterを削除
		for ( int i = 0; i < ManagerBase<BattleResultManager>.Instance.m_aTeamObjectList.Length; ++i )
		{
			for ( int j = 0; j < ManagerBase<BattleResultManager>.Instance.m_aTeamObjectList[ i ].m_lstResultCharacters.Count; ++j )
			{
				if ( ManagerBase<BattleResultManager>.Instance.m_aTeamObjectList[ i ].m_lstResultCharacters[ j ] != null )
				{
					ManagerBase<BattleResultManager>.Instance.m_aTeamObjectList[ i ].m_lstResultCharacters[ j ].EndResultScene();
					ManagerBase<BattleResultManager>.Instance.m_aTeamObjectList[ i ].m_lstResultCharacters[ j ] = null;
				}
			}
		}

		// プレイヤーのリザルト個別保存データ
		PlayerManager.PlayerCharacterData[] aCharacterList = PlayerManager.GetCharacters();
		for ( int i = 0; i < aCharacterList.Length; ++i )
		{
			if ( aCharacterList[ i ].m_bNullCharacter == true )
			{
				continue;
			}

			aCharacterList[ i ].m_cCharacter.m_cResultParam = new BattleResultPlayerGameParam();
		}

		// 無効化したライトを再度有効にする
		for ( int i = 0; i < ManagerBase<BattleResultManager>.Instance.m_lstActiveLightList.Count; ++i )
		{
			ManagerBase<BattleResultManager>.Instance.m_lstActiveLightList[ i ].enabled = true;
		}
		ManagerBase<BattleResultManager>.Instance.m_lstActiveLightList.Clear();

		// ガラクタ演出オブジェクトを無効化
		ManagerBase<BattleResultManager>.Instance.m_cJunkBankLightGroup.SetActive( false );

		// マップのレイヤーと座標を元に戻す
		Transform cTileTrans = TileManager.GetTileRoot();
		GameObjectUtil.SetLayer(cTileTrans.gameObject, 26);
		cTileTrans.localPosition = GlobalParam.vZero;
		
		ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetBackgroundObject().SetActive( true );
		ManagerBase<BattleResultManager>.Instance.m_cBattleMapObjectData.GetLightObject().SetActive( true );

		ManagerBase<BattleResultManager>.Instance.m_cSurvivalCameraObj.SetActive(false);
		ManagerBase<BattleResultManager>.Instance.m_cResultCameraObj.SetActive( false );
		ManagerBase<BattleResultManager>.Instance.m_cVictoryCutinLight.enabled = false;

		ManagerBase<BattleResultManager>.Instance.m_cBackgroundImage.enabled = false;
		CameraManager.GetCamera().enabled = true;
		ManagerBase<BattleResultManager>.Instance.m_cSurvivalCameraObj.GetComponent<PostProcessingBehaviour>().enabled = false;

		UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_RESULT_SURVIVAL_VICTORY );
		UIUtility.Close( UI.EUI_PARTS_ID.eBATTLE_RESULT_POINT_VICTORY );

		// 紙吹雪エフェクト削除
		EffectManager.StopEffect( ref ManagerBase<BattleResultManager>.Instance.m_nResultConfettiHandle );

		//アンロード
		if ( ScrapDollSceneManager.IsLoadedScene( SceneDefine.ESCENE.eBATTLE_RESULT ) == true )
		{
			ScrapDollSceneManager.UnloadScene( SceneDefine.ESCENE.eBATTLE_RESULT );
		}

		// リザルトシーケンスの終了
		ManagerBase<BattleResultManager>.Instance.m_cResultRoot.SetActive( false );
		ManagerBase<BattleResultManager>.Instance.m_eSeqState.ChangeSequence( ESEQ_STATE.eNONE );
	}

	/// <summary>
	/// リザルト演出が終了したか
	/// </summary>
	/// <returns></returns>
	public static bool IsEnd()
	{
		return ( ManagerBase<BattleResultManager>.Instance.m_eSeqState.GetSequence() == ESEQ_STATE.eFINISH );
	}

	/// <summary>
	/// 終了時の遷移のタイプを返す
	/// </summary>
	/// <returns></returns>
	public static EEND_TRANSITION_TYPE GetEndTransitionType()
	{
		return ManagerBase<BattleResultManager>.Instance.m_eEndTransitionType;
	}

	/// <summary>
	/// サバイバルビクトリー演出への変更。( 主にムービーの再演出 )
	/// </summary>
	public static void ChangeSurvivalVictoryCut()
	{
		if ( ManagerBase<BattleResultManager>.IsInstance == true )
		{
			ManagerBase<BattleResultManager>.Instance.ChangeSurvivalVictoryCut_Inner();
		}
	}

	private void ChangeSurvivalVictoryCut_Inner()
	{
		if ( m_eSeqState.GetSequence() != ESEQ_STATE.eSURVIVAL_CAMERA_ZOOM_OUT &&
		    m_eSeqState.GetSequence() != ESEQ_STATE.eBOSS_VICTORY_CUT )
		{
			return;
		}

		// サバイバルマッチの勝者陣営
		int nWinIndex = m_lstWinTeamIndexs[ 0 ];
		
		GameObject originalBackground = GameObject.Find("result_background");
		GameObject originalLight = GameObject.Find("result_light");
		if( originalBackground != null && originalLight != null )
		{
			originalBackground.SetActive(false);
			originalLight.SetActive(false);
		}
		else
		{
			return;
		}
		
		m_cSurvivalCameraObj.GetComponent<PostProcessingBehaviour>().enabled = false;
		m_cVictoryCutinLight.enabled = true;
		m_cPointResultCharacterLight.enabled = false;

		for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
		{
			for ( int j = 0; j < m_aTeamObjectList[ i ].m_lstResultCharacters.Count; ++j )
			{
				GameObjectUtil.SetLayer( m_aTeamObjectList[ i ].m_lstResultCharacters[ j ].gameObject, 9 );
			}
		}

		// 勝利チーム
		for ( int i = 0; i < m_aTeamObjectList[ nWinIndex ].m_lstResultCharacters.Count; ++i )
		{
			GameObjectUtil.SetLayer( m_aTeamObjectList[ nWinIndex ].m_lstResultCharacters[ i ].gameObject, 18 );
		}

		// 負けチーム
		List<BattleResultCharacter> cStandbyCharacterList = new List<BattleResultCharacter>();
		for ( int i = 0; i < m_aTeamObjectList.Length; ++i )
		{
			if ( m_aTeamObjectList[ i ].m_nRank != 1 )
			{
				cStandbyCharacterList.AddRange( m_aTeamObjectList[ i ].m_lstResultCharacters );
			}
		}

		m_cResultSurvivalVictory.Open( ref m_aTeamObjectList[ nWinIndex ].m_lstResultCharacters,
		                             ref cStandbyCharacterList );
		UIUtility.Open( UI.EUI_PARTS_ID.eBATTLE_RESULT_SURVIVAL_VICTORY );


		//タイルを元に戻す
		Transform cTileTrans = TileManager.GetTileRoot();
		GameObjectUtil.SetLayer( cTileTrans.gameObject, 10 );

		// ボスバトルだと勝者がビクトリー終了に戻せないから非表示レイヤーを変えてWIN表示
		if ( MissionManager.IsBossBattle() == true )
		{
			BossCharacter cChara = EnemyManager.GetBossCharcter();
			GameObjectUtil.SetLayer( cChara.gameObject, 9 );
			cChara.OnStartPlayerVictoryCutin();
		}
	}

	#endregion

}
