/*
 * Drives the crowd around the battle field. It loads an AudienceInfo row for the current stage,
 * then each frame during a fight uses timers and point rankings to pick random audience members
 * who throw junk or bombs at positions, or who jump. Update first steps through ELOAD_STATE:
 * eINIT, then eUPDATE until the audience and stage databases are loaded. It runs battle logic only
 * once the state is eNONE. OnStartBattleNotify must run before any throw or jump, since those
 * index the audience array it builds. Static entry points reach the shared state through Instance,
 * and ResetParam sets the load state back to eINIT so the row is loaded again.
 */
using System.Collections.Generic;
using SelroZa;
using UnityEngine;

public class AudienceManager : ManagerBase <AudienceManager>
{
    /// <summary>
    /// スロー演技用のパラメータ格納データ
    /// </summary>
    [System.Serializable]
    public class Audience_Data
    {
        /// <summary>
        /// 観客オブジェクト
        /// </summary>
        public Audience m_cAudience;
    };

    /// <summary>
    /// Filled by OnStartBattleNotify and null before it; the throw and jump helpers draw indices
    /// into this array.
    /// </summary>
    private AudienceManager.Audience_Data[] m_aAudience;
    public enum ELOAD_STATE
    {
        eNONE = -1,
        eINIT,
        eUPDATE,
    };
    /// <summary>
    /// eNONE here means loading is finished; DoAwake and ResetParam set eINIT so Update reads
    /// m_cInfo again.
    /// </summary>
    ELOAD_STATE m_eLoadState = ELOAD_STATE.eNONE;
    /// <summary>
    /// Row read from the audience database; every count range, interval, rate and speed used below
    /// comes from it, so nothing may read it before Update has loaded it.
    /// </summary>
    AudienceInfo m_cInfo = null;
    public class ThrowObjectParam
    {
        public Audience.ETHROW_OBJECT m_eThrow_ObjectType = Audience.ETHROW_OBJECT.eNONE;
        public float m_fSpeed;

