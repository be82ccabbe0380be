/*
 * Once a target character is set, picks a walkable tile within two tiles of the NPC on the side
 * away from that target, and passes a path to it to the movement params. The away direction is
 * split into a horizontal part and a vertical part taken from the target-to-self vector. The code
 * scans the grid around the NPC's address, and the first passable tile in a matching direction for
 * which a path is found wins. If no tile qualifies, the params are left unchanged.
 */
using UnityEngine;

/// <summary>
/// 敵に追われる
/// </summary>
public class Ser_EscapePoint : Service_Base
{
    /// <summary>
    /// Scan radius. A value of 2 gives offsets from -2 to 2 on each axis, which is 25 tiles
    /// including the NPC's own tile.
    /// </summary>
    private int m_nAround = 2;
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cChara"></param>
    /// <param name="cParam"></param>
    /// <param name="cParent"></param>
    /// <param name="cInfo"></param>
    public Ser_EscapePoint(ref NPC_Character cChara, ref NPC_Param cParam, ref Composite_Base cParent, ref SelroZa.BehaviorAIInfoMstd cInfo)
        :base(ref cChara, ref cParam, ref cParent, ref cInfo, 0.0f)
    {

    }

    /// <summary>
    /// 実行
    /// </summary>
    public override void OnService()
    {
        // With no target there is nothing to move away from.
        if (m_cParam.m_cTargetChara == null)
        {
            return;
        }

        EMOVE_DIRECTION eDirecV = EMOVE_DIRECTION.eNONE;
        EMOVE_DIRECTION eDirecH = EMOVE_DIRECTION.eNONE;

        Character cTarget = m_cParam.m_cTargetChara;
        Vector3 vOtherPosition = cTarget.GetSelfTrans().localPosition;
        Vector3 vSelfPosition = m_cSelf.GetSelfTrans().localPosition;
        // Self minus target points away from the target.
        Vector3 vTargetDirec = (vSelfPosition - vOtherPosition).normalized;

        // The horizontal part comes from x and the vertical part from z. The grid's y address maps
        // to world z.
        CharacterUtil.GetDirection_ToHorizontal(ref eDirecH, vTargetDirec.x);
        CharacterUtil.GetDirection_ToVertical(ref eDirecV, vTargetDirec.z);

        int nSelfX = m_cSelf.m_cAddress.x;
        int nSelfY = m_cSelf.m_cAddress.y;

        Vector3 vPos = GlobalParam.vZero;
        Vector3 vDirection = GlobalParam.vZero;
        EMOVE_DIRECTION eDirection = EMOVE_DIRECTION.eNONE;

        Astar.ESAERCH_OBJECT eObjType = Astar.ESAERCH_OBJECT.eNONE;
        AstarManager.ESTATE eState = AstarManager.ESTATE.eIGNORE_NORMAL_TILE;
        // The x offset is the outer loop, so among matches the tile with the smallest x offset,
        // then the smallest y offset, is taken first.
        for (int i = -m_nAround; i < m_nAround + 1; i++)
        {
            for (int j = -m_nAround; j < m_nAround + 1; j++)
            {
                int nX = nSelfX + i;
                int nY = nSelfY + j;
                
                AI_Utility.SetSearchType(ref eObjType, nX, nY, eState);
                if (AI_Utility.IsMoveType(ref eObjType, eState))
                {
                    // Grid coordinates are written straight into x and z. The y component stays at
                    // the zero it started with.
                    vPos.x = nX;
                    vPos.z = nY;

                    vDirection = (vPos - vSelfPosition).normalized;
                    CharacterUtil.GetDirection(ref vDirection, ref eDirection);

                    // A tile is accepted when its direction from the NPC matches either the
                    // horizontal or the vertical away direction.
                    if (eDirection == eDirecV || eDirection == eDirecH)
                    {
                        // Despite its name, this holds the candidate tile's address, which is what
                        // the path search receives.
                        FieldAddress cSelfAdd = new FieldAddress(nX, nY);
                        System.Collections.Generic.List<Vector2> listPath = new System.Collections.Generic.List<Vector2>();

                        if (AI_Utility.GetlistGoalPos(ref listPath, ref vPos, eState, ref cSelfAdd))
                        {
                            // A fresh path list is handed over on each success. The index is reset
                            // to 0 so that following starts at the first node.
                            m_cParam.m_lstMoveToGoal = listPath;
                            m_cParam.m_nMoveToGoalIndex = 0;
                            m_cParam.m_vAxis = vDirection;
                            return;
                        }
                    }
                }
            }
        }
    }
}
