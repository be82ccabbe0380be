/*
 * Enemy for the scrap rush mode, steered by a small state sequence on top of EnemyCharacter.
 * During a battle, eDEFAULT and eESCAPE start the behaviour tree once per entry into the state.
 * eSTOP stops the tree, waits five seconds and returns to eDEFAULT, skipping the base Update
 * meanwhile. PlusParam pulls push power and move speed from ScrapRushManager, reapplies every
 * parameter and picks the model for the block type. Chain and lead flags link enemies into a line
 * and are cleared on death.
 */
using UnityEngine;

//--------------------------------------------------------------------
//! RushCharacterクラス
//--------------------------------------------------------------------
public class RushCharacter : EnemyCharacter
{
	//!< 定数定義
	private const int         MIN_CUBE_PUSH = 0;
	private const int         MAX_CUBE_PUSH = 22;

	//!< メンバ変数
	private float             m_fDeltaTime;

	private UtilSequence<ESTATE> m_eRushState = new UtilSequence<ESTATE>();

	public bool               m_bIsChainFlag;
	public bool               m_bIsLeadFlag;

	public EnemyManager.EEMENY_TYPE m_eLeadType = EnemyManager.EEMENY_TYPE.eNONE;

	/// <summary>
	/// 状態遷移
	/// </summary>
	public enum ESTATE
	{
		eNONE = -1,
		eDEFAULT,
		ePLAYERMOVE,
		eSTOP,
		eESCAPE,
	};

	/// <summary>
	/// キャラクターの生成を行う
	/// </summary>
	public override void OnCreateCharacter()
	{
		base.OnCreateCharacter();

		// ゴミ塊からスクラブを生成するカブの設定をしておく
		m_eCreateBlockID = Stage.ECUBE_ID.eID_CUBE_RUSH;
	}

	protected override void Update()
	{
		if (BattleManager.IsBattleFight())
		{
			switch (m_eRushState.GetSequence())
			{
			case ESTATE.eDEFAULT:
				{
					UpdateStartAI();
					break;
				}
			case ESTATE.ePLAYERMOVE:
				{
					break;
				}
			case ESTATE.eSTOP:
				{
					// Returning here skips base.Update for the whole stop.
					UpdateStop();
					//何もできない
					return;
				}	
			case ESTATE.eESCAPE:
				{
					UpdateStartAI();
					break;
				}
			}
		}

		base.Update();
	}

	private void UpdateStartAI()
	{
		// The sequence's init flag makes StartAI run on the first frame of the state only.
		if( m_eRushState.GetSequenceInit() == false )
		{
			m_cBT.StartAI();

			m_eRushState.SetSequenceInit(true);
			return;
		}
	}

	private void UpdateStop()
	{
		if( m_eRushState.GetSequenceInit() == false )
		{
			bool bIsPlayAnime = false;

			// The stop animation plays only for a living character that is not in a cube hit stop.
			if( m_bIsAliveFlag )
			{
				if( IsCubeHitStopPlaying() == false )
				{
					bIsPlayAnime = true;
				}
			}
			m_cBT.StopAI(bIsPlayAnime);

			m_eRushState.SetSequenceInit(true);
			return;
		}

		m_fDeltaTime += GlobalParam.s_DeltaTime;
		// m_fDeltaTime is cleared only here, when the five seconds are reached.
		if( m_fDeltaTime >= 5.0f )
		{
			//前の状態にする
			m_eRushState.ChangeSequence(ESTATE.eDEFAULT);
			m_fDeltaTime = 0.0f;
		}
	}

	public override void DeathFunc()
	{
		base.DeathFunc();

		m_cBT.OnStopPlayerMove_RushVer(this);

		AIManager.RemoveChainChara( m_eType );

		// Leads and unchained enemies have no lead type, so only they are removed from the lead
		// list.
		if( m_eLeadType == EnemyManager.EEMENY_TYPE.eNONE )
		{
			AIManager.RemoveLeadChara( m_eType );
		}

		m_eLeadType      = EnemyManager.EEMENY_TYPE.eNONE;

		m_bIsChainFlag   = false;
		m_bIsLeadFlag    = false;

		m_cAnimator.speed = AnimationManager.DEFAULT_ANIM_SPEED;
	}


