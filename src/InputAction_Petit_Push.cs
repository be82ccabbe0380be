/*
 * Performs a small, uncharged push in the character's facing direction. Start only raises the
 * start flag and sets the animator's IsPetit bool; Action performs the push, switches the animator
 * back to Run and clears the flag. Push first looks for a pushable normal cube on the tile just
 * ahead and pushes the first one that passes every check, with power 1. If there is none, it
 * probes forward for characters, picks the nearest one other than the pusher, and scans the tiles
 * beyond it. If that row is blocked, each character collected in the row takes brief damage
 * instead; otherwise the nearest character is pushed with power 1.
 */
using System.Collections.Generic;
using UnityEngine;

public class InputAction_Petit_Push : Chara_InputAction
{

    //定数

    private const float OFFSET = 0.25f; //前方チェックのオフセット
    private const float CHECK_DIST = 0.25f; //前方チェック時に検測するDistの値
    private const int CHECK_COUNT = 3; //正面判定

    private const float DAMAGE_TIME = 0.1f; //ダメージを食らい無敵状態になる時間

    /// <summary>
    /// Raises the sampled position by 0.2 on y before the tile lookup; SetTileNum reads only x and
    /// z, so this offset does not change which tile is chosen.
    /// </summary>
    Vector3 m_vOffset = new Vector3(0, 0.2f, 0);
    Vector3[] m_vFixPos = new Vector3[3];

    Vector3 m_vDirection = GlobalParam.vZero;

    /// <summary>
    /// Tile ahead of the character, written by SetTileNum before each cube lookup; -999 is its
    /// value before any push has run.
    /// </summary>
    FieldAddress m_cAddress = new FieldAddress(-999, -999); //向いている方向のマップ座標

    /// <summary>
    /// Reused buffer holding the chosen target plus any characters found on tiles behind it in the
    /// push direction; cleared before each scan and again after a successful push.
    /// </summary>
    List<Character> m_lstFrontCharas = new List<Character>(10); //ノーマルキューブの先にあるキャラ

    /// <summary>
    /// Distance in world units ahead of the character that SetTileNum samples before rounding.
    /// Example: at x = 3.4 facing eMIN, 3.4 + 0.7 = 4.1 rounds to tile 4.
    /// </summary>
    float m_fDistance = 0.7f;


    public InputAction_Petit_Push()
    {
        
    }

    #region 基底関数

    public override void Start(Character cChara)
    {
        m_bStartFlag = true;

        cChara.m_cAnimator.SetBool("IsPetit", true);
    }

    public override void Update(Character cChara)
    {
        
    }

    public override void SetParam(Character cChara)
    {
        
    }

    public override void Action(Character cChara)
    {
        // The push happens at once. Afterwards the petit pose is cleared, Run is played on layer
        // 0, and the start flag is dropped so the action can be started again.
        Push(ref cChara);
        cChara.m_cAnimator.SetBool("IsPetit", false);
        cChara.m_cAnimator.Play("Run", 0);
        Reset();
    }

    #endregion

    /// <summary>
    /// Returns after the first successful cube push, so a cube ahead always takes priority.
    /// Characters are considered only when no cube on the front tile passes every check.
    /// </summary>
    private void Push(ref Character cChara)
    {
        EMOVE_DIRECTION eDir = cChara.m_eDirection;

        Transform tra = cChara.GetSelfTrans();
        Vector3 vPos = tra.localPosition + m_vOffset;


        SetTileNum(ref vPos, eDir);
        List<NormalCube> lstNormalCubes = TileManager.GetNormalCubes(m_cAddress.x, m_cAddress.y);

        //前方のキューブの判定
        if(lstNormalCubes.Count != 0)
        {
            // Cubes that are moving, not in their default state, refusing this pusher, or in hit
            // stop or hit-stop lock are skipped. Only the first cube that passes all of these
            // checks is pushed.
            for(int nNum = 0; nNum < lstNormalCubes.Count; nNum++)
            {
                if (lstNormalCubes[nNum].m_cMoveAction.IsMove()) continue; //移動中は抜ける
                if (lstNormalCubes[nNum].m_eState != NormalCube.ESTATE.eDEFAULT) continue; //初期化状態じゃなければ抜ける
                if (!lstNormalCubes[nNum].IsPushCube(cChara, InputAction_Push.ECHARGE_MODE.eNONE)) continue; //押せない状態の時

                if (lstNormalCubes[nNum].IsHitStop()) continue;
                if (lstNormalCubes[nNum].IsHitStopLock()) continue;



                // The petit push always passes the uncharged mode eNONE, both to the cube's push
                // check and to its push start, and always uses a power of 1.
                lstNormalCubes[nNum].StartCubePush(cChara,eDir, InputAction_Push.ECHARGE_MODE.eNONE);
                SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ATTACK_CUBE, 0);

                lstNormalCubes[nNum].m_cMoveAction._Test_PushCharaToObject(1, eDir, cChara.m_nUuID, ref cChara.m_cAddress);

                // If a deceleration item effect is active on the cube's mover, it is re-activated
                // after the new push has started.
                if (ItemManager.IsInvokeDeceleration(lstNormalCubes[nNum].m_cMoveAction))
                {
                    ItemManager.ReActivateDeceletation(lstNormalCubes[nNum].m_cMoveAction);
                }
                return;
            }
        }


