/*
 * Succeeds when the character in m_cParam.m_cTargetChara stands within a square around this
 * character and a path there exists. The square is two tiles each way, 5 by 5. For each tile it
 * scans all player slots, skipping empty and dead ones. It looks for the one whose UuID matches
 * the target and whose address is that tile, and asks AI_Utility.GetlistGoalPos for a path. A
 * found path is stored in m_cParam with index 0 and the target tile as m_vTargetPos. A failed path
 * search does not stop the scan.
 */
using System.Collections.Generic;
using UnityEngine;


/// <summary>
/// 通常の動きをするための決定のひとつ
/// 周囲にターゲットのキャラクターがいて、そこまで移動できるかの可否を記録
/// </summary>
public class Dec_AroundTargetCharacter : Decorator_Base
{
    /// 周りを見るアドレス
    private int m_nAround = 2;


    public Dec_AroundTargetCharacter(ref NPC_Character cChara, ref NPC_Param cParam, ref SelroZa.BehaviorAIInfoMstd cInfo)
            : base(ref cChara, ref cParam, ref cInfo)
    {

    }

    /// <summary>
    /// 決定タイプ
    /// </summary>
    /// <returns></returns>
    public override ETYPE GetDecoratorType()
    {
        return ETYPE.eAROUND_CHARACTER;
    }

    /// <summary>
    /// 周囲に生存中のターゲットのキャラクターがいて
    /// その位置まで移動できるか
    /// </summary>
    /// <returns></returns>
	public override bool CheckIsSuccess()
	{
        //ターゲットして狙うキャラクターがいなかったらスルー
        if(m_cParam.m_cTargetChara == null)
        {
            // Without a target there is nothing to look for, so it fails before scanning.
            return false;
        }

		int x = m_cSelf.m_cAddress.x;
		int z = m_cSelf.m_cAddress.y;

        for (int addX = -m_nAround; addX < m_nAround + 1; addX++)
		{
            for (int addZ = -m_nAround; addZ < m_nAround + 1; addZ++)
			{

                // The full player array is fetched again for each of the 25 tiles.
                PlayerManager.PlayerCharacterData[] cAllPlayer = PlayerManager.GetCharacters();

                for (int i = 0 ; i < cAllPlayer.Length ; ++i )
                {
                    if(cAllPlayer[i].m_bNullCharacter)
                    {
                        continue;
                    }

                    if(!cAllPlayer[i].m_bIsAlive)
                    {
                        continue;
                    }

					//周り走査
					Character cChara = cAllPlayer[i].m_cCharacter;
					int targetX = cChara.m_cAddress.x;
					int targetZ = cChara.m_cAddress.y;

					//アドレスが検索した位置と一緒なら
					//なおかつターゲットするキャラと一緒なら
					if (x + addX == targetX && z + addZ == targetZ && m_cParam.m_cTargetChara.m_nUuID == cChara.m_nUuID)
					{
						Vector3 vAddress = GlobalParam.vZero;

						vAddress.x = targetX;
						vAddress.z = targetZ;

                        //目的のキャラの位置まで移動できるかどうか
                        List<Vector2> listGoalPos = new List<Vector2>();

                        // Path search from the current address to the target tile in
                        // AstarManager's normal mode; the list is filled only through the ref
                        // argument.
                        if( AI_Utility.GetlistGoalPos( ref listGoalPos , ref vAddress , AstarManager.ESTATE.eNORMAL , ref m_cSelf.m_cAddress) )
                        {
                            //次の目的地と現在いるキャラ位置を記録
                            m_cParam.m_lstMoveToGoal = listGoalPos;
                            // The path is followed from its first entry.
                            m_cParam.m_nMoveToGoalIndex = 0;
                            m_cParam.m_vTargetPos = vAddress;

                            return true;
                        }
					}
					
				}
			}

		}

		return false;
	}

}//public class Dec_AroundTargetCharacter
