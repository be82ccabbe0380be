/*
 * Runs two kinds of hit stop from shared static state. One is a global pause that sets
 * Time.timeScale for a set time. The other slows a crushing cube and the characters it catches
 * while crush effects play. StartHitStop(cube) registers an entry, and Update ages each entry.
 * When an entry reaches the configured time, Update hands out destroy credit, UI and vibration,
 * releases the cube and characters, runs callbacks and removes the entry.
 */
using System.Collections.Generic;
using UnityEngine;

public class HitStopController : UnityEngine.MonoBehaviour
{
	/// <summary>
	/// Holds one active cube slowdown: the cube, the time elapsed, the characters caught, the
	/// effect handles to stop, and the actions to run when it ends.
	/// </summary>
	private class CharaAndCubeHitStopData
	{
		public NormalCube					m_cCube;
		public float						m_fTime;
		public List< Character >			m_lstCharas		= new List<Character>();
		public List< int >					m_lstEffectHandle = new List<int>();
        public List<System.Action>	        m_lstOnComplete = new List<System.Action>();
	}

	private static bool m_bHitStop = false;
	private static float s_fStopTime = 0;
	/// <summary>
	/// Because this list is static, every instance shares it and it outlives scene changes. Start
	/// clears it.
	/// </summary>
	private static List< CharaAndCubeHitStopData >	m_lstCharaAndCubeHitStopPlayList = new List<CharaAndCubeHitStopData>();

	void Start()
	{
		m_lstCharaAndCubeHitStopPlayList.Clear();
	}

	void Update()
	{
        if (BattleManager.IsPause())
        {
            return;
        }

		float					fHitStopTime = ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.CHARA_HITSTOP_PLAY_TIME );
		// Every entry ages each frame, but the break below finishes only the first expired entry
		// per frame. The break also keeps RemoveAt from shifting an index that has not been
		// visited yet. Any other expired entries finish on later frames.
		for( int i = 0; i < m_lstCharaAndCubeHitStopPlayList.Count; ++ i )
		{
			m_lstCharaAndCubeHitStopPlayList[i].m_fTime += GlobalParam.s_DeltaTime;
			if( m_lstCharaAndCubeHitStopPlayList[i].m_fTime >= fHitStopTime )
			{
				for( int j = 0; j < m_lstCharaAndCubeHitStopPlayList[i].m_lstEffectHandle.Count; ++ j )
				{
					int nHandle = m_lstCharaAndCubeHitStopPlayList[i].m_lstEffectHandle[j];
					EffectManager.StopEffect(ref nHandle);
				}

				Character cPushCharacter	= m_lstCharaAndCubeHitStopPlayList[i].m_cCube.GetPushCharacter();
				ECHARACTER_NO ePushPlayerNo	= ECHARACTER_NO.eNONE;
				if( cPushCharacter != null )
				{
					ePushPlayerNo = cPushCharacter.m_ePlayerNo;
					bool bMyCharaDestroy = false;

					Character cChara = null;
					// If exactly one character was caught and it is the pusher, no credit, UI or
					// combo is given. With two or more caught, the rewards are always given.
					if( m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas.Count == 1 )
					{
						cChara			= m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas[0];
						bMyCharaDestroy	= (ePushPlayerNo == cChara.m_ePlayerNo);
					}

					if( !bMyCharaDestroy )
					{
						// Only a human pusher gets vibration and destroy-count credit. The
						// fantastic UI below opens for CPUs as well.
						if( !PlayerManager.IsCpuMode( cPushCharacter.m_ePlayerNo ) )
						{
							VibrationManager.EasyPlayVibration( InputVib.EVIBRATION_ID.eID_DOLL_DESTROY_PUSH_CHARA, cPushCharacter.m_eGamePadIndex );
							GameParamUtil.AddCharacterDestroyCount( cPushCharacter, ref m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas );
						}

						UIUtility.OpenFantastic( cPushCharacter, ref m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas );

						if( !ScrapRushManager.IsRushMode() )
						{
							UIUtility.OpenKillCutIn( cPushCharacter, ref m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas );
						}
						else
						{
							// In rush mode a combo replaces the kill cut-in. It counts only the
							// caught characters flagged as enemies and uses the first caught
							// character's position, so three caught with two enemies passes 2.
							int nCharaCount			= m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas.Count;
							if( nCharaCount > 0 )
							{
								int nEnemyCount = 0;
								for( int j = 0; j < nCharaCount; ++ j )
								{
									if( m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas[j].GetIsEnemy() )
									{
										++nEnemyCount;
									}
								}

								Vector3			vPos = m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas[0].GetSelfTrans().localPosition;
								EMOVE_DIRECTION eMoveDir	= m_lstCharaAndCubeHitStopPlayList[i].m_cCube.GetMoveDir();
								cPushCharacter.OnEnemyDestroyCombo( nEnemyCount, ref vPos, eMoveDir );
							}
						}
					}
				}


				for( int j = 0; j < m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas.Count; ++ j )
				{
					m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas[j].StopCubeHitStop( ePushPlayerNo, m_lstCharaAndCubeHitStopPlayList[i].m_cCube, true );

					// Adds a per-victim tally to the pusher, indexed by the victim's player
					// number. Enemies and eNONE are skipped, and the tally runs even when the
					// pusher crushed itself.
					if( cPushCharacter != null
					&&  m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas[j].m_ePlayerNo != ECHARACTER_NO.eNONE
					&& !m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas[j].GetIsEnemy() )
					{
						int nDestroyCharaNo = (int)m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas[j].m_ePlayerNo;
						cPushCharacter.m_cResultParam.m_aPlayerDestroyCountList[nDestroyCharaNo] += 1;
					}
				}

				m_lstCharaAndCubeHitStopPlayList[i].m_cCube.StopCubeHitStop();

                // The callbacks run after the cube and characters are released, so they see the
                // state after the stop.
                for( int j = 0; j < m_lstCharaAndCubeHitStopPlayList[i].m_lstOnComplete.Count; ++ j )
                {
                    m_lstCharaAndCubeHitStopPlayList[i].m_lstOnComplete[j]();
                }

				m_lstCharaAndCubeHitStopPlayList.RemoveAt( i );
				break;
			}
		}