        public ThrowObjectParam(Audience.ETHROW_OBJECT eThrowObject, float fSpeed)
        {
            m_eThrow_ObjectType = eThrowObject;
            m_fSpeed = fSpeed;
        }
    }
    /// <summary>
    /// Slot 0 holds junk settings and slot 1 bomb settings; both start null and are filled in
    /// Update.
    /// </summary>
    ThrowObjectParam[] m_aThrowObjectParams = new ThrowObjectParam[2];
    /// <summary>
    /// Characters queued by AddCrusher; Add does not check for duplicates, so a character listed
    /// twice is targeted twice per volley.
    /// </summary>
    List<ECHARACTER_NO> m_listCrusher = new List<ECHARACTER_NO>();
    float m_fCheckTime = 0.0f;
    /// <summary>
    /// Time the current sole point leader has stayed on top since the last volley check or
    /// leadership change.
    /// </summary>
    float m_fTopPlayerTime = 0.0f;
    /// <summary>
    /// Last sole point leader; comparing against it tells a new leader from a continuing one.
    /// </summary>
    ECHARACTER_NO m_eMostPointCharaNo = ECHARACTER_NO.eNONE;
    /// <summary>
    /// Interval timer between shop-crusher volleys; m_fShopCrasherFinishTime measures the whole
    /// window while the crusher list is non-empty.
    /// </summary>
    float m_fShopCrasherStartTime = 0.0f;
    float m_fShopCrasherFinishTime = 0.0f;
    bool m_bUpdateFlag = true;
    List<int> m_lstAudienceIndex = new List<int>();
    /// <summary>
    /// Switches m_cInfo to the stage's fever_audience row; m_aThrowObjectParams is not rebuilt, so
    /// the throw speeds keep the values read from the normal row.
    /// </summary>
    public override void OnBattleFerverTimeNotify()
    {
        long acquisition = StageManager.GetCurrentStage().fever_audience;
        AudienceInfo info = DatabaseFile.GetDatabaseInfoForHash<AudienceInfo>(DatabaseManager.s_cAudience.data, acquisition);
        m_cInfo = info;
    }
    public override EMANAGER_TYPE ManagerType()
    {
        return EMANAGER_TYPE.eAUDIENCE;
    }
    protected override void DoAwake()
    {
        m_eLoadState = ELOAD_STATE.eINIT;
    }
    void Update()
    {
        switch(m_eLoadState)
        {
        // The first frame only advances to eUPDATE and returns, so loading is checked from the
        // next frame on.
        case ELOAD_STATE.eINIT:
            {
                m_eLoadState = ELOAD_STATE.eUPDATE;
            }
            return;
        case ELOAD_STATE.eUPDATE:
            {
                // Stays in eUPDATE, returning every frame, until both databases report loaded and
                // a current stage exists.
                if( DatabaseManager.IsLoaded( SelroZa.EDB_ID.eDB_AUDIENCE ) &&
                    DatabaseManager.IsLoaded( SelroZa.EDB_ID.eDB_STAGE ) )
                {
                    var cStageInfo = StageManager.GetCurrentStage();
                    if( cStageInfo != null )
                    {
                        long acquisition = cStageInfo.normal_audience;
                        AudienceInfo info = DatabaseFile.GetDatabaseInfoForHash<AudienceInfo>(DatabaseManager.s_cAudience.data, acquisition);
                        Instance.m_cInfo = info;
                        m_eLoadState = ELOAD_STATE.eNONE;
                        // 演出開始時にしか生成されないようにする
                        if( m_aThrowObjectParams[0] == null )
                        {
                            // The guard checks slot 0, so later loads after ResetParam keep the
                            // speeds from the first load.
                            m_aThrowObjectParams = new ThrowObjectParam[2];
                            m_aThrowObjectParams[0] = new ThrowObjectParam( Audience.ETHROW_OBJECT.eJUNK, info.junk_speed );
                            m_aThrowObjectParams[1] = new ThrowObjectParam( Audience.ETHROW_OBJECT.eBOMB, info.bomb_speed );
                        }
                    }
                }
            }
            return;
        }

        // Battle logic runs only while fighting; ranking-driven throws need point mode, while
        // shop-crusher volleys run in any mode.
        if( BattleManager.IsBattleFight() == true )
        {
            if( BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT )
            {
                if( m_bUpdateFlag == true )
                {
                    m_fCheckTime += GlobalParam.s_DeltaTime;
                    // The timer resets to zero instead of subtracting the interval, so overshoot
                    // is dropped: with an interval of 5 and frames of 0.4, Check_Time fires once
                    // 5.2 has accumulated.
                    if (m_fCheckTime > m_cInfo.chack_time_interval)
                    {
                        m_fCheckTime = 0.0f;
                        Check_Time();
                    }

                    // A tie for first or an empty list leaves both the timer and the tracked
                    // leader untouched until a single leader appears.
                    var listMostPointChara = BattleManager.GetMostPointCharacter();
                    //ポイントトップが一人
                    if( listMostPointChara.Count == 1 )
                    {
                        var trsMostPointChara = listMostPointChara[0];
                        //同じポイントを動くキャラクターの場合
                        if( trsMostPointChara.m_ePlayerNo == m_eMostPointCharaNo )
                        {
                            m_fTopPlayerTime += GlobalParam.s_DeltaTime;
                            // At each interval a continuing leader gets a bomb volley only if
                            // IsAudienceThrow returns true, but the timer restarts either way.
                            if (m_fTopPlayerTime >= m_cInfo.top_chara_interval)
                            {
                                if( trsMostPointChara.IsAudienceThrow() == true )
                                {
                                    TopCharacterThrow(ref trsMostPointChara);
                                }
                                m_fTopPlayerTime = 0.0f;
                            }
                        }
                        //初回か前回と動いたキャラクターが違う場合
                        else
                        {
                            // A new sole leader restarts the timer and triggers a crowd jump
                            // through ChangeToFirst_Rank, not a throw.
                            m_fTopPlayerTime = 0.0f;
                            m_eMostPointCharaNo = listMostPointChara[0].m_ePlayerNo;
                            ChangeToFirst_Rank( ref trsMostPointChara );
                        }
                    }
                }
            }
            CheckShopCrusher();
        }
    }