        Vector3 vPlayerPos = tra.localPosition;
        //自分を除いた配列を取る
        PlayerManager.PlayerCharacterData[] cCharas = PlayerManager.GetCharacters();


        List<Character> lstFrontCharas = null;
        // Probes up to CHECK_COUNT times, moving the probe point CHECK_DIST further ahead each
        // time, so points 0.25, 0.5 and 0.75 ahead are tried. The loop stops at the first probe
        // that finds anyone.
        for (int nNum = 0; nNum < CHECK_COUNT; nNum++)
        {
            SetTargetPos(ref vPlayerPos, eDir);
            lstFrontCharas = TileManager.GetFrontOfCharacter(eDir, ref vPlayerPos, cChara.m_nUuID, OFFSET);
            if(lstFrontCharas.Count != 0) break;
        }

        if(lstFrontCharas.Count == 0)
        {
            return;
        }

        // Picks the candidate with the smallest squared distance from the pusher's unoffset
        // position and skips the pusher itself. Because 99 is the starting bound, a candidate at a
        // squared distance of 99 or more is never chosen.
        Character pTargetChara = null;
        vPlayerPos = tra.localPosition;
        float fDist = 99f;
        for (int nNum = 0; nNum < lstFrontCharas.Count; nNum++)
        {
            Vector3 vTargetPos = lstFrontCharas[nNum].GetSelfTrans().localPosition;
            float fDistSqr = (vPlayerPos - vTargetPos).sqrMagnitude;
            if (fDist > fDistSqr && lstFrontCharas[nNum].m_nUuID != cChara.m_nUuID)
            {
                fDist = fDistSqr;
                pTargetChara = lstFrontCharas[nNum];
            }
        }

        if (pTargetChara == null) return; //null参照はエラーの可能性があるため
        // A dead target, a target that is already moving, or a target in cube hit stop is left
        // alone.
        if (pTargetChara.IsDead()) return;

        if (pTargetChara.m_cObjectMoveAction.IsMove()) return;

        if (pTargetChara.IsCubeHitStopPlaying()) return;


        // Unit step along the facing direction. Its x and z are cast to int so the loop below can
        // walk tile addresses.
        Vector3 vDir = GlobalParam.vZero;
        BattleUtility.GetDirectionVector(ref vDir, eDir);

        //正面にいるすべてのキャラそ覚える
        m_lstFrontCharas.Clear();
        bool bCanObjectPush = true;
        int nDist = 1;
        m_lstFrontCharas.Add(pTargetChara);
        // Walks the tiles beyond the target one at a time, for up to s_TileNum_X - 1 steps on
        // either axis. Metal cubes and eNOT_OBJECT tiles block the push at once. A normal cube
        // blocks it unless every cube on that tile is falling, and a grounded, unopened respawn
        // box blocks it. Characters on a scanned tile are added to m_lstFrontCharas. The scan ends
        // at a safe area, at any of the listed panels, or once the row is blocked.
        for (; nDist < TileManager.s_TileNum_X; nDist++)
        {
            ESEARCH_OBJECT_ID targetID = TileManager.GetSearchObjectID(pTargetChara.m_cAddress.x + (int)vDir.x * nDist, pTargetChara.m_cAddress.y + (int)vDir.z * nDist);
            if (targetID == ESEARCH_OBJECT_ID.eMETALCUBE || targetID == ESEARCH_OBJECT_ID.eNOT_OBJECT)
            {
                bCanObjectPush = false;
                break;
            }
            else if(targetID == ESEARCH_OBJECT_ID.eNORMALCUBE)
            {
                lstNormalCubes = TileManager.GetNormalCubes(pTargetChara.m_cAddress.x + (int)vDir.x * nDist, pTargetChara.m_cAddress.y + (int)vDir.z * nDist);
                for(int nCnt = 0; nCnt < lstNormalCubes.Count;nCnt++)
                {
                    if(!lstNormalCubes[nCnt].IsFall())
                    {
                        bCanObjectPush = false;
                    }
                    
                }
            }
            else if(targetID == ESEARCH_OBJECT_ID.eRESPAWN_BOX)
            {
                ResponseBoxController pResponseBox = TileManager.GetResponseBox(pTargetChara.m_cAddress.x + (int)vDir.x * nDist, pTargetChara.m_cAddress.y + (int)vDir.z * nDist);
                //落下中でなくて普通に乗っており開いていないものは押せない
                if(pResponseBox && pResponseBox.IsGround() && !pResponseBox.IsOpend())
                {
                    bCanObjectPush = false;
                }
            }


            if (targetID == ESEARCH_OBJECT_ID.ePLAYER || targetID == ESEARCH_OBJECT_ID.eENEMY)
            {
                List<Character> pCharas;
                pCharas = PlayerManager.GetCharacter(pTargetChara.m_cAddress.x + (int)vDir.x * nDist, pTargetChara.m_cAddress.y + (int)vDir.z * nDist);

                for (int nCnt = 0; nCnt < pCharas.Count; nCnt++)
                {
                    m_lstFrontCharas.Add(pCharas[nCnt]);
                }
            }

            if (TileManager.IsSafeArea(targetID))
            {
                break;
            }

            if (targetID == ESEARCH_OBJECT_ID.eARROW_PANEL
                || targetID == ESEARCH_OBJECT_ID.eTELEPORT_PANEL
                || targetID == ESEARCH_OBJECT_ID.eBOMB_PANEL
                || targetID == ESEARCH_OBJECT_ID.eLOST_PANEL
                || targetID == ESEARCH_OBJECT_ID.eDEC_PANEL
                )                
            {
                break;
            }


            if (!bCanObjectPush)
            {
                break;
            }
        }


