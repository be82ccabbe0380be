/*
 * Neighbour check for Decorator_Base. It looks at the same four side tiles as Dec_AroundCube, in
 * the order +Z, +X, -Z, -X. On the first tile holding a living character from another team, it
 * stores that character's tile as a position in m_cParam.m_vPlayerPosition and succeeds.
 * Teammates, dead characters and empty tiles are skipped; if none qualifies it fails without
 * touching the stored position.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 通常の動きをするための決定のひとつ
/// 周囲のタイルに生存中の他チームのキャラクターがいるかの可否を記録
/// </summary>
public class Dec_AroundPlayer : Decorator_Base
{
    //タイルの検索数
    private int      m_nLookTileNum  = 4;

    //XZ軸の単位ベクトル
    private int[]    m_aTileX        = new int[4];
    /// <summary>
    /// Paired offsets: index 0 (0,+1), 1 (+1,0), 2 (0,-1), 3 (-1,0).
    /// </summary>
    private int[]    m_aTileZ        = new int[4];

    public Dec_AroundPlayer(ref NPC_Character cChara, ref NPC_Param cParam, ref SelroZa.BehaviorAIInfoMstd cInfo)
            : base(ref cChara, ref cParam, ref cInfo)
    {
        m_aTileX[0] = 0;
        m_aTileX[1] = 1;
        m_aTileX[2] = 0;
        m_aTileX[3] = -1;

        m_aTileZ[0] = 1;
        m_aTileZ[1] = 0;
        m_aTileZ[2] = -1;
        m_aTileZ[3] = 0;

    }

    public override ETYPE GetDecoratorType()
    {
        return ETYPE.eAROUND_PLAYER_NEAR;
    }

    /// <summary>
    /// プレイヤーがいるかどうか
    /// </summary>
    /// <returns></returns>
    public override bool CheckIsSuccess()
    {
        int x = m_cSelf.m_cAddress.x;
        int z = m_cSelf.m_cAddress.y;
        
        int aroundX = 0;
        int aroundZ = 0;

        for (int loop = 0; loop < m_nLookTileNum; loop++)
        {
            aroundX = m_aTileX[loop];
            aroundZ = m_aTileZ[loop];

            // All characters standing on that tile; an empty list just moves on to the next tile.
            List<Character> cChara = PlayerManager.GetCharacter(x + aroundX, z + aroundZ);
            
            for(int i = 0 ; i < cChara.Count ; ++i)
            {
                //チームが違って、生きてるなら
                if (cChara[i].GetTeamID() != m_cSelf.GetTeamID() && cChara[i].m_bIsAliveFlag)
                {
                    Vector3 vAddress = GlobalParam.vZero;
                    vAddress.x = cChara[i].m_cAddress.x;
                    // Uses the character's own address, with its y component going into z.
                    vAddress.z = cChara[i].m_cAddress.y;
                    //ターゲットした相手の座標を記録
                    m_cParam.m_vPlayerPosition = vAddress;

                    return true;
                }

            }//for(int i = 0 ; i < cChara.Count ; ++i)〈終わり〉


        }

        return false;
    }

}//public class Dec_AroundPlayer