    /// <summary>
    /// Runs a timed window of bomb volleys at every queued crusher. Both timers advance only while
    /// the list is non-empty. Once the finish timer passes shop_crusher_throw__finish_time, the
    /// list and both timers are cleared. Otherwise a volley fires at each queued character every
    /// shop_crusher_interval. With an interval of 1 and a finish time of 5, volleys come about once
    /// per unit for about five units. A crusher added mid-window joins the running window rather
    /// than restarting it.
    /// </summary>
    void CheckShopCrusher()
    {
        bool bFlag = false;

        if (m_listCrusher.Count != 0)
        {
            bFlag = true;
        }

        //クラッシャーチェック
        if(bFlag == true)
        {
            m_fShopCrasherStartTime += GlobalParam.s_DeltaTime;
            m_fShopCrasherFinishTime += GlobalParam.s_DeltaTime;

            if (m_fShopCrasherFinishTime > m_cInfo.shop_crusher_throw__finish_time)
            {
                m_listCrusher.Clear();
                m_fShopCrasherFinishTime = 0.0f;
                m_fShopCrasherStartTime = 0.0f;
                return;
            }

            if(m_fShopCrasherStartTime >= m_cInfo.shop_crusher_interval)
            {
                Character pChara = null;

                for (int i = 0; i < m_listCrusher.Count; i++)
                {
                    pChara = PlayerManager.GetCharacter(m_listCrusher[i]);
                    DestroyShop(ref pChara);
                }

                m_fShopCrasherStartTime = 0.0f;
            }
        }
    }

    //レベル3
    public static void Character_Level_3(ref Character cChara)
    {
        // チュートリアル中はcUPDATE_BATTLE時のみ処理を行う
        if (TutorialManager.IsPlaying() == true &&
            TutorialManager.GetCurrentSequence() != TutorialManager.ESEQ_STATE.eUPDATE_BATTLE)
        {
            return;
        }

        var cPos = cChara.GetSelfTrans().position;
        // Random.Range with int arguments excludes the maximum, so min_lv3 3 and max_lv3 6 make 3
        // to 5 members jump, each looping level3_loop_count times; rush mode is checked inside
        // StartJump.
        var nCount = Random.Range(Instance.m_cInfo.min_lv3, Instance.m_cInfo.max_lv3);
        ThrowObjectParam cParam = Instance.m_aThrowObjectParams[0];
        Instance.StartJump(nCount,Instance.m_cInfo.level3_loop_count);
    }

    //キャラクター破壊
    public static void Character_Destroy(ref Character cChara)
    {
        // チュートリアル中はcUPDATE_BATTLE時のみ処理を行う
        if (TutorialManager.IsPlaying() == true &&
            TutorialManager.GetCurrentSequence() != TutorialManager.ESEQ_STATE.eUPDATE_BATTLE)
        {
            return;
        }

        // 特殊ステージ中は何もしない
        if ( ScrapRushManager.IsRushMode() == true )
        {
            return;
        }

        // Same crowd jump as level 3 but with its own count range and the voice flag set, so the
        // first two chosen members pass true.
        var nCount = Random.Range(Instance.m_cInfo.min_character_destroy, Instance.m_cInfo.max_character_destroy);
        Instance.StartJump(nCount,Instance.m_cInfo.level3_loop_count, true );
    }

    //定期チェック
    public static void Check_Time()
    {
        // 定期チェックはチュートリアル中cUPDATE_BATTLE時のみ処理を行う
        if( TutorialManager.IsPlaying() == true &&
            TutorialManager.GetCurrentSequence() != TutorialManager.ESEQ_STATE.eUPDATE_BATTLE )
        {
            return;
        }
    
        // 特殊ステージ中は何もしない
        if ( ScrapRushManager.IsRushMode() == true )
        {
            return;
        }

        var nCount = Random.Range(Instance.m_cInfo.min_check_time, Instance.m_cInfo.max_check_time);
        ThrowObjectParam cParam = Instance.m_aThrowObjectParams[0];

        // Junk throws aim at the rare junk fall addresses when any exist; otherwise
        // StartThrow_Random picks the positions.
        List<FieldAddress> listRare = TileManager.GetRareJunkFallList();
        if (listRare.Count == 0)
        {
            Instance.StartThrow_Random(nCount, ref cParam);
        }
        else
        {
            Instance.StartThrow(nCount, listRare, ref cParam);
        }
    }

    //首位交代
    public void ChangeToFirst_Rank(ref Character cChara)
    {
        // 特殊ステージ中は何もしない
        if ( ScrapRushManager.IsRushMode() == true )
        {
            return;
        }

        Vector3 vPos = cChara.transform.position;
        int nCount = Random.Range(m_cInfo.min_change_rank, m_cInfo.max_change_rank);
        ThrowObjectParam cParam = m_aThrowObjectParams[0];
        // A single jump loop with the voice flag left false.
        StartJump(nCount,1);
    }

