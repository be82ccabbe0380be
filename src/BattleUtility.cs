/*
 * Static battle helpers read the shared character arrays from PlayerManager and EnemyManager, the
 * mode settings in GameParam and the field size in TileManager, and keep no state of their own, so
 * every answer reflects the moment of the call. One group answers match questions: how many
 * players share a team, which team or character leads in junk or territory points, and which teams
 * still stand in the current frame. GetAliveTeamIDs does the survival test, and GetAliveTeamID
 * turns its list into a single winner or eMAX. The other group works on the tile grid: stepping,
 * picking directions, rotations, bounds tests and clamping. Throughout, eMIN means +x and pairs
 * with eLEFT, eTOP is +z and eBOTTOM is -z, and a FieldAddress's y holds the grid's z coordinate.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using static GameDefine;
using ValueDefine;

/// <summary>
/// バトル系の共通処理用のロジックまとめ
/// </summary>
public class BattleUtility
{
	/// <summary>
	/// バトル種別が対戦かどうか
	/// </summary>
	/// <returns>タグバトルならtrue</returns>
	static public bool IsTeamBattle()
	{
		// Mission mode counts as a team battle before any team sizes are checked.
		if( GameParam.GetGameMode() == EGAME_MODE.eMISSION ){
			return true;
		}
		
		// Otherwise any team holding two or more of the counted character slots makes this a team
		// battle; a 2vs2 yields 2 here.
		if( 2 <= BattleUtility.GetTeamMaxPlayerCount() ){
			return true;
		}
		
		return false;
	}

	/// <summary>
	/// チーム制バトルのチームのプレイヤー数
	/// 4人参加で2vs2の場合は2が返される
	/// </summary>
	/// <returns></returns>
	static public int GetTeamMaxPlayerCount()
	{
		// Running maximum over joined slots; it stays 0 when no slot in the range has joined.
		int nPlayerCount = 0;

		PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
        // Walks only the character numbers from eNO_1 whose integer value is below 3, and uses
        // that value directly as the index into the player array.
        for (ECHARACTER_NO eType = ECHARACTER_NO.eNO_1; (int)eType < 3; ++eType)
		{
            if (!aData[(int)eType].m_bJoin)
			{
				continue;
			}
			
			// Counts every slot in the same range that shares this slot's team index, the slot
			// itself included; the inner loop does not look at m_bJoin. Example: team indices A,
			// A, B with all joined give counts 2, 2, 1, so the result is 2.
			int nPlayerCnt = 0;
			
            for (ECHARACTER_NO eType2 = ECHARACTER_NO.eNO_1; (int)eType2 < 3; ++eType2)
			{
				if (GameParam.GetPlayerParam(eType).m_nTeamIndex == GameParam.GetPlayerParam(eType2).m_nTeamIndex)
				{
					nPlayerCnt++;
				}
			}
			
			if (nPlayerCnt > nPlayerCount)
			{
				nPlayerCount = nPlayerCnt;
			}
		}
		
		return nPlayerCount;
	}


    /// <summary>
    /// 最もポイントを獲得しているチームのIDを取得する
    /// </summary>
    /// <param name="lstTeamID"></param>
    static public void GetMostPointTeamID(ref List<ETEAM_TYPE> lstTeamID, bool bAllPoint = false)
    {
        // One accumulator per team index, all starting at 0.
        int[] nPointTbl = new int[(int)ETEAM_TYPE.eMAX];

        // In mission mode, players and enemies are two sides regardless of m_eTeamID. Every player
        // adds into index 0 and every enemy into index 1, and any further indices stay 0.
        if (GameParam.GetGameMode() == EGAME_MODE.eMISSION)
        {
            PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
            for (int i = 0; i < aData.Length; i++)
            {
                if (aData[i].m_bNullCharacter)
                {
                    continue;
                }
                // Plain junk points are always counted. Rare and head junk points are added only
                // when bAllPoint is true.
                nPointTbl[0] += aData[i].m_cCharacter.m_cStatus.GetAllJunkPoint();
                if (bAllPoint)
                {
                    nPointTbl[0] += aData[i].m_cCharacter.m_cStatus.GetAllRareJunkPoint();
                    nPointTbl[0] += aData[i].m_cCharacter.m_cStatus.GetAllHeadJunkPoint();
                }
            }
            EnemyManager.EnemyCharacterData[] aData2 = EnemyManager.GetCharacters();
            for (int i = 0; i < aData2.Length; i++)
            {
                if (aData2[i].m_bNullCharacter)
                {
                    continue;
                }
                nPointTbl[1] += aData2[i].m_cCharacter.m_cStatus.GetAllJunkPoint();
                if (bAllPoint)
                {
                    nPointTbl[1] += aData2[i].m_cCharacter.m_cStatus.GetAllRareJunkPoint();
                    nPointTbl[1] += aData2[i].m_cCharacter.m_cStatus.GetAllHeadJunkPoint();
                }
            }
        }
        else
        {
            // Outside missions only players are summed, each into the entry of its own team ID;
            // enemies are not counted at all.
            for (ETEAM_TYPE eType = ETEAM_TYPE.eMIN; eType < ETEAM_TYPE.eMAX; ++eType)
            {
                int index = (int)eType;
                PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
                for (int i = 0; i < aData.Length; i++)
                {
                    if (aData[i].m_bNullCharacter)
                    {
                        continue;
                    }
                    if (aData[i].m_eTeamID != eType)
                    {
                        continue;
                    }
                    nPointTbl[index] += aData[i].m_cCharacter.m_cStatus.GetAllJunkPoint();
                    if (bAllPoint)
                    {
                        nPointTbl[index] += aData[i].m_cCharacter.m_cStatus.GetAllRareJunkPoint();
                        nPointTbl[index] += aData[i].m_cCharacter.m_cStatus.GetAllHeadJunkPoint();
                    }
                }
            }
        }
        // 一番大きい数値を取得する
        int nMaxPoint = 0;
        // The maximum starts at 0, so negative totals never win; if every total is below zero, the
        // list comes back empty.
        for (int i = 0; i < nPointTbl.Length; i++)
        {
            if (nPointTbl[i] > nMaxPoint)
            {
                nMaxPoint = nPointTbl[i];
            }
        }
        // The caller's list is cleared here and then refilled, so one list can be reused across
        // calls.
        lstTeamID.Clear();
        // 同じ値であるTeamIDのリストを作成する
        for (int i = 0; i < nPointTbl.Length; i++)
        {
            // Every team tied at the maximum is returned, in ascending index order. Example:
            // totals {5, 5, 3} give {0, 1}. If every total is 0, every team index is returned.
            if (nPointTbl[i] == nMaxPoint)
            {
                lstTeamID.Add((ETEAM_TYPE)i);
            }
        }
    }


    /// <summary>
    /// 最も陣地を獲得しているチームのIDを取得する
    /// </summary>
    /// <param name="lstTeamID"></param>
    static public void GetMostTerritoryPointTeamID(ref List<ETEAM_TYPE> lstTeamID)
    {
        // Territories are read for team IDs from eMIN up to integer value 1, each stored at its
        // own integer value, so exactly two entries are compared.
        int[] nPointTbl = new int[2];

        for (ETEAM_TYPE eType = ETEAM_TYPE.eMIN; (int)eType <= 1; ++eType)
        {
            // The territory index equals the team ID's integer value, the same mapping the
            // junk-steal branch of GetTeamJunkPoint uses.
            Territory cTerri = TileManager.GetTerritory((int)eType);
            nPointTbl[(int)eType] = cTerri.GetPoint();
        }
        // 一番大きい数値を取得する
        int nMaxPoint = 0;
        // Same tie handling as GetMostPointTeamID: both teams are returned when their points are
        // equal, including when both are 0.
        for (int i = 0; i < nPointTbl.Length; i++)
        {
            if (nPointTbl[i] > nMaxPoint)
            {
                nMaxPoint = nPointTbl[i];
            }
        }
        lstTeamID.Clear();
        // 同じ値であるTeamIDのリストを作成する
        for (int i = 0; i < nPointTbl.Length; i++)
        {
            if (nPointTbl[i] == nMaxPoint)
            {
                lstTeamID.Add((ETEAM_TYPE)i);
            }
        }
    }


    /// <summary>
    /// チームごとのジャンクポイントを取得する
    /// チーム戦専用
    /// </summary>
    static public int GetTeamJunkPoint(ETEAM_TYPE eTeamID)
    {
        int nCnt = 0;

        // Battle mode value 0 sums the plain junk points of every player and enemy on the team.
        // Junk-steal mode uses the team's territory point instead. Any other mode returns 0.
        if ((int)GameParam.GetBattleMode() == 0)
        {
            // GetTeamCharacters includes enemies whose m_eTeamID matches, so their points are part
            // of this total.
            List<Character> lstChara = GetTeamCharacters(eTeamID);
            for (int i = 0; i < lstChara.Count; ++i)
            {
                nCnt += lstChara[i].m_cStatus.GetAllJunkPoint();
            }
        }
        else if (GameParam.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL)
        {
            // 陣地で比較
            nCnt += TileManager.GetTerritory((int)eTeamID).GetPoint();
        }

        return nCnt;
    }


    /// <summary>
    /// 生き残っているチームIDリストを取得する
    /// </summary>
    /// <param name="cDeadCharas"></param>
    /// <returns></returns>
    public static List<ETEAM_TYPE> GetAliveTeamIDs(Character cDeadChara = null)
    {
        // Wraps the optional dead character in a list so the list overload does the work; null
        // means nobody is excluded.
        List<Character> lstDeadCharas = new List<Character>();
        if (cDeadChara != null)
        {
            lstDeadCharas.Add(cDeadChara);
        }

        return GetAliveTeamIDs(ref lstDeadCharas);
    }


    /// <summary>
    /// このフレームで生き残っているチームIDを取得する
    /// </summary>
    /// <param name="cDeadChara"></param>
    /// <returns></returns>
    public static ETEAM_TYPE GetAliveTeamID(Character cDeadChara = null)
    {
        // Same wrapping as GetAliveTeamIDs(Character), so a single pending death can be tested
        // without building a list.
        List<Character> lstDeadCharas = new List<Character>();
        if (cDeadChara != null)
        {
            lstDeadCharas.Add(cDeadChara);
        }
        // The not-alive flag is discarded, so callers of this overload cannot tell "no team left"
        // from "no single survivor": both return eMAX.
        bool bNotAlive = false;

        return GetAliveTeamID(ref lstDeadCharas, ref bNotAlive);
    }


    /// <summary>
    /// このフレームで生き残っているチームIDを取得する
    /// </summary>
    /// <param name="lstDeadCharacters"></param>
    /// <returns></returns>
    public static ETEAM_TYPE GetAliveTeamID(ref List<Character> lstDeadCharas, ref bool bNotAlive)
    {
        // Reset first so a true left over from the caller never leaks through an early return.
        bNotAlive = false;
        List<ETEAM_TYPE> lstAliveTeamIDs = GetAliveTeamIDs(ref lstDeadCharas);

        EGAME_MODE eGameMode = GameParam.GetGameMode();
        // eMAX means either nobody survives or more than one team is still alive, and bNotAlive is
        // set only for the first. Game modes not listed fall through with it false.
        switch (eGameMode)
        {
            case EGAME_MODE.eLOCAL_BATTLE:
            case EGAME_MODE.eTUTORIAL:
                {
                    // One surviving team is the winner; zero survivors set bNotAlive.
                    if (lstAliveTeamIDs.Count == 1)
                    {
                        return lstAliveTeamIDs[0];
                    }
                    else if (lstAliveTeamIDs.Count == 0)
                    {
                        bNotAlive = true;
                        return ETEAM_TYPE.eMAX;
                    }
                }
                break;
            case EGAME_MODE.eMISSION:
                {
                    // Missions add a third case. With two teams alive after BattleManager reports
                    // the battle over, the second entry is returned. GetAliveTeamIDs lists teams
                    // in ascending index order, so that entry is the higher team index.
                    if (lstAliveTeamIDs.Count == 1)
                    {
                        return lstAliveTeamIDs[0];
                    }
                    else if (lstAliveTeamIDs.Count == 0)
                    {
                        bNotAlive = true;
                        return ETEAM_TYPE.eMAX;
                    }
                    else if (lstAliveTeamIDs.Count == 2 && BattleManager.IsEndBattle())
                    {
                        // ボス防衛戦だとまだバトルが終わっていないのにプレイヤーのHPが尽きているケースがある
                        // バトルが終わっていればチームのユーザー勝利を返さないといけない
                        // 敵の人数が2人以上だとあり得ないので、時限的処置を取る
                        return lstAliveTeamIDs[1];
                    }
                }
                break;
			case EGAME_MODE.eRUSH_MODE:
				{
	                // Rush mode reports only a single survivor or none, like local battles.
	                if (lstAliveTeamIDs.Count == 1)
	                {
	                    return lstAliveTeamIDs[0];
	                }
	                else if (lstAliveTeamIDs.Count == 0)
	                {
	                    bNotAlive = true;
	                    return ETEAM_TYPE.eMAX;
	                }
				}
				break;
        }

        return ETEAM_TYPE.eMAX;
    }


    /// <summary>
    /// 生き残っているチームIDリストを取得する
    /// </summary>
    /// <param name="lstDeadCharacters"></param>
    /// <returns></returns>
    public static List<ETEAM_TYPE> GetAliveTeamIDs(ref List<Character> lstDeadCharas)
    {
        // Builds the list of teams with at least one member still standing after this frame's
        // pending deaths are subtracted.
        EGAME_MODE eGameMode = GameParam.GetGameMode();

        List<ETEAM_TYPE> lstAliveTeamIDs = new List<ETEAM_TYPE>();

        // One flag per team index. The result list is filled from these flags in index order, so
        // it is always sorted by team index.
        bool[] abTeamAlive = new bool[(int)ETEAM_TYPE.eMAX];
        int nAliveTeamCount = 0;

        bool bIsBossAppear = false;

        switch (eGameMode)
        {
            // Local battles and the tutorial test players only.
            case EGAME_MODE.eLOCAL_BATTLE:
            case EGAME_MODE.eTUTORIAL:
                {
                    // 生存者がいないかチェック
                    for (ETEAM_TYPE eType = ETEAM_TYPE.eMIN; eType < ETEAM_TYPE.eMAX; ++eType)
                    {
                        List<Character> lstAlives = new List<Character>();

                        PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
                        for (int i = 0; i < aData.Length; i++)
                        {
                            if (aData[i].m_bNullCharacter)
                            {
                                continue;
                            }
                            if (aData[i].m_eTeamID != eType)
                            {
                                continue;
                            }
                            if (!aData[i].m_bIsAlive)
                            {
                                continue;
                            }

                            // Works on a copy of the HP stock. A character found in lstDeadCharas
                            // by m_nUuID loses one stock; otherwise one is taken while
                            // IsCubeHitStopPlaying is true, and the two never stack. Example: a
                            // stock of 1 plus a listed death gives 0, so the character no longer
                            // keeps its team alive; a stock of 2 gives 1, and it does.
                            bool bIsDie = false;
                            int nTmpHpStock = aData[i].m_cCharacter.GetPlayerHpStock();
                            // このフレームでスキル等を使って死んだキャラを除外する
                            for (int j = 0; j < lstDeadCharas.Count; j++)
                            {
                                if (lstDeadCharas[j].m_nUuID == aData[i].m_cCharacter.m_nUuID)
                                {
                                    bIsDie = true;
                                    nTmpHpStock--;
                                    break;
                                }
                            }
                            if (!bIsDie && aData[i].m_cCharacter.IsCubeHitStopPlaying())
                            {
                                nTmpHpStock--;
                            }
                            if (nTmpHpStock > 0)
                            {
                                lstAlives.Add(aData[i].m_cCharacter);
                            }
                        }

                        // One qualifying member is enough to mark the team alive.
                        if (lstAlives.Count > 0)
                        {
                            abTeamAlive[(int)eType] = true;
                        }
                    }
                    // 生きているチームを記録する
                    for (int i = 0; i < abTeamAlive.Length; i++)
                    {
                        if (abTeamAlive[i])
                        {
                            nAliveTeamCount++;
                            lstAliveTeamIDs.Add((ETEAM_TYPE)i);
                        }
                    }
                }
                break;
            // Mission and rush modes test players the same way, then also test enemies on the same
            // team.
            case EGAME_MODE.eMISSION:
            case EGAME_MODE.eRUSH_MODE:
                {
                    // 生存者がいないかチェック
                    for (ETEAM_TYPE eType = ETEAM_TYPE.eMIN; eType < ETEAM_TYPE.eMAX; ++eType)
                    {
                        // Reset for each team so a boss condition on one team does not carry into
                        // the next.
                        bIsBossAppear = false;

                        List<Character> lstAlives = new List<Character>();

                        PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
                        for (int i = 0; i < aData.Length; i++)
                        {
                            if (aData[i].m_bNullCharacter)
                            {
                                continue;
                            }
                            if (aData[i].m_eTeamID != eType)
                            {
                                continue;
                            }
                            if (!aData[i].m_bIsAlive)
                            {
                                continue;
                            }

                            bool bIsDie = false;
                            int nTmpHpStock = aData[i].m_cCharacter.GetPlayerHpStock();
                            // このフレームでスキル等を使って死んだキャラを除外する
                            for (int j = 0; j < lstDeadCharas.Count; j++)
                            {
                                if (lstDeadCharas[j].m_nUuID == aData[i].m_cCharacter.m_nUuID)
                                {
                                    bIsDie = true;
                                    nTmpHpStock--;
                                    break;
                                }
                            }
                            if (!bIsDie && aData[i].m_cCharacter.IsCubeHitStopPlaying())
                            {
                                nTmpHpStock--;
                            }
                            if (nTmpHpStock > 0)
                            {
                                lstAlives.Add(aData[i].m_cCharacter);
                            }
                        }
                        EnemyManager.EnemyCharacterData[] aData2 = EnemyManager.GetCharacters();
                        for (int i = 0; i < aData2.Length; i++)
                        {
                            if (aData2[i].m_bNullCharacter)
                            {
                                continue;
                            }
                            if (aData2[i].m_eTeamID != eType)
                            {
                                continue;
                            }
                            if (!aData2[i].m_bIsAlive)
                            {
                                continue;
                            }

                            // In boss battles, an enemy slot numbered eSMALL_BOSS with no HP stock
                            // makes this whole team not alive for this call. That includes players
                            // already collected into lstAlives, and the scan of this team's
                            // enemies stops.
                            if (MissionManager.IsBossBattle())
                            {
                                // ボス防衛戦はまだボスが出現していなければボス出待ち状態にする
                                if (aData2[i].m_cCharacter.IsNotHpStock())
                                {
                                    if (aData2[i].m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS)
                                    {
                                        // ボスがHPストックなしだった場合はまだボスが出現していない
                                        abTeamAlive[(int)eType] = false;
                                        lstAlives.Clear();
                                        bIsBossAppear = true;
                                        break;
                                    }
                                }
                            }

                            bool bIsDie = false;
                            int nTmpHpStock = aData2[i].m_cCharacter.GetPlayerHpStock();
                            // このフレームでスキル等を使って死んだキャラを除外する
                            for (int j = 0; j < lstDeadCharas.Count; j++)
                            {
                                // Any entry in lstDeadCharas numbered eSMALL_BOSS triggers the
                                // same team-wide reset, whichever enemy is being examined. The
                                // break only leaves the dead-list loop; the check after it leaves
                                // the enemy loop.
                                if (MissionManager.IsBossBattle())
                                {
                                    if (lstDeadCharas[j].m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS)
                                    {   
                                        // まだボスが出現していない
                                        abTeamAlive[(int)eType] = false;
                                        lstAlives.Clear();
                                        bIsBossAppear = true;
                                        break;
                                    }
                                }
                                if (lstDeadCharas[j].m_nUuID == aData2[i].m_cCharacter.m_nUuID)
                                {
                                    bIsDie = true;
                                    nTmpHpStock--;
                                    break;
                                }
                            }
                            // Stops the enemy scan so no later enemy can add members back for this
                            // team.
                            if (bIsBossAppear)
                            {
                                break;
                            }
                            // Same single-stock subtraction as for players.
                            if (!bIsDie && aData2[i].m_cCharacter.IsCubeHitStopPlaying())
                            {
                                nTmpHpStock--;
                            }
                            if (nTmpHpStock > 0)
                            {
                                lstAlives.Add(aData2[i].m_cCharacter);
                            }
                        }
                        // After a boss reset lstAlives is empty, so the team's flag stays false.
                        if (lstAlives.Count > 0)
                        {
                            abTeamAlive[(int)eType] = true;
                        }
                    }
                    // 生きているチームを記録する
                    for (int i = 0; i < abTeamAlive.Length; i++)
                    {
                        if (abTeamAlive[i])
                        {
                            nAliveTeamCount++;
                            lstAliveTeamIDs.Add((ETEAM_TYPE)i);
                        }
                    }
                }
                break;
        }

        // Game modes not handled above return an empty list.
        return lstAliveTeamIDs;
    }


    /// <summary>
    /// ジャンクポイント一位の個人データのリストを取得する
    /// </summary>
    /// <param name="lstMostPointCharacters"></param>
    static public void GetMostPointCharacter(ref List<Character> lstMostPointCharacters)
    {
        // The threshold starts at 0, so characters are returned only when someone holds more than
        // 0 points; unlike the team version, all-zero gives an empty list.
        int maxPoint = 0;
        // Cleared up front so the caller's list is refilled rather than appended to.
        lstMostPointCharacters.Clear();

        // The first two passes find the highest plain junk point over players and enemies. The
        // last two collect every character tied with it, players before enemies.
        PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
        for (int i = 0; i < aData.Length; i++)
        {
            if (aData[i].m_bNullCharacter)
            {
                continue;
            }
            int nTmp = aData[i].m_cCharacter.m_cStatus.GetAllJunkPoint();
            if (nTmp > maxPoint)
            {
                maxPoint = nTmp;
            }
        }
        EnemyManager.EnemyCharacterData[] aData2 = EnemyManager.GetCharacters();
        for (int i = 0; i < aData2.Length; i++)
        {
            if (aData2[i].m_bNullCharacter)
            {
                continue;
            }
            int nTmp = aData2[i].m_cCharacter.m_cStatus.GetAllJunkPoint();
            if (nTmp > maxPoint)
            {
                maxPoint = nTmp;
            }
        }

        // Example: points 4, 7 and 7 return both characters holding 7.
        if (maxPoint > 0)
        {
            for (int i = 0; i < aData.Length; i++)
            {
                if (aData[i].m_bNullCharacter)
                {
                    continue;
                }
                int nTmp = aData[i].m_cCharacter.m_cStatus.GetAllJunkPoint();
                if (nTmp == maxPoint)
                {
                    lstMostPointCharacters.Add(aData[i].m_cCharacter);
                }
            }
            for (int i = 0; i < aData2.Length; i++)
            {
                if (aData2[i].m_bNullCharacter)
                {
                    continue;
                }
                int nTmp = aData2[i].m_cCharacter.m_cStatus.GetAllJunkPoint();
                if (nTmp == maxPoint)
                {
                    lstMostPointCharacters.Add(aData2[i].m_cCharacter);
                }
            }
        }
    }

    static public void GetDirectionVector(ref Vector3 vDir, EMOVE_DIRECTION eDir)
    {
        // Only x and z are reset, and y keeps whatever the caller passed. A direction not listed
        // leaves a zero horizontal vector.
        vDir.x = 0.0f;
        vDir.z = 0.0f;
        switch (eDir)
        {
            // eMIN is handled as +x throughout this class, the opposite of eLEFT.
            case EMOVE_DIRECTION.eMIN:
                vDir.x = 1.0f;
                break;
            case EMOVE_DIRECTION.eLEFT:
                vDir.x = -1.0f;
                break;
            case EMOVE_DIRECTION.eTOP:
                vDir.z = 1.0f;
                break;
            case EMOVE_DIRECTION.eBOTTOM:
                vDir.z = -1.0f;
                break;
        }
    }

    static public bool IsFieldOutPosition(ref Vector3 vPos, EMOVE_DIRECTION eDir)
    {
        // Checks only the edge that eDir moves toward; directions not listed return false.
        switch (eDir)
        {
            case EMOVE_DIRECTION.eLEFT:
                {
                    if (vPos.x < 0.0f)
                    {
                        return true;
                    }
                }
                break;
            case EMOVE_DIRECTION.eMIN:
                {
                    // Upper edges count as outside from half a tile below the tile count: with 10
                    // tiles, x 9.5 is outside and 9.4 is inside. Lower edges use 0 exactly.
                    if (TileManager.s_TileNum_X <= vPos.x + 0.5f)
                    {
                        return true;
                    }
                }
                break;
            case EMOVE_DIRECTION.eTOP:
                {
                    if (TileManager.s_TileNum_Z <= vPos.z + 0.5f)
                    {
                        return true;
                    }
                }
                break;
            case EMOVE_DIRECTION.eBOTTOM:
                {
                    if (vPos.z < 0.0f)
                    {
                        return true;
                    }
                }
                break;
        }
        return false;
    }

    /// <summary>
    /// Same four edges for a tile address, whose y holds the grid's z coordinate.
    /// </summary>
    static public bool IsFieldOutPosition(ref FieldAddress cAddress)
    {
        // フィールド外に出ているかチェック
        if (cAddress.x < 0)
        {
            return true;
        }
        // For integer coordinates, adding 0.5 makes this equivalent to x at or above the tile
        // count, so valid addresses run from 0 to the count minus 1.
        if (TileManager.s_TileNum_X <= cAddress.x + 0.5f)
        {
            return true;
        }
        if (TileManager.s_TileNum_Z <= cAddress.y + 0.5f)
        {
            return true;
        }
        if (cAddress.y < 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Lower edges allow a 0.1 tolerance, so values just below 0 still count as inside. Upper edges
    /// match the other overloads.
    /// </summary>
    static public bool IsFieldOutPosition(ref Vector3 vPos)
    {
        // フィールド外に出ているかチェック
        if (vPos.x < -0.1f)
        {
            return true;
        }
        if (TileManager.s_TileNum_X <= vPos.x + 0.5f)
        {
            return true;
        }
        if (TileManager.s_TileNum_Z <= vPos.z + 0.5f)
        {
            return true;
        }
        if (vPos.z < -0.1f)
        {
            return true;
        }

        return false;
    }

    static public List<Character> GetTeamCharacters(ETEAM_TYPE eType)
    {
        // Players come first, then enemies, each added when it is not a null slot and is on the
        // given team. A null enemy array is tolerated; the player array is not checked.
        List<Character> lstChara = new List<Character>();

        PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
        for (int i = 0; i < aData.Length; i++)
        {
            if (aData[i].m_bNullCharacter)
            {
                continue;
            }
            if (aData[i].m_eTeamID == eType)
            {
                lstChara.Add(aData[i].m_cCharacter);
            }
        }
        EnemyManager.EnemyCharacterData[] aData2 = EnemyManager.GetCharacters();
        if (aData2 != null)
        {
            for (int i = 0; i < aData2.Length; i++)
            {
                if (aData2[i].m_bNullCharacter)
                {
                    continue;
                }
                if (aData2[i].m_eTeamID == eType)
                {
                    lstChara.Add(aData2[i].m_cCharacter);
                }
            }
        }

        return lstChara;
    }

    static public EMOVE_DIRECTION GetPair( EMOVE_DIRECTION eDir )
    {
        // Returns the opposite direction; anything not listed maps to eNONE.
        switch( eDir )
        {
            case EMOVE_DIRECTION.eMIN:
                return EMOVE_DIRECTION.eLEFT;
            case EMOVE_DIRECTION.eLEFT:
                return EMOVE_DIRECTION.eMIN;
            case EMOVE_DIRECTION.eTOP:
                return EMOVE_DIRECTION.eBOTTOM;
            case EMOVE_DIRECTION.eBOTTOM:
                return EMOVE_DIRECTION.eTOP;
        }
        return EMOVE_DIRECTION.eNONE;
    }

    public static void CheckDistance_ToDirection(ref EMOVE_DIRECTION eDir, ref Vector3 vSelfPos, ref Vector3 vTargetPos)
    {
        // The difference runs from target to self, so the result points from the target toward
        // self, the opposite sense of GetDirection(ref FieldAddress, ref FieldAddress).
        // Normalizing does not change which axis dominates.
        Vector3 vDis = Vector3.Normalize(vSelfPos - vTargetPos);
        float fLong = Mathf.Abs(vDis.x);
        float fHigh = Mathf.Abs(vDis.z);
        // The larger horizontal component picks the axis, and a tie goes to z. Example: self
        // (3,0,1) and target (1,0,0) give (2,0,1), so eMIN. Identical positions normalize to zero
        // and end as eBOTTOM.
        if(fLong > fHigh)
        {
            if (0.0f < vDis.x)
            {
                eDir = EMOVE_DIRECTION.eMIN;
            }
            else
            {
                eDir = EMOVE_DIRECTION.eLEFT;
            }
        }
        else
        {
            if (0.0f < vDis.z)
            {
                eDir = EMOVE_DIRECTION.eTOP;
            }
            else
            {
                eDir = EMOVE_DIRECTION.eBOTTOM;
            }
        }
    }

    /// <summary>
    /// A player's rank is the number of other non-null players with strictly more plain junk
    /// points, so 0 is top and ties share a rank. Example: 10, 7, 7, 3 give 0, 1, 1, 3. Enemies are
    /// neither ranked nor compared.
    /// </summary>
    static public void UpdateCalcJunkPointRank()
    {
        PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
        for (int i = 0; i < aData.Length; i++)
        {
            if (aData[i].m_bNullCharacter)
            {
                continue;
            }
            int nCount = 0;
            int nPoint = aData[i].m_cCharacter.m_cStatus.GetAllJunkPoint();
            for (int j = 0; j < aData.Length; j++)
            {
                if (j == i)
                {
                    continue;
                }
                if (aData[j].m_bNullCharacter)
                {
                    continue;
                }
                int nComparedPoint = aData[j].m_cCharacter.m_cStatus.GetAllJunkPoint();
                if (nPoint < nComparedPoint)
                {
                    nCount++;
                }
            }
            // Written straight into each player's m_nJunkPointRank.
            aData[i].m_cCharacter.m_nJunkPointRank = nCount;
        }
    }
    /// <summary>
    /// Collects non-null players for which IsBottomJunkPointRank holds, in array order.
    /// </summary>
    static public List<Character> GetBottomJunkPointCharacters()
    {
        List<Character> lstChara = new List<Character>();
        PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
        for (int i = 0; i < aData.Length; i++)
        {
            if (aData[i].m_bNullCharacter)
            {
                continue;
            }
            if (aData[i].m_cCharacter.IsBottomJunkPointRank())
            {
                lstChara.Add(aData[i].m_cCharacter);
            }
        }
        return lstChara;
    }

    // 座標から分担範囲判定
    static public void SetAffiliationPosition(ref EMOVE_AFFILIATION_POSITION eAffi_Pos, int nX, int nZ)
    {
        // Integer halves split the field into quadrants, with eMIN used for the upper-right one.
        // The bounds differ between branches: with nHalfX and nHalfZ both 5, x 5 with z 2 matches
        // none of the four, and eAffi_Pos keeps its incoming value.
        int nHalfX = TileManager.s_TileNum_X / 2;
        int nHalfZ = TileManager.s_TileNum_Z / 2;

        // 分担場所判定
        if (nHalfX <= nX && nZ >= nHalfZ)
        {   // Right Up
            eAffi_Pos = EMOVE_AFFILIATION_POSITION.eMIN;
        }
        else if (nHalfX < nX && nZ < nHalfZ)
        {   // Right Down
            eAffi_Pos = EMOVE_AFFILIATION_POSITION.eR_BOTTOM;
        }
        else if (nHalfX >= nX && nZ >= nHalfZ)
        {   // Left Up
            eAffi_Pos = EMOVE_AFFILIATION_POSITION.eL_TOP;
        }
        else if (nHalfX > nX && nZ < nHalfZ)
        {   // Left Down
            eAffi_Pos = EMOVE_AFFILIATION_POSITION.eL_BOTTOM;
        }
    }

    // フィールド外を参照しないように丸める
    static public bool ClampFieldPosition(ref FieldAddress cAddress)
    {
        // Clamps each axis to the range 0 through tile count minus 1 and reports whether anything
        // moved; at most one bound per axis can apply.
        bool bClamp = false;

        if (TileManager.s_TileNum_X <= cAddress.x)
        {
            bClamp = true;
            cAddress.x = TileManager.s_TileNum_X - 1;
        }
        else if (cAddress.x < 0)
        {
            bClamp = true;
            cAddress.x = 0;
        }
        if (TileManager.s_TileNum_Z <= cAddress.y)
        {
            bClamp = true;
            cAddress.y = TileManager.s_TileNum_Z - 1;
        }
        else if (cAddress.y < 0)
        {
            bClamp = true;
            cAddress.y = 0;
        }

        return bClamp;
    }

    static public bool ClampFieldPosition(ref Vector3 vPos)
    {
        // The float version clamps only beyond half a tile outside. With 10 tiles, x 9.6 snaps to
        // 9, while 9.4 and -0.4 are left as they are; x below -0.5 snaps to 0.
        bool bClamp = false;

        if (TileManager.s_TileNum_X <= vPos.x + 0.5f)
        {
            bClamp = true;
            vPos.x = TileManager.s_TileNum_X - 1;
        }
        else if (vPos.x < -0.5)
        {
            bClamp = true;
            vPos.x = 0;
        }
        if (TileManager.s_TileNum_Z <= vPos.z + 0.5f)
        {
            bClamp = true;
            vPos.z = TileManager.s_TileNum_Z - 1;
        }
        else if (vPos.z < -0.5)
        {
            bClamp = true;
            vPos.z = 0;
        }

        return bClamp;
    }

    /// <summary>
    /// Yaw in degrees for each direction, consistent with GetDirectionVector: 90 faces +x, -90
    /// faces -x, 0 faces +z and 180 faces -z. Other directions leave qMoveEffectRot untouched.
    /// </summary>
    static public void GetMoveDirRotatrion(EMOVE_DIRECTION eDir, ref Quaternion qMoveEffectRot)
    {
        switch (eDir)
        {
            case EMOVE_DIRECTION.eMIN:
                {
                    qMoveEffectRot = Quaternion.Euler(0.0f, 90.0f, 0.0f);
                }
                break;
            case EMOVE_DIRECTION.eLEFT:
                {
                    qMoveEffectRot = Quaternion.Euler(0.0f, -90.0f, 0.0f);
                }
                break;
            case EMOVE_DIRECTION.eBOTTOM:
                {
                    qMoveEffectRot = Quaternion.Euler(0.0f, 180.0f, 0.0f);
                }
                break;
            case EMOVE_DIRECTION.eTOP:
                {
                    qMoveEffectRot = Quaternion.Euler(0.0f, 0.0f, 0.0f);
                }
                break;
        }
    }

    // 全員cpuかどうかチェック
    static public bool IsAllCpu()
    {
        // Null slots are skipped in the count but still included in aData.Length, so any null slot
        // makes the result false; an empty array returns true.
        int nCpuCnt = 0;

        PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
        for (int i = 0; i < aData.Length; i++)
        {
			
            if (aData[i].m_bNullCharacter)
            {
                continue;
            }
			if (aData[i].m_bCpu)
            {
                nCpuCnt++;
            }
        }

        return (nCpuCnt == aData.Length);
    }

    static public int GetSurvivalPlayerAliveCount()
    {
        // Counts non-CPU, non-null players that still have HP stock.
        int nCnt = 0;

        PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
        for (int i = 0; i < aData.Length; i++)
        {
            if (aData[i].m_bNullCharacter)
            {
                continue;
            }
            if (aData[i].m_bCpu)
            {
                continue;
            }
            if (!aData[i].m_cCharacter.IsNotHpStock())
            {
                nCnt++;
            }
        }
        return nCnt;
    }
    static public ETEAM_TYPE GetTeamID(ECHARACTER_NO ePlayerNo)
    {
        // Searches players only, and the first match wins; eMAX when no non-null player has that
        // number.
        PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
        for (int i = 0; i < aData.Length; i++)
        {
            if (aData[i].m_bNullCharacter)
            {
                continue;
            }
            if (aData[i].m_ePlayerNo == ePlayerNo)
            {
                return aData[i].m_eTeamID;
            }
        }
        return ETEAM_TYPE.eMAX;
    }

    // 移動方向のタイル座標を加算する
    static public void AddTileNum(ref int nX, ref int nZ, EMOVE_DIRECTION eDir)
    {
        // Moves one tile in eDir, and SetBeforePosition applies the reverse step. Other directions
        // leave both coordinates unchanged.
        switch (eDir)
        {
            case EMOVE_DIRECTION.eMIN:
                {
                    nX++;
                }
                break;
            case EMOVE_DIRECTION.eLEFT:
                {
                    nX--;
                }
                break;
            case EMOVE_DIRECTION.eTOP:
                {
                    nZ++;
                }
                break;
            case EMOVE_DIRECTION.eBOTTOM:
                {
                    nZ--;
                }
                break;
        }
    }

    static public EMOVE_DIRECTION GetDirection(ref Vector3 vAngle)
    {
        // Recognises only yaws approximately equal to 90, -90, 0 or 180 via Mathf.Approximately;
        // values such as 270 or -180 return eNONE.
        if (Mathf.Approximately(vAngle.y, 90.0f))
        {
            return EMOVE_DIRECTION.eMIN;
        }
        else if (Mathf.Approximately(vAngle.y, -90.0f))
        {
            return EMOVE_DIRECTION.eLEFT;
        }
        else if (Mathf.Approximately(vAngle.y, 0.0f))
        {
            return EMOVE_DIRECTION.eTOP;
        }
        else if (Mathf.Approximately(vAngle.y, 180.0f))
        {
            return EMOVE_DIRECTION.eBOTTOM;
        }
        return EMOVE_DIRECTION.eNONE;

    }

    static public EMOVE_DIRECTION GetDirection(ref FieldAddress cSelf, ref FieldAddress cTarget)
    {
        // タイルコストを取得
        int nCostX = Mathf.Abs(cSelf.x - cTarget.x);
        // Per-axis tile distances. The larger one picks the axis, and the result points from self
        // toward the target. Example: self (2,2) and target (5,3) give 3 and 1, so eMIN. Equal
        // distances, including the same tile, give eNONE.
        int nCostY = Mathf.Abs(cSelf.y - cTarget.y);

        // どちらのほうが近いか
        if (nCostX > nCostY)
        {
            if (cSelf.x > cTarget.x)
            {
                return EMOVE_DIRECTION.eLEFT;
            }
            else
            {
                return EMOVE_DIRECTION.eMIN;
            }
        }
        else if (nCostX < nCostY)
        {
            if (cSelf.y > cTarget.y)
            {
                return EMOVE_DIRECTION.eBOTTOM;
            }
            else
            {
                return EMOVE_DIRECTION.eTOP;
            }
        }

        return EMOVE_DIRECTION.eNONE;
    }

    static public EMOVE_DIRECTION GetDirection(ref FieldAddress cSelf, ref FieldAddress cTaret,
        ref bool bIsLine, ref int nCostX, ref int nCostZ)
    {
        // Same direction choice as the two-address overload, with both distances also handed back
        // to the caller.
        nCostX = Mathf.Abs(cSelf.x - cTaret.x);
        nCostZ = Mathf.Abs(cSelf.y - cTaret.y);

        // 横軸か縦軸が同じかどうか
        bIsLine = false;
        // bIsLine is true only when exactly one axis differs, i.e. self and target share a row or
        // column but are not the same tile.
        if (nCostX == 0)
        {
            if (nCostZ != 0)
            {
                bIsLine = true;
            }
        }
        else if (nCostZ == 0)
        {
            if (nCostX != 0)
            {
                bIsLine = true;
            }
        }

        // どちらのほうが近いか
        if (nCostX > nCostZ)
        {
            // A diagonal tie such as distances 2 and 2 returns eNONE with bIsLine false.
            if (cSelf.x > cTaret.x)
            {
                return EMOVE_DIRECTION.eLEFT;
            }
            else
            {
                return EMOVE_DIRECTION.eMIN;
            }
        }
        else if (nCostX < nCostZ)
        {
            if (cSelf.y > cTaret.y)
            {
                return EMOVE_DIRECTION.eBOTTOM;
            }
            else
            {
                return EMOVE_DIRECTION.eTOP;
            }
        }

        return EMOVE_DIRECTION.eNONE;
    }

    static public bool IsAllPlayerMaxJunkPoint()
    {
        // Upper bound of a character's junk points, read from the value definitions.
        int nValue = ValueDefineManager.GetMaxValue_Int(EVALUE_DEFINE_ID.CHARA_HAVE_JUNK_POINT);

        int nCnt = 0;

        PlayerManager.PlayerCharacterData[] aData = PlayerManager.GetCharacters();
        for (int i = 0; i < aData.Length; i++)
        {
            if (aData[i].m_bNullCharacter)
            {
                continue;
            }
            if (!aData[i].m_bIsAlive)
            {
                continue;
            }
            // Counts living non-null players sitting exactly at that bound; the result needs
            // exactly four of them.
            if (aData[i].m_cCharacter.m_cStatus.GetAllJunkPoint() == nValue)
            {
                nCnt++;
            }
        }

        return (nCnt == 4);
    }

    static public int RoundToInt(float fX)
    {
        // Adds 0.5 and truncates, and truncates one lower when the sum is not positive. So 2.5
        // gives 3, 2.3 gives 2, -0.3 gives 0 and -0.7 gives -1.
        fX += 0.5f;
        if (0.0f < fX)
        {
            return (int)fX;
        }
        else
        {
            return (int)(fX - 1.0f);
        }
    }

    static public bool CheckNaN(ref Vector3 vVec)
    {
        // Each NaN component is replaced by 0, and the return says whether any was; infinities
        // pass through unchanged.
        bool bIsNan = false;
        if (float.IsNaN(vVec.x))
        {
            vVec.x = 0.0f;
            bIsNan = true;
        }
        if (float.IsNaN(vVec.y))
        {
            vVec.y = 0.0f;
            bIsNan = true;
        }
        if (float.IsNaN(vVec.z))
        {
            vVec.z = 0.0f;
            bIsNan = true;
        }

        return bIsNan;
    }

    static public bool ClampFieldOutPosition(ref Vector3 vPos)
    {
        // フィールド外に出ているかチェック
        bool bChange = false;
        // Tighter than ClampFieldPosition(ref Vector3): anything beyond the edge tiles'
        // coordinates is pulled back. With 10 tiles, x 9.3 becomes 9 and -0.1 becomes 0.
        if (TileManager.s_TileNum_X - 1.0f < vPos.x)
        {
            bChange = true;
            vPos.x = TileManager.s_TileNum_X - 1.0f;
        }
        else if (vPos.x < 0.0f)
        {
            bChange = true;
            vPos.x = 0;
        }
        if (TileManager.s_TileNum_Z - 1.0f < vPos.z)
        {
            bChange = true;
            vPos.z = TileManager.s_TileNum_Z - 1.0f;
        }
        else if (vPos.z < 0.0f)
        {
            bChange = true;
            vPos.z = 0;
        }

        return bChange;
    }

    static public void SetBeforePosition(ref EMOVE_DIRECTION eMoveDir, ref FieldAddress cAddress)
    {
        // 移動方向から元の位置を足して移動前の位置を作る
        switch (eMoveDir)
        {
            // Undoes one step of AddTileNum, so eMIN, which moved +x, decrements x. Unlisted
            // directions leave the address as is.
            case EMOVE_DIRECTION.eMIN:
                cAddress.x--;
                break;
            case EMOVE_DIRECTION.eLEFT:
                cAddress.x++;
                break;
            case EMOVE_DIRECTION.eTOP:
                cAddress.y--;
                break;
            case EMOVE_DIRECTION.eBOTTOM:
                cAddress.y++;
                break;
        }
    }

	static public bool IsFrontOfObject( EMOVE_DIRECTION eDir, ref Vector3 vSelfPos, ref Vector3 vTargetPos )
	{
		// True only when the target lies strictly ahead of self along eDir's axis. The other axis
		// is ignored, and equal coordinates or unlisted directions give false.
		bool bFront = false;
		switch( eDir )
		{
			case EMOVE_DIRECTION.eMIN:
			{
				if( vSelfPos.x < vTargetPos.x )
				{
					bFront = true;
				}
			}break;
			case EMOVE_DIRECTION.eLEFT:
			{
				if( vSelfPos.x > vTargetPos.x )
				{
					bFront = true;
				}
			}break;
			case EMOVE_DIRECTION.eTOP:
			{
				if( vSelfPos.z < vTargetPos.z )
				{
					bFront = true;
				}
			}break;
			case EMOVE_DIRECTION.eBOTTOM:
			{
				if( vSelfPos.z > vTargetPos.z )
				{
					bFront = true;
				}
			}break;
		}
		return bFront;
	}
}
