/*
 * Runs the whale bonus event as a small animation state machine. StartEvent plays the open motion.
 * The whale motion follows it, and then the idle state starts, which plays a sound and notifies
 * AIManager. Every idle frame that is not paused, one junk object is chosen by weighted lottery
 * and launched with a random speed on each axis. Once the configured bonus time passes, or when
 * the battle ends, the close motion plays. IsPlaying reports true until that close motion
 * finishes.
 */
using UnityEngine;

/// <summary>
/// クジラ.
/// </summary>
public class RecycleWhale : MonoBehaviour 
{
	//感情ID
	private enum EMOTION_ID : int
	{
		eNONE = 0,	//none
		eOPEN,		//蓋が開く
		eWHALE,		//クジラ登場
		eIDLE,		//待機
		eCLOSE,		//帰る
	}

	//その他シナリオ用
	private readonly EOBJECT_TYPE[] OBJECT_TYPE_TABLE = new EOBJECT_TYPE[] {
		EOBJECT_TYPE.eJUNK_NUT,
		EOBJECT_TYPE.eJUNK_SCREW,
		EOBJECT_TYPE.eJUNK_TV,
	};


	[SerializeField]
	private Transform m_cCreateJunkPoint;		//ジャンクの生成位置.

	[SerializeField]
	private Vector3 m_vCreateJunkDir = GlobalParam.vOne;	//ジャンクの生成方向（x,y,zの符号で決まる）.

	private Animation m_cAnimation;					//アニメーションコンポーネント.
	private AnimationState m_cAnimationState;		//ただ今のアニメーションステート.
	private EMOTION_ID m_eMotionID = EMOTION_ID.eNONE;		//感情アニメーションのID(クジラの状態と考えて下さい).


	//ボーナスターン関連.
	private float m_fElapsedTime = 0f;				//通過時間.
	/// <summary>
	/// Each slot holds the weight of the OBJECT_TYPE_TABLE entry at the same index, so both must
	/// keep three entries in the same order.
	/// </summary>
	private int[] m_aLotteryArray = new int[3];	//抽選データ配列.
	private int m_nSoundID = -1;					//鳴らす音のID.


	/// <summary>
	/// 開始.
	/// </summary>
	void Start ()
	{
		//アニメーションコンポーネント取得.
		m_cAnimation = this.GetComponentInChildren<Animation>();
	}