    /// <summary>
    /// Queues a character for the volleys run by CheckShopCrusher; during a tutorial, nothing is
    /// queued outside the eUPDATE_BATTLE step.
    /// </summary>
    public static void AddCrusher(ECHARACTER_NO ePlayerNo)
    {
        // チュートリアル中はcUPDATE_BATTLE時以外クラッシャー設定は行わない
        if( TutorialManager.IsPlaying() == true &&
            TutorialManager.GetCurrentSequence() != TutorialManager.ESEQ_STATE.eUPDATE_BATTLE )
        {
            return;
        }

        Instance.m_listCrusher.Add(ePlayerNo);
    }

    //ショップ破壊
    public static void DestroyShop(ref Character cChara)
    {
        // 特殊ステージ中は何もしない
        if ( ScrapRushManager.IsRushMode() == true )
        {
            return;
        }
        Vector3 vPos = cChara.transform.position;
        // Flattening y to 0 aims the bombs at the ground under the character; the player number is
        // passed through to each throw.
        vPos.y = 0.0f;
        int nCount = Random.Range(Instance.m_cInfo.min_destroy, Instance.m_cInfo.max_destroy);
		ThrowObjectParam cParam = Instance.m_aThrowObjectParams[1];
        Instance.StartThrow(nCount, ref vPos, ref cParam, cChara.m_ePlayerNo );
    }

    //トップキャラクター
    public void TopCharacterThrow(ref Character cChara)
    {
        // 特殊ステージ中は何もしない
        if ( ScrapRushManager.IsRushMode() == true )
        {
            return;
        }

        var vPos = cChara.transform.position;
        vPos.y = 0.0f;
        int nCount = Random.Range(m_cInfo.min_top_character, m_cInfo.max_top_character);
        ThrowObjectParam cParam = m_aThrowObjectParams[1];
        // Same bomb volley as DestroyShop, with the count drawn from the top-character range.
        Instance.StartThrow(nCount, ref vPos, ref cParam, cChara.m_ePlayerNo );
    }

    //決まった場所から投げる
    void StartThrow(int nCount, ref Vector3 vPos, ref ThrowObjectParam cParam, ECHARACTER_NO eNo )
    {
        // 特殊ステージ中は何もしない
        if ( ScrapRushManager.IsRushMode() == true )
        {
            return;
        }

        int nMax = m_aAudience.Length;
        int nLottery = 0;
        List<int> listAudience = new List<int>();

        for (int i = 0; i< nMax; i++)
        {
            listAudience.Add(i);
        }

        // Each draw removes the drawn value from the candidate list before the next draw; every
        // chosen member throws at the same point with the boolean argument false.
        for (int i = 0; i < nCount; i++)
        {
            nLottery = GameParamUtil.Lottery_Dec(ref listAudience);
            m_aAudience[nLottery].m_cAudience.StartThrow(ref vPos, cParam.m_eThrow_ObjectType, cParam.m_fSpeed, false, eNo );
            listAudience.Remove(nLottery);
        }
    }

    void StartThrow(int nCount, List<FieldAddress> lstAddress, ref ThrowObjectParam cParam)
    {
        // 特殊ステージ中は何もしない
        if ( ScrapRushManager.IsRushMode() == true )
        {
            return;
        }

        int nMax = m_aAudience.Length;
        int nLotteryAudience = 0;
        int nLotteryAddress = 0;
        List<int> listAudience = new List<int>();
        List<int> listAddress = new List<int>();
        Vector3 vPos = GlobalParam.vZero;

        for (int i = 0; i < nMax; i++)
        {
            listAudience.Add(i);
        }
        for (int i = 0; i < lstAddress.Count; i++)
        {
            listAddress.Add(i);
        }

        // Both an audience index and an address index are drawn per throw and removed from their
        // candidate lists; FieldAddress x maps to world x and its y to world z, while the height
        // stays at vPos's initial y.
        for (int i = 0; i < nCount; i++)
        {
            nLotteryAudience = GameParamUtil.Lottery_Dec(ref listAudience);
            nLotteryAddress = GameParamUtil.Lottery_Dec(ref listAddress);
            vPos.x = lstAddress[nLotteryAddress].x;
            vPos.z = lstAddress[nLotteryAddress].y;

            m_aAudience[nLotteryAudience].m_cAudience.StartThrow(ref vPos, cParam.m_eThrow_ObjectType, cParam.m_fSpeed, true, ECHARACTER_NO.eNONE);

            listAudience.Remove(nLotteryAudience);
            listAddress.Remove(nLotteryAddress);
        }
    }