        // When the row is blocked, nobody moves. Instead each collected character, including the
        // target, starts its damage action for DAMAGE_TIME, and the attack sound still plays.
        if (!bCanObjectPush)
        {
                //キャラにダメージを与える
                for (int nCnt = 0; nCnt < m_lstFrontCharas.Count; nCnt++)
            {
                m_lstFrontCharas[nCnt].m_cActions[(int)EPLAYER_ACTION.eDAMAGE].Start(m_lstFrontCharas[nCnt], DAMAGE_TIME);
            } 

            SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ATTACK_DOLL, 0);
            return;
        }


        SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ATTACK_DOLL, 0);

        // Only the nearest target receives the push here; characters behind it are not pushed by
        // this call.
        pTargetChara.m_cObjectMoveAction._Test_PushCharaToObject(1, eDir, cChara.m_nUuID, ref cChara.m_cAddress);

        m_lstFrontCharas.Clear();
    }


    /// <summary>
    /// Rounds a point 0.7 past the character along the facing axis to a tile address; the other
    /// axis is rounded as it is. Example: facing eBOTTOM at z = 5.0 gives 4.3, which rounds to row
    /// 4. An unmatched direction leaves m_cAddress as the previous call set it.
    /// </summary>
    void SetTileNum(ref Vector3 vPos, EMOVE_DIRECTION eDir)
    {
        //移動しきったとき計算がずれるので、移動方向から判定
        switch (eDir)
        {
            case EMOVE_DIRECTION.eMIN:

                m_cAddress.x = BattleUtility.RoundToInt(vPos.x + m_fDistance);
                m_cAddress.y = BattleUtility.RoundToInt(vPos.z);

                break;

            case EMOVE_DIRECTION.eLEFT:

                m_cAddress.x = BattleUtility.RoundToInt(vPos.x - m_fDistance);
                m_cAddress.y = BattleUtility.RoundToInt(vPos.z);

                break;

            case EMOVE_DIRECTION.eTOP:

                m_cAddress.x = BattleUtility.RoundToInt(vPos.x);
                m_cAddress.y = BattleUtility.RoundToInt(vPos.z + m_fDistance);
                    
                break;

            case EMOVE_DIRECTION.eBOTTOM:

                m_cAddress.x = BattleUtility.RoundToInt(vPos.x);
                m_cAddress.y = BattleUtility.RoundToInt(vPos.z - m_fDistance);
                break;

            default:
                
                break;
        }

    }

    /// <summary>
    /// Moves the probe point CHECK_DIST along the facing axis, in place. An unmatched direction
    /// leaves the point unchanged, so all three probes then test the same spot.
    /// </summary>
    void SetTargetPos(ref Vector3 vPos, EMOVE_DIRECTION eDir)
    {
        switch (eDir)
        {
            case EMOVE_DIRECTION.eMIN:

                vPos.x += CHECK_DIST;
                break;

            case EMOVE_DIRECTION.eLEFT:

                vPos.x -= CHECK_DIST;
                break;

            case EMOVE_DIRECTION.eTOP:

                vPos.z += CHECK_DIST;
                break;

            case EMOVE_DIRECTION.eBOTTOM:

                vPos.z -= CHECK_DIST;
                break;

            default:

                break;
        }
    }

    #region リセット関数

    /// <summary>
    /// Only clears the start flag; Action makes the animator changes itself.
    /// </summary>
    private void Reset()
    {
        m_bStartFlag = false;
    }

    #endregion

}
