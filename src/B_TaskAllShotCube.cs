/*
 * Runs a cube-shot attack from every leg listed in the shared m_lstShotParam as a four-step
 * sequence. First the tile effects flash for one second, then the legs open, each leg fires once,
 * and finally the effects stop and the legs close. Each step handler does its setup while the
 * sequence's init flag is unset, then sets the flag and polls on later frames. Finish notifies the
 * parent composite, rewinds to eFLASH_TIME and empties the shared list, so the list must be
 * refilled before the next run.
 */
using UnityEngine;
using BossEnum;

/// <summary>
/// 全脚からのキューブ射出処理
/// </summary>
public class B_TaskAllShotCube : B_TaskBase
{
	/// <summary>
	/// シーケンス
	/// </summary>
	public enum ESTATE
	{
		eFLASH_TIME,
		eOPEN,
		eSHOT,
		eCLOSE,
	}

	/// <summary>
	/// デルタ時間
	/// </summary>
	private float m_fDeltaTime;

	/// <summary>
	/// ステートシーケンス
	/// </summary>
	private UtilSequence<ESTATE> m_eState = new UtilSequence<ESTATE>();

	/// <summary>
	/// コンストラクタ
	/// </summary>
	/// <param name="cBoss">本体</param>
	/// <param name="cParam">パラメータ</param>
	public B_TaskAllShotCube( ref BossCharacter cBoss, ref BossParam cParam, ref B_CompositeBase cParent ) :
		base( ref cBoss, ref cParam, ref cParent )
	{
	}

	/// <summary>
	/// 初期化
	/// </summary>
	public override void Initialize()
	{
		m_bInitFlag = true;
	}

	/// <summary>
	/// 更新
	/// </summary>
	public override void Update()
	{
		// Calls Initialize on the first frame after a reset. Initialize here only sets the flag,
		// so the state that Finish left behind decides where the next run starts.
		base.Update();

		// シーケンス毎の更新処理
		switch( m_eState.GetSequence() )
		{
		// タイル点滅時間
		case ESTATE.eFLASH_TIME:
			UpdateFlashTile();
			break;
		// 開く
		case ESTATE.eOPEN:
			UpdateOpen();
			break;
		// 射撃
		case ESTATE.eSHOT:
			UpdateShotCube();
			break;
		// 閉じる
		case ESTATE.eCLOSE:
			UpdateClose();
			break;
		}
	}

	/// <summary>
	/// タイル点滅時間
	/// </summary>
	private void UpdateFlashTile()
	{
		if( !m_eState.GetSequenceInit() )
		{
			for( int i = 0; i < m_cParam.m_lstShotParam.Count; i++ )
			{
				LegData cLegData = m_cBoss.GetLegData( m_cParam.m_lstShotParam[i] );
				cLegData.PlayTileEffect_ShotCube();
			}

			m_eState.SetSequenceInit( true );
		}
		else
		{
			// Accumulates frame time. At a steady 60 fps the 1.0-second threshold is crossed after
			// about 60 frames, and the timer is then zeroed for the next run.
			m_fDeltaTime += GlobalParam.s_DeltaTime;
			if( m_fDeltaTime >= 1.0f )
			{
				m_eState.ChangeSequence( ESTATE.eOPEN );
				m_fDeltaTime = 0.0f;
			}
		}
	}

	/// <summary>
	/// 開く
	/// </summary>
	private void UpdateOpen()
	{
		if( !m_eState.GetSequenceInit() )
		{
			for( int i = 0; i < m_cParam.m_lstShotParam.Count; i++ )
			{
				LegData cLegData = m_cBoss.GetLegData( m_cParam.m_lstShotParam[i] );
				cLegData.Open();
			}

			m_eState.SetSequenceInit( true );
		}
		else
		{
			// Only the first listed leg's opening progress is checked, so the list must hold at
			// least one entry here. A normalized time of -1 also counts as done.
			LegData cShotLegData = m_cBoss.GetLegData( m_cParam.m_lstShotParam[0] );
			float fTime = cShotLegData.GetNormalizeTime();

			if( fTime >= 1.0f ||
				fTime == -1.0f )
			{
				m_eState.ChangeSequence( ESTATE.eSHOT );
			}
		}
	}

	/// <summary>
	/// 撃つ
	/// </summary>
	private void UpdateShotCube()
	{
		if( !m_eState.GetSequenceInit() )
		{
			// キューブ射撃処理を指示する
			for( int i = 0; i < m_cParam.m_lstShotParam.Count; i++ )
			{
				LegData cLegData = m_cBoss.GetLegData( m_cParam.m_lstShotParam[i] );
				cLegData.ShotCube();
			}

			m_eState.SetSequenceInit( true );
		}
		// This runs on every call, so the shots and the switch to eCLOSE happen in the same frame.
		m_eState.ChangeSequence( ESTATE.eCLOSE );
	}

	/// <summary>
	/// 閉じる
	/// </summary>
	private void UpdateClose()
	{
		if( !m_eState.GetSequenceInit())
		{
			for( int i = 0; i < m_cParam.m_lstShotParam.Count; i++ )
			{
				LegData cLegData = m_cBoss.GetLegData( m_cParam.m_lstShotParam[i] );
				cLegData.StopTileEffect_ShotCube();
			}

			m_eState.SetSequenceInit( true );
		}
		else
		{
			for( int i = 0; i < m_cParam.m_lstShotParam.Count; i++ )
			{
				LegData cLegData = m_cBoss.GetLegData( m_cParam.m_lstShotParam[i] );
				cLegData.Close( false );
			}

			// Close is issued one frame after the tile effects stop, and Finish follows in that
			// same frame without waiting for the close to play out.
			Finish();
		}
	}

	/// <summary>
	/// 終了
	/// </summary>
	public override void Finish()
	{
		base.Finish();

		m_eState.ChangeSequence( ESTATE.eFLASH_TIME );
		m_fDeltaTime = 0.0f;

		m_cParam.m_lstShotParam.Clear();
	}
}