    /// <summary>
    /// Makes nCount randomly drawn members jump nLoopCount times, removing each drawn index from
    /// the candidates. With vVoiceFlag set, nVoiceCount lets the first two draws pass true and
    /// later draws false; without it, every draw passes false.
    /// </summary>
    void StartJump(int nCount,int nLoopCount,bool vVoiceFlag = false)
    {
        // 特殊ステージ中は何もしない
        if ( ScrapRushManager.IsRushMode() == true )
        {
            return;
        }

        int nMax = m_aAudience.Length;
        int nLottery = 0;
        int nVoiceCount = 2;
        List<int> listAudience = new List<int>();

        for( int i = 0; i < nMax; i++ )
        {
            listAudience.Add( i );
        }

        for( int i = 0; i < nCount; i++ )
        {
            nLottery = GameParamUtil.Lottery_Dec( ref listAudience );
            if( vVoiceFlag == true )
            {
                if( nVoiceCount > 0 )
                {
                    m_aAudience[nLottery].m_cAudience.StartJump( true, nLoopCount );
                }
                else
                {
                    m_aAudience[nLottery].m_cAudience.StartJump( false, nLoopCount );
                }
            }
            else
            {
                m_aAudience[nLottery].m_cAudience.StartJump( false, nLoopCount );
            }

            listAudience.Remove( nLottery );
            nVoiceCount--;
        }
    }

    /// <summary>
    /// Bombs registered with the manager so ResetParam can reset them; entries are matched by
    /// m_nUuID.
    /// </summary>
    List<BombObject> m_lstBomList = new List<BombObject>();
    /// <summary>
    /// Returns without adding when a bomb with the same m_nUuID is already listed, so repeated
    /// calls register a bomb only once.
    /// </summary>
    public static void AddBombObject(ref BombObject cBomb )
    {
        var cMan = ManagerBase<AudienceManager>.Instance;

        int nID = cBomb.m_nUuID;
        for( int i = 0; i < cMan.m_lstBomList.Count; i++ )
        {
            if( cMan.m_lstBomList[i].m_nUuID == nID )
            {
                return;
            }
        }

        cMan.m_lstBomList.Add( cBomb );
    }

    public static void ClearBomb(BombObject cBomb)
    {
        var cMan = ManagerBase<AudienceManager>.Instance;

        int nID = cBomb.m_nUuID;
        int nIndex = -1;
        // The scan keeps the last match, which is the only one given AddBombObject's duplicate
        // check; an unlisted bomb leaves the list unchanged.
        for (int i = 0; i < cMan.m_lstBomList.Count; i++)
        {
            if (cMan.m_lstBomList[i].m_nUuID == nID)
            {
                nIndex = i;
            }
        }

        if(nIndex != -1)
        {
            cMan.m_lstBomList.RemoveAt(nIndex);
        }
    }

    /// <summary>
    /// 初期化
    /// </summary>
    public static void ResetParam()
    {
        var cMan = Instance;

        // With eINIT set, Update reads m_cInfo for the current stage again before battle logic
        // resumes.
        cMan.m_eLoadState = ELOAD_STATE.eINIT;
        cMan.m_listCrusher.Clear();
        cMan.m_fCheckTime = 0.0f;

        // Each bomb is reset before the list is emptied.
        for( int i = 0; i < cMan.m_lstBomList.Count; i++ )
        {
            cMan.m_lstBomList[i].Reset();
        }
        cMan.m_lstBomList.Clear();

        // The audience array exists only after OnStartBattleNotify, hence the null check.
        if( cMan.m_aAudience != null )
        {
            for(int i = 0; i < cMan.m_aAudience.Length; i++)
            {
                cMan.m_aAudience[i].m_cAudience.Reset();
            }
        }
    }