	/// <summary>
	/// 更新.
	/// </summary>
	void Update () 
	{
		// In eNONE nothing happens, so Update is idle until StartEvent is called.
		switch( m_eMotionID )
		{
			//***********************************
		case EMOTION_ID.eOPEN:
			if( IsMotionEnd() )
			{
				PlayMotion( EMOTION_ID.eWHALE );
			}
			break;

			//***********************************
		case EMOTION_ID.eWHALE:
			if( IsMotionEnd() )
			{
				//音を鳴らす.
				m_nSoundID = SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_RECYCLE);
				
				PlayMotion( EMOTION_ID.eIDLE );
				// The bonus timer restarts only when the idle motion begins.
				m_fElapsedTime = 0f;

				//於：視聴管理.
				AIManager.OnAppearWhale();
			}
			break;

			//***********************************
		case EMOTION_ID.eIDLE:
			// A battle end moves straight to the close motion without waiting for the bonus time.
			if( BattleManager.IsEndBattle() )
			{
				EndEvent();
				break;
			}

			//ポーズの場合はこの先の処理はスキップ.
			if( BattleManager.IsPause() )
			{
				break;
			}

			//クジラボーナスイベント通過時間更新.
			m_fElapsedTime += GlobalParam.s_DeltaTime;

			//一定時間分演出したら.
			if( m_fElapsedTime >= ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.RECYCLE_WHALE_BONUS_TIME) )
			{
				//音停止.
				SoundManager.StopSE(m_nSoundID);

				// There is no break after this call, so one more junk is spawned on the frame the
				// close motion starts.
				PlayMotion( EMOTION_ID.eCLOSE );
			}

			
			//☆ゲームパラメータから抽選確率を取得してくる.
			m_aLotteryArray[0] = ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.RECYCLE_WHALE_JUNK_NUT_RATE);
			m_aLotteryArray[1] = ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.RECYCLE_WHALE_JUNK_SCREW_RATE);
			m_aLotteryArray[2] = ValueDefineManager.GetParamValue_Int( ValueDefine.EVALUE_DEFINE_ID.RECYCLE_WHALE_JUNK_TV_RATE);

			//ジャンクの抽選を行う.
			int nJunkType = GameParamUtil.Lottery(ref m_aLotteryArray );
			// The lottery result is used as the table index, so it must fall between 0 and 2.
			EOBJECT_TYPE eType = OBJECT_TYPE_TABLE[ nJunkType ];


			//ジャンクの移動方向を決定する.
			float x,y,z;
			float fMin,fMax;
			fMin = ValueDefineManager.GetMinValue_Float( ValueDefine.EVALUE_DEFINE_ID.RECYCLE_WHALE_SCATTER_POWER_X);
			fMax = ValueDefineManager.GetMaxValue_Float( ValueDefine.EVALUE_DEFINE_ID.RECYCLE_WHALE_SCATTER_POWER_X);
			// Each axis picks a magnitude between its configured minimum and maximum.
			x = Random.Range(fMin,fMax) * m_vCreateJunkDir.x;

			fMin = ValueDefineManager.GetMinValue_Float( ValueDefine.EVALUE_DEFINE_ID.RECYCLE_WHALE_SCATTER_POWER_Y);
			fMax = ValueDefineManager.GetMaxValue_Float( ValueDefine.EVALUE_DEFINE_ID.RECYCLE_WHALE_SCATTER_POWER_Y);
			y = Random.Range(fMin,fMax) * m_vCreateJunkDir.y;

			fMin = ValueDefineManager.GetMinValue_Float( ValueDefine.EVALUE_DEFINE_ID.RECYCLE_WHALE_SCATTER_POWER_Z);
			fMax = ValueDefineManager.GetMaxValue_Float( ValueDefine.EVALUE_DEFINE_ID.RECYCLE_WHALE_SCATTER_POWER_Z);
			z = Random.Range(fMin,fMax) * m_vCreateJunkDir.z;

			Vector3 vDir = new Vector3(x,y,z);


			//於：ジャンクマネージャ.
			Vector3 vpos = m_cCreateJunkPoint.position;

			JunkManager.CreateJunkForRecycleWhale( eType,ref vpos,ref vDir );

			break;

			//***********************************
		case EMOTION_ID.eCLOSE:
			if( IsMotionEnd() )
			{
				// Returning to eNONE is what makes IsPlaying report false.
				m_eMotionID = EMOTION_ID.eNONE;
				m_cAnimationState = null;
			}
			break;

		}//end of switch
	}


	/// <summary>
	/// モーション再生.
	/// </summary>
	/// <param name="eID">モーションID</param>
	private void PlayMotion( EMOTION_ID eID )
	{
		string sAnimeName = string.Empty;

		switch( eID )
		{
		case EMOTION_ID.eOPEN:	sAnimeName = "chrmt_recycle_open";		break;
		case EMOTION_ID.eWHALE:	sAnimeName = "chrmt_recycle_whale";		break;
		case EMOTION_ID.eIDLE:	sAnimeName = "chrmt_recycle_idle";		break;
		case EMOTION_ID.eCLOSE:	sAnimeName = "chrmt_recycle_close";		break;
		}

		// Each motion cross-fades over 0.2 seconds and replaces any queued clip immediately.
		m_cAnimationState = m_cAnimation.CrossFadeQueued( sAnimeName, 0.2f, QueueMode.PlayNow );
		m_eMotionID = eID;
	}


	/// <summary>
	/// モーション終了判定.
	/// </summary>
	private bool IsMotionEnd()
	{
		// A clip counts as finished once its normalized time reaches 1, that is, one full play.
		return ( m_cAnimationState.normalizedTime >= 1f ) ? true : false;
	}



	/// <summary>
	/// おさらいクジラ登場演出開始.
	/// </summary>
	public void StartEvent()
	{
		PlayMotion( EMOTION_ID.eOPEN );
	}


	/// <summary>
	/// おさらいクジラ登場演出終了.
	/// </summary>
	public void EndEvent()
	{
		//音停止.
		SoundManager.StopSE(m_nSoundID);

		PlayMotion( EMOTION_ID.eCLOSE );
	}


	/// <summary>
	/// 再生中か？
	/// </summary>
	public bool IsPlaying()
	{
		return ( m_eMotionID != EMOTION_ID.eNONE ) ? true : false;
	}

}