	//----------------------------------------------------------------------
	//! キャラクターのパラメータを設定
	//!
	//! 
	//----------------------------------------------------------------------
	private void ApplyParam()
	{
		m_fMoveTime                           = m_cEnemyInfo.push_object_speed;

		m_fMaxAxis                            = m_cEnemyInfo.max_axis;

		// 各溜め段階の溜め時間.(秒).
		m_cChargeParam[0].m_fNextChargeTime = m_cEnemyInfo.charge_time[0];
		// Three charge stages are read, so the charge arrays on both sides need at least three
		// entries.
		m_cChargeParam[1].m_fNextChargeTime = m_cEnemyInfo.charge_time[1];
		m_cChargeParam[2].m_fNextChargeTime = m_cEnemyInfo.charge_time[2];
		
		// 各溜め段階の追加攻撃力.
		m_cChargeParam[0].m_nAddPushPower = m_cEnemyInfo.charge_attack[0];
		m_cChargeParam[1].m_nAddPushPower = m_cEnemyInfo.charge_attack[1];
		m_cChargeParam[2].m_nAddPushPower = m_cEnemyInfo.charge_attack[2];

		// レベルパラメータを設定する.
		m_cStatus.SetLevelParam( m_cEnemyInfo.max_attack_cube, m_cEnemyInfo.levelup_junk_count, m_cEnemyInfo.junk_reduction_rate );

		//ジャンク吸引エリアを設定
		m_cJunk_Around.radius = m_cEnemyInfo.junk_collection_radius;

		// デフォルトのジャンク吸引半径を抑えておく.
		m_fDefaultJunkAroundRadius = m_cEnemyInfo.junk_collection_radius;

		// 攻撃力の計算.
		CalcRate();

		for (int action = 0; action < m_cActions.Length; action++)
		{
			if (m_cActions[action] != null)
			{
				m_cActions[action].SetParam(this);
			}
		}

		for( int i = 0; i < m_cInputActions.Length; i++ )
		{
			if( m_cInputActions[i] != null )
			{
				m_cInputActions[i].SetParam(this);
			}
		}

		// レスキューボックスを設定する.
		if (m_eType != EnemyManager.EEMENY_TYPE.eNONE)
		{
			m_cResponseBoxController = EnemyManager.GetResponseBox( m_eType );
		}

		if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
		{
            if (m_ePlayerNo != ECHARACTER_NO.eNONE)
            {
             }
		}


        // オブジェクトの移動を行うクラスにパラメータを設定
        m_cObjectMoveAction.SetParam(this);

		// ランクごとのパラメータを設定
		int level = (int)(GetCurrentLevel());
		// The current level, cast to int, indexes m_aModelData, so that array needs an entry for
		// every level.
		m_aModelData[level].m_cARP.SetParam(this, m_fVel, m_fMaxAxis);
	}

	/// <summary>
	/// カブの押す量を計算
	/// </summary>
	protected override void CalcCubeAttack()
	{
		int MaxCubePush = MAX_CUBE_PUSH;

		// With MAX_CUBE_PUSH of 22 the ratio is 0.22, and the product is rounded up: attack_cube 2
		// gives ceil(0.44) = 1.
		float power_raito = ( MaxCubePush * 0.01f );
		float calc_engeki = Mathf.Ceil( m_cEnemyInfo.attack_cube * power_raito );

		m_cStatus.m_cCurrentLevelParam.m_nCubePushPower = (int)calc_engeki;
	}

	private void ApplyAIParam()
	{
		//白血球用のAIパラメータを設定
		m_cBT.SetRushModeParam();
	}

	// 生成した後のパラメータ足し込み
	public void PlusParam()
	{
		float scrapPushPower = ScrapRushManager.GetPushPower();

		//定数
		float BASE_POWER = 0.22f;

		// Push power is divided by the same 0.22 ratio and truncated, so a push power of 0.5 gives
		// attack_cube 2.
		float eneAtk = scrapPushPower / BASE_POWER;

		m_cEnemyInfo.attack_cube = (int)eneAtk;
		m_cEnemyInfo.move_speed = ScrapRushManager.GetMoveSpeed();
		// ApplyParam reads m_cEnemyInfo, so the two fields above must be written first.
		ApplyParam();

		ApplyAIParam();

		m_eCreateBlockID = ScrapRushManager.GetEnemyCreateBlock();

		// テール戦
		if( m_eCreateBlockID != Stage.ECUBE_ID.eID_CUBE_001 )
		{
			// Any block other than eID_CUBE_001 selects level 3 with the second model;
			// eID_CUBE_001 selects level 1 with the first. SetAnimator follows each model switch.
			m_cStatus.m_eCurrentLevel = Chara_Status.ELEVEL.eLEVEL_3;
			m_aModelData[0].m_cSelf.SetActive(false);
			m_aModelData[1].m_cSelf.SetActive(true);
			SetAnimator();
        }
        else
        {
			m_cStatus.m_eCurrentLevel = Chara_Status.ELEVEL.eLEVEL_1;
			m_aModelData[0].m_cSelf.SetActive(true);
			m_aModelData[1].m_cSelf.SetActive(false);
			SetAnimator();
		}
	}

	public void SetChainParam( ref RushCharacter cParent )
	{
		// The follower stores its parent's enemy type as its lead type.
		m_eLeadType    = cParent.m_eType;
		m_bIsChainFlag = true;
		m_bIsLeadFlag  = false;
	}

	public void SetLead()
	{
		m_bIsChainFlag = true;
		m_bIsLeadFlag  = true;
		m_eLeadType = EnemyManager.EEMENY_TYPE.eNONE;
	}


	//数珠つなぎパラメータリセット
	public void ResetChainParam()
	{
		m_bIsLeadFlag = false;
		m_bIsChainFlag = false;
		m_eLeadType = EnemyManager.EEMENY_TYPE.eNONE;


		//状態を初期化
		m_eRushState.ChangeSequence(ESTATE.eDEFAULT);
	}


	//強制移動ストップした
	public void OnStopState()
	{
		// A stop request is ignored while escaping.
		if( m_eRushState.GetSequence() != ESTATE.eESCAPE )
		{
		  m_eRushState.ChangeSequence( ESTATE.eSTOP );
		}
	}

	//強制移動ストップを解除
	public void OnStartState()
	{
		m_eRushState.ChangeSequence(ESTATE.eDEFAULT);
	}

	//プレイヤーが動いてカットインが終わってから動かす（呼ぶ位置注意）
	public void PlayerEscape(int nX, int nZ)
	{
		// The state changes to eESCAPE before OnPlayerEscape is called, and Update then starts the
		// AI once for that state.
		m_eRushState.ChangeSequence(ESTATE.eESCAPE);
		m_cBT.OnPlayerEscape( nX, nZ );
	}
}