		if( !m_bHitStop )
		{
			return;
		}

		// The global stop counts down with s_RealDeltaTime, not the delta used for entries. When
		// it expires the scale is set to 1.0, not to an earlier value, so StartHitStop(0.1f)
		// freezes time and then restores full speed.
		s_fStopTime -= GlobalParam.s_RealDeltaTime;
		if( s_fStopTime <= 0.0f )
		{
			Time.timeScale	= 1.0f;
			m_bHitStop		= false;
		}
	}

	/// <summary>
	/// ヒットストップ開始
	/// </summary>
	/// <param name="fStopTime">止める時間</param>
	/// <param name="fStopScale">止める割合　デフォルトは止める0で、1.0なら止まらない</param>
	public static void StartHitStop( float fStopTime = 0.1f, float fStopScale = 0.0f )// デフォルトで一時停止かけます。
	{
		// A later call overwrites both the time and the scale instead of extending them.
		Time.timeScale	= fStopScale;
		s_fStopTime		= fStopTime;
		m_bHitStop		= true;
	}

	public static void StartHitStop( NormalCube cNormalCube)
	{
        bool bAlreadyPlaying = false;
        // A cube already in the list, matched by m_nUuID, is ignored so that its effects and
        // characters are not registered twice.
        for( int i = 0; i < m_lstCharaAndCubeHitStopPlayList.Count; ++ i )
        {
            if( m_lstCharaAndCubeHitStopPlayList[i].m_cCube.m_nUuID == cNormalCube.m_nUuID )
            {
                bAlreadyPlaying = true;
                break;
            }
        }

        if( bAlreadyPlaying )
        {
            return;
        }

		float	fSlowSpeed	= ValueDefineManager.GetParamValue_Float( ValueDefine.EVALUE_DEFINE_ID.CHARA_HITSTOP_SLOW_SPEED );
		cNormalCube.PlayCubeHitStop( fSlowSpeed );

        FieldAddress    cCubeAddress;
		cCubeAddress = new FieldAddress();
		cNormalCube.GetFieldAddress( ref cCubeAddress );

		CharaAndCubeHitStopData cCharaAndCubeHitStopData = new CharaAndCubeHitStopData();
		cCharaAndCubeHitStopData.m_cCube	= cNormalCube;
		cCharaAndCubeHitStopData.m_fTime	= 0.0f;
		List< Character >	lstCharacter				= cNormalCube.GetInvolvedCharacters();
		for( int i = 0; i < lstCharacter.Count; ++ i )
		{
			lstCharacter[i].PlayCubeHitStop( fSlowSpeed, cNormalCube, cCubeAddress );
			lstCharacter[i].ClampFieldOutPosition();

			// Each crush effect is offset from the character by GlobalParam.vUp. Its handle is
			// kept so that Update can stop the effect.
			Vector3		vPos	= lstCharacter[i].GetSelfTrans().localPosition + GlobalParam.vUp;
			int			nHandle	= EffectManager.PlayEffect( Effect.EEFFECTID.eID_DOLL_CRUSH, ref vPos );
			cCharaAndCubeHitStopData.m_lstEffectHandle.Add( nHandle );
			cCharaAndCubeHitStopData.m_lstCharas.Add( lstCharacter[i] );
		}


		if( BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL
		||  BattleManager.GetBattleMode() == EBATTLE_MODE.eBOSS )
		{
            // Survival and boss modes check whether this crush ends the match, but only while no
            // last hit stop has started yet.
            if( !BattleManager.IsSurvivalLastHitStop() )
            {
    			if( BattleManager.CheckSurvivalLastHitStop( ref lstCharacter ) )
    			{
    				Character cPushChara = cNormalCube.GetPushCharacter();
    				// Without a pusher, the first caught character is used. With a pusher, a last
    				// hit stop starts for every caught character other than the pusher.
    				if( cPushChara == null )
    				{
    					BattleManager.StartSurvivalLastHitStop( lstCharacter[0], null );
    				}
    				else
    				{
    					for( int i = 0; i < lstCharacter.Count; ++ i )
    					{
    						if( lstCharacter[i].m_ePlayerNo != cPushChara.m_ePlayerNo )
    						{
    							BattleManager.StartSurvivalLastHitStop( lstCharacter[i], cPushChara );
    						}
    					}
    				}
    			}
                else
                {
                    bool bCpuRepopCharaAlive = true;
                    if( BattleUtility.IsAllCpu()
                    ||  BattleUtility.IsTeamBattle() )
                    {
                        bCpuRepopCharaAlive = false;
                        // 手動リポップ対象のみ計算が必要な対戦相手が存在した場合
                    }

                    if( bCpuRepopCharaAlive )
                    {
                        // RedoHpStock and UndoHpStock bracket the alive count, so the count is
                        // taken in that temporary state. All-CPU and team battles skip this part.
                        for( int i = 0; i < lstCharacter.Count; ++ i )
                        {
                            lstCharacter[i].RedoHpStock();
                        }

                        // リポップ待機のCPU……に最後のドールを破壊されたとき、プレイヤーがその場のCPUに勝利することがないようチェック。
                        if( BattleUtility.GetSurvivalPlayerAliveCount() == 0 )
                        {
                            for( int i = 0; i < lstCharacter.Count; ++ i )
                            {
                                if( lstCharacter[i].IsPlayer() )
                                {
                                    BattleManager.StartSurvivalLastHitStop( lstCharacter[i], null );
                                    break;
                                }
                            }
                        }

                        for( int i = 0; i < lstCharacter.Count; ++ i )
                        {
                            lstCharacter[i].UndoHpStock();
                        }
                    }
                }
            }
		}

		m_lstCharaAndCubeHitStopPlayList.Add( cCharaAndCubeHitStopData );
	}

	public static bool IsHitStopPlaying()
	{
		return m_bHitStop || m_lstCharaAndCubeHitStopPlayList.Count > 0;
	}

	public static void StopAllHitStop()
	{
		// Entries are released with false and without credit. Their effects are not stopped, and
		// their callbacks are dropped when the list is cleared.
		for( int i = 0; i < m_lstCharaAndCubeHitStopPlayList.Count; ++ i )
		{
			if( m_lstCharaAndCubeHitStopPlayList[i].m_cCube != null )
			{
				Character cPushCharacter	= m_lstCharaAndCubeHitStopPlayList[i].m_cCube.GetPushCharacter();
				ECHARACTER_NO ePushPlayerNo	= ECHARACTER_NO.eNONE;
				if( cPushCharacter != null )
				{
					ePushPlayerNo = cPushCharacter.m_ePlayerNo;
				}

				for( int j = 0; j < m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas.Count; ++ j )
				{
					if( m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas[j] != null )
					{
						m_lstCharaAndCubeHitStopPlayList[i].m_lstCharas[j].StopCubeHitStop( ePushPlayerNo, m_lstCharaAndCubeHitStopPlayList[i].m_cCube, false );
					}
				}

				m_lstCharaAndCubeHitStopPlayList[i].m_cCube.StopCubeHitStop();
			}
		}
		m_lstCharaAndCubeHitStopPlayList.Clear();
	}

    /// <summary>
    /// The action attaches only to an entry already registered for the same m_nUuID, so this call
    /// must follow StartHitStop(cube). If no entry matches, the action is dropped.
    /// </summary>
    public static void	RegiaterHitStopCallback_Complete( NormalCube cNormalCube, System.Action onAction )
    {
        for( int i = 0; i < m_lstCharaAndCubeHitStopPlayList.Count; ++ i )
        {
            if( m_lstCharaAndCubeHitStopPlayList[i].m_cCube.m_nUuID == cNormalCube.m_nUuID )
            {
                m_lstCharaAndCubeHitStopPlayList[i].m_lstOnComplete.Add( onAction );
                break;
            }
        }
    }
}