    //ランダムな場所に投げる
    void StartThrow_Random(int nCount, ref ThrowObjectParam cParam)
    {
        // 特殊ステージ中は何もしない
        if ( ScrapRushManager.IsRushMode() == true )
        {
            return;
        }

        int nMax = m_aAudience.Length;
        int nLottery = 0;
        int nVoiceCount = 2;
        Vector3 vPos = GlobalParam.vZero;
        List<int> listAudience = new List<int>();

        for (int i = 0; i < nMax; i++)
        {
            listAudience.Add(i);
        }

        int nBottomRank = 0;
        // Bottom-ranked characters are taken in turn: nBottomRank advances after each aimed throw
        // and wraps to 0 past the end.
        var listBottom = BattleUtility.GetBottomJunkPointCharacters();

        for (int i = 0; i < nCount; i++)
        {
            //座標を算出
            var nLottRandom = Random.Range(1, 100);
            // Random.Range(1, 100) yields 1 to 99, so a rate of 30 aims at a bottom character on
            // 30 of the 99 possible rolls; other rolls pick a random tile.
            if (nLottRandom <= m_cInfo.bottom_rank_junk_throw_rate)
            {
                if(listBottom.Count == 0)
                {
                    TileManager.SetRandomPos(ref vPos);
                }
                //ゲーム終了
                else if(listBottom[nBottomRank].m_bIsAliveFlag == false)
                {
                    // A dead current target falls back to a random tile without advancing
                    // nBottomRank, so the next aimed throw checks the same character again.
                    TileManager.SetRandomPos(ref vPos);
                }
                else
                {
                    //ポイント最下位に投げる
                    vPos = listBottom[nBottomRank].GetSelfTrans().localPosition;
                    nBottomRank++;
                    //ポイント最下位がいない場合はリセットする
                    if(listBottom.Count <= nBottomRank)
                    {
                        nBottomRank = 0;
                    }
                }
            }
            else
            {
                TileManager.SetRandomPos(ref vPos);
            }
            // Height is forced to 0 for both random and character positions.
            vPos.y = 0.0f;

            nLottery = GameParamUtil.Lottery_Dec(ref listAudience);
            // The first two throws pass true as the boolean argument and the rest pass false.
            if (nVoiceCount > 0)
            {
                m_aAudience[nLottery].m_cAudience.StartThrow(ref vPos, cParam.m_eThrow_ObjectType, cParam.m_fSpeed, true, ECHARACTER_NO.eNONE);
            }
            else
            {
                m_aAudience[nLottery].m_cAudience.StartThrow(ref vPos, cParam.m_eThrow_ObjectType, cParam.m_fSpeed, false, ECHARACTER_NO.eNONE);
            }
            listAudience.Remove(nLottery);
            nVoiceCount--;
        }
    }

    //ジャンク賞～３賞の抽選
    public static int GetJunkRunk()
    {
        var fRate = Instance.m_cInfo.junk_rate;
        // junk_rate goes to GameParamUtil.Lottery; results 0 to 5 map to 3, 4, 5, 16, 17 and 18,
        // and any other result returns 3.
        var nRank = GameParamUtil.Lottery(ref fRate);
        switch (nRank)
        {
            case 0:
                return 3;
            case 1:
                return 4;
            case 2:
                return 5;
            case 3:
                return 16;
            case 4:
                return 17;
            case 5:
                return 18;
        }

        return 3;
    }

    public static void PlayRareVoice()
    {
        // Random.Range(0, 5) yields 0 to 4, one value per case, so each of the five clips is
        // equally likely.
        int nLottRand = Random.Range(0, 5);
        switch (nLottRand)
        {
            case 0:
                SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_VOICE_DEATH_AUDIENCE_00, 0.0f);
                break;
            case 1:
                SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_VOICE_DEATH_AUDIENCE_01, 0.0f);
                break;
            case 2:
                SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_VOICE_DEATH_AUDIENCE_02, 0.0f);
                break;
            case 3:
                SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_VOICE_DEATH_AUDIENCE_03, 0.0f);
                break;
            case 4:
                SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_VOICE_DEATH_AUDIENCE_04, 0.0f);
                break;
        }
    }

    public override void OnStartBattleNotify()
    {
        // Rebuilt at each battle start from every Audience object FindObjectsOfType returns, so
        // the array follows the crowd present in the scene.
        var vAudience = GameObject.FindObjectsOfType<Audience>();
        int nCnt = vAudience.Length;
        m_aAudience = new Audience_Data[nCnt];
        for (int i = 0; i < nCnt; i++)
        {
            m_aAudience[i] = new Audience_Data();
            m_aAudience[i].m_cAudience = vAudience[i];
        }
    }
}
