/*
 * Implements a chargeable push. Start moves the charge state from eNONE to eDEFAULT and stops
 * leftover effects and sound; a press that arrives while a charge is already running is
 * remembered, and CheckReserve replays it later. After that, each Update advances a timer, and
 * whenever the current stage's charge time elapses, CheckState moves eDEFAULT to eCHARGE_NOW and
 * then to eCHARGE_FINISH, playing effects and sounds and adding that stage's push power. When the
 * push fires (through Action, or through Stop on a character without an Animator), CheckObjectPush
 * pushes either the cube ahead or the nearest character in front using the accumulated power, and
 * Finish resets the state.
 */
using System.Collections.Generic;
using UnityEngine;


public class InputAction_Push : Chara_InputAction
{
    //定数

    private const float OFFSET = 0.25f; //前方チェックのオフセット
    private const float CHECK_DIST = 0.25f; //前方チェック時に検測するDistの値
    private const int CHECK_COUNT = 3; //正面判定

    private const float DAMAGE_TIME = 0.1f; //ダメージを食らい無敵状態になる時間

    Vector3 m_vOffset = new Vector3(0, 0.2f, 0);
    /// <summary>
    /// Three probe offsets filled by SetFixPos for the facing direction: 0.2 forward, spread across
    /// by -0.25, 0 and +0.25.
    /// </summary>
    Vector3[] m_vFixPos = new Vector3[3];

    float m_Dirction_Value = 1f; //向いている方向にかける値(負なら後ろ向き)

    /// <summary>
    /// Effect for each charge stage, indexed by (int)ECHARGE_MODE. SetEffectID fills it from the
    /// skin info, and eDEFAULT and eCHARGE_NOW share the same charge effect.
    /// </summary>
    Effect.EEFFECTID[] m_eChargeEffectID = new Effect.EEFFECTID[(int)ECHARGE_MODE.eMAX];

    /// <summary>
    /// Handles returned by EffectManager.PlayEffect; -1 means no effect is held. StopEffect
    /// receives them by ref.
    /// </summary>
    int m_nEffectID_01 = -1;
    int m_nEffectID_AttackCube = -1;
    int m_nEffectID_AttackDoll = -1;

    /// <summary>
    /// Current charge stage. It is eNONE (-1) between pushes, so it only serves as an array index
    /// after Start has moved it to eDEFAULT.
    /// </summary>
    ECHARGE_MODE m_eState = ECHARGE_MODE.eNONE;

    /// <summary>
    /// Per-stage charge time, sound and extra push power, indexed by (int)ECHARGE_MODE. SetParam
    /// replaces this array with the character's own.
    /// </summary>
    Character.ChargePushParam[] m_cChargeParam = new Character.ChargePushParam[(int)ECHARGE_MODE.eMAX];

    FieldAddress m_cAddress = new FieldAddress(-999, -999); //向いている方向のマップ座標

    List<Character> m_lstFrontCharas = new List<Character>(10); //ノーマルキューブの先にあるキャラ

    float m_fDistance = 0.7f;

    int m_MaxTileNum_X = 1;
    int m_MaxTileNum_Z = 1;

    float m_fMoveMaxTime = 0.25f;

    /// <summary>
    /// Seconds spent in the current charge stage. It is reset to 0 each time a stage completes and
    /// in Reset.
    /// </summary>
    float m_fCurrentTime = 0f;

    /// <summary>
    /// Handle of the charge sound from SoundManager.PlaySE. The previous sound is stopped before a
    /// new one starts, and again when the push ends.
    /// </summary>
    int m_nPushSoundID = -1;

    /// <summary>
    /// Set once the full-charge stage has been processed, or right away by the ultimate path in
    /// Update. It stops the charge timer and selects the max-charge cube animation, the max sound
    /// and the full-charge status bonuses.
    /// </summary>
    bool m_bChargeFinishFlag = false;

    /// <summary>
    /// Push power gathered stage by stage from m_nAddPushPower in CheckState and handed to
    /// CheckObjectPush; Reset clears it.
    /// </summary>
    int m_nAddPower = 0;

    /// <summary>
    /// Records a Start call that arrived while a charge was already in progress, so CheckReserve
    /// can replay it.
    /// </summary>
    bool m_bReserveFlag = false;


    /// <summary>
    /// 押すアクションの初期化時に使用する
    /// </summary>
    /// <param name="maxTile_X">押せるタイル範囲.X</param>
    /// <param name="maxTile_Z">押せるタイル範囲.Z</param>
    /// <param name="cParam">チャージ段階ごとのパラメータ</param>
    /// <param name="fMoveMaxTime">1タイル移動するまでの時間</param>
    public InputAction_Push(int maxTile_X, int maxTile_Z,Character.ChargePushParam[] cParam, float fMoveMaxTime)
    {
        // The parameter array is kept by reference; SetParam later replaces it with the
        // character's own array.
        m_MaxTileNum_X = maxTile_X;
        m_MaxTileNum_Z = maxTile_Z;
        m_fMoveMaxTime = fMoveMaxTime;
        m_cChargeParam = cParam;
    }

    #region 基底関数

    /// <summary>
    /// Takes the character's charge parameters and chooses effects from its skin; the
    /// EnemyCharacter overload below does the same for enemies.
    /// </summary>
    public override void SetParam(Character cChara)
    {
        m_cChargeParam = cChara.m_cChargeParam;
        SetEffectID(cChara.GetSkinID());
    }

    public override void SetParam(EnemyCharacter cEnemy)
    {
        m_cChargeParam = cEnemy.m_cChargeParam;
        SetEffectID(cEnemy.GetSkinID());
    }

    void SetEffectID(Chara.ECHARACTER_SKIN_ID eSkinID)
    {
        SelroZa.CharacterSkinInfo cInfo = CharacterSkinManager.GetCharacterSkinInfo(eSkinID);
        m_eChargeEffectID[(int)ECHARGE_MODE.eDEFAULT] = EffectManager.GetEffectID(cInfo.charge_effect);
        m_eChargeEffectID[(int)ECHARGE_MODE.eCHARGE_NOW] = EffectManager.GetEffectID(cInfo.charge_effect);
        m_eChargeEffectID[(int)ECHARGE_MODE.eCHARGE_FINISH] = EffectManager.GetEffectID(cInfo.charge_finish_effect);
    }


    /// <summary>
    /// A charge begins only when the state is eNONE. It then enters eDEFAULT, stops any charge
    /// effect, hit effects and push sound still running, and sets the init flag so the next Update
    /// can switch to the started state. Any other call only sets the reserve flag.
    /// </summary>
    public override void Start(Character cChara)
    {
        if (m_eState == ECHARGE_MODE.eNONE)
        {
            m_eState = ECHARGE_MODE.eDEFAULT;

            Transform tra = cChara.transform;
            Vector3 v = GlobalParam.vZero;
            Color col = GlobalParam.cColorWhite;

            EffectChacker();
            v += m_vOffset;

            if(m_nEffectID_AttackCube != -1)
            {
                EffectManager.StopEffect(ref m_nEffectID_AttackCube);
            }
            if(m_nEffectID_AttackDoll != -1)
            {
                EffectManager.StopEffect(ref m_nEffectID_AttackDoll);
            }
            if (m_nPushSoundID != -1)
            {
                SoundManager.StopSE(m_nPushSoundID);
            }

            m_bInitFlag = true;
        }
        else
        {
            m_bReserveFlag = true;
        }
    }

    /// <summary>
    /// Reports the action as active both during the one-Update init phase and while charging.
    /// </summary>
    public override bool IsStart()
    {
        return m_bInitFlag || m_bStartFlag;
    }

    /// <summary>
    /// Runs in two steps. The first call after Start turns the init flag into the start flag, and
    /// later calls advance the charge timer. During the tutorial, player one's push does nothing
    /// until the tutorial allows the push action.
    /// </summary>
    public override void Update(Character cChara)
    {
        //押すアクションが使えないときは処理をしない
        if(TutorialManager.IsPlaying()
            && cChara.m_ePlayerNo == ECHARACTER_NO.eNO_1
            && !TutorialManager.IsPlayerPlayableAction(TutorialManager.EPLAYABLE_ACTION_FLAG.eMAX_PUSH))
        {
            return;
        }

        // A reserved press is checked before the charge logic, so it can restart the action once
        // the previous push has ended.
        CheckReserve(ref cChara);

        //処理を行うかどうか
        if (m_bStartFlag == true)
        {
            if (!m_bChargeFinishFlag)
            {
                // The timer stops once full charge is reached, so a held push waits at full charge
                // until it is released.
                m_fCurrentTime += GlobalParam.s_DeltaTime;

                // Time needed to finish the current stage; while m_eState is eDEFAULT, this is
                // entry 0.
                float fChargeTime = m_cChargeParam[(int)m_eState].m_fNextChargeTime;

                //最下位のパワーランクだった場合たまるまで時間を減らす
                if(cChara.IsBottomJunkPointRank())
                {
                    // The bottom-rank reduction is applied first, so GetPushChargeTime receives
                    // the already shortened time.
                    fChargeTime -= ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.CHARA_BOTTOM_RANK_CHARGE_PUSH_TIME);
                }

                //成長ステータスによっての減らす時間を調整
                fChargeTime = cChara.m_cStatus.GetPushChargeTime(fChargeTime);

                // When the stage time is reached, CheckState advances the stage. If that lands on
                // eCHARGE_FINISH, CheckState runs again at once so the finish flag, sound, effect
                // and vibration all happen in the same frame. Example: when eCHARGE_NOW completes,
                // the first call moves to eCHARGE_FINISH and adds that entry's power, and the
                // second call sets the finish flag and adds the eCHARGE_FINISH power again.
                if (m_fCurrentTime >= fChargeTime)
                {
                    m_fCurrentTime = 0f;

                    CheckState(ref cChara);

                    if (m_eState == ECHARGE_MODE.eCHARGE_FINISH)
                    {
                        CheckState(ref cChara);
                    }
                }
            }
        }
        //初期化状態の場合
        else if (m_bInitFlag)
        {
            // An ultimate skips charging: the state jumps straight to full charge and the timer
            // never runs. No stage power is added on this path, so m_nAddPower stays 0.
            if(cChara.m_bUltimateFlag)
            {
                m_eState = ECHARGE_MODE.eCHARGE_FINISH;
                m_bChargeFinishFlag = true;
            }


            m_bInitFlag = false;
            m_bStartFlag = true;
        }
    }

    /// <summary>
    /// Without an Animator, the push is carried out here and the character returns to idle. With an
    /// Animator, the attack animation is requested and no push is made here. If the input behaviour
    /// is eINVICIBLE, the push is instead cancelled through Finish and the character cross-fades to
    /// Idle.
    /// </summary>
    public override void Stop(Character cChara)
    {
        SoundManager.StopSE(m_nPushSoundID);

        //Animatorが紐づけられていない場合はアクションを起こす
        if (cChara.m_cAnimator == null)
        {
            CheckObjectPush(ref cChara, m_nAddPower);
            Finish(cChara);
            cChara.m_eState = ECHARA_ANIM_TYPE.eIDLE;
            cChara.CheckState();
        }
        else
        {
            if(cChara.m_cInputBehabior.m_eState != EINPUT_BEHABIOR.eINVICIBLE)
            {
                cChara.m_cAnimator.SetBool("IsAttack", true);
                cChara.m_cAnimator.SetBool("IsCharge", false);
                AIManager.OnAttackAnyone(cChara);
            }
            else
            {
                cChara.m_cAnimator.SetBool("IsAttack", false);
                cChara.m_cAnimator.SetBool("IsCharge", false);
                cChara.m_cAnimator.CrossFade("Idle", 0.25f);

                Finish(cChara);
            }
        }

        // Cleared in every branch so that Update stops advancing the charge.
        m_bStartFlag = false;
    }

    //Animatorに頼らないタイプ
    public override void Action(Character cChara)
    {
        CheckObjectPush(ref cChara, m_nAddPower);
        Finish(cChara);
    }

    /// <summary>
    /// Plays Death when the character is dying, clears the attack and charge bools, ends the
    /// character's charge, resets all charge fields, and stops the charge sound.
    /// </summary>
    public override void Finish(Character cChara)
    {
        //被ダメージ状態の場合のアニメーションを行う
        switch (cChara.m_eState)
        {
            case ECHARA_ANIM_TYPE.eDEATH:
                cChara.m_cAnimator.Play("Death", 0);
                break;

            default:
                break;
        }




        if (cChara.m_cAnimator != null)
        {
            cChara.m_cAnimator.SetBool("IsAttack", false);
            cChara.m_cAnimator.SetBool("IsCharge", false);
        }

        cChara.FinishCharge();

        Reset();

        if(m_nPushSoundID != -1)
        {
            SoundManager.StopSE(m_nPushSoundID);
        }
    }





    #endregion

    /// <summary>
    /// Searches in the same order as the petit push. A pushable normal cube on the tile ahead wins
    /// and ends the call. Otherwise the nearest character in front is pushed if the row behind it
    /// is clear, and everyone in that row is damaged if it is blocked. nPower starts as the
    /// accumulated charge power and gains a status bonus for whichever kind of object is pushed.
    /// </summary>
    void CheckObjectPush(ref Character cChara,int nPower)
    {
        EMOVE_DIRECTION eDir = cChara.m_eDirection;
        Transform tra = cChara.GetSelfTrans();
        Vector3 vPos = tra.localPosition + m_vOffset;



        Vector3 vDir = GlobalParam.vZero;
        BattleUtility.GetDirectionVector(ref vDir, eDir);


        SetFixPos(eDir);

        // The charge ends before any push is attempted, whatever the outcome.
        cChara.FinishCharge();

        SetTileNum(ref vPos, eDir);
        List<NormalCube> lstNormalCubes = TileManager.GetNormalCubes(m_cAddress.x, m_cAddress.y);


        if (lstNormalCubes.Count != 0)
        {
            for (int nNum = 0; nNum < lstNormalCubes.Count; nNum++)
            {
                // Cubes that are moving, not in their default state, refusing this pusher at the
                // current charge stage, or in hit stop or hit-stop lock are skipped.
                if (lstNormalCubes[nNum].m_cMoveAction.IsMove()) continue; //移動中は抜ける
                if (lstNormalCubes[nNum].m_eState != NormalCube.ESTATE.eDEFAULT) continue; //初期化状態じゃなければ抜ける
                if (!lstNormalCubes[nNum].IsPushCube(cChara, m_eState)) continue; //押せない状態の時

                if (lstNormalCubes[nNum].IsHitStop()) continue;
                if (lstNormalCubes[nNum].IsHitStopLock()) continue;

                //成長ステータスの加算
                nPower += cChara.m_cStatus.GetCubePushPower(m_bChargeFinishFlag);

                // A full charge plays the cube's max-charge animation and the max push sound;
                // otherwise the normal cube hit sound plays.
                if (m_bChargeFinishFlag)
                {
                    lstNormalCubes[nNum].PlayMaxChargePushAnimation(eDir);
                    SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_CHARGE_PUSH_MAX, 0);
                }
                else
                {
                    SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ATTACK_CUBE, 0);
                }
                
                // The hit effect handle is kept so that Start can stop it if a new charge begins
                // while it is still playing.
                m_nEffectID_AttackCube = EffectManager.PlayEffect(Effect.EEFFECTID.eID_HIT_CUBE, ref vPos, true, true);

                lstNormalCubes[nNum].StartCubePush(cChara, eDir, m_eState);

                // Example: with m_nAddPower at 3 and a cube status bonus of 1, the cube is pushed
                // with power 4.
                lstNormalCubes[nNum].m_cMoveAction._Test_PushCharaToObject(nPower, eDir, cChara.m_nUuID, ref cChara.m_cAddress);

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
        // Probes 0.25, 0.5 and 0.75 ahead and stops at the first probe that finds any character
        // other than the pusher.
        for (int nNum = 0; nNum < CHECK_COUNT; nNum++)
        {
            SetTargetPos(ref vPlayerPos, eDir);
            lstFrontCharas = TileManager.GetFrontOfCharacter(eDir, ref vPlayerPos, cChara.m_nUuID, OFFSET);
            if (lstFrontCharas.Count != 0) break;
        }




        if(lstFrontCharas.Count == 0)
        {
            return;
        }



        Character pTargetChara = null;

        vPlayerPos = tra.localPosition;
        float fDist = 99f;
        // Nearest candidate by squared distance, excluding the pusher; a squared distance of 99 or
        // more never qualifies.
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
        if (pTargetChara.IsDead()) return;

        if (pTargetChara.m_cObjectMoveAction.IsMove()) return;

        if(pTargetChara.IsCubeHitStopPlaying()) return;

        
        //正面にいるすべてのキャラそ覚える
        m_lstFrontCharas.Clear();
        bool bCanObjectPush = true;
        int nDist = 1;
        m_lstFrontCharas.Add(pTargetChara);
        // Checks the tile nDist steps along vDir from the target's address, for up to s_TileNum_X
        // - 1 steps. It stops on a metal cube, an eNOT_OBJECT tile, a non-falling normal cube or a
        // grounded, unopened respawn box (all of which block the push), and also at a safe area or
        // any of the listed panels (which do not block it). Characters on each scanned tile are
        // collected.
        for (; nDist < TileManager.s_TileNum_X; nDist++)
        {
            ESEARCH_OBJECT_ID targetID = TileManager.GetSearchObjectID(pTargetChara.m_cAddress.x + (int)vDir.x * nDist, pTargetChara.m_cAddress.y + (int)vDir.z * nDist);
            if (targetID == ESEARCH_OBJECT_ID.eMETALCUBE || targetID == ESEARCH_OBJECT_ID.eNOT_OBJECT)
            {
                bCanObjectPush = false;
                break;
            }
            else if (targetID == ESEARCH_OBJECT_ID.eNORMALCUBE)
            {
                lstNormalCubes = TileManager.GetNormalCubes(pTargetChara.m_cAddress.x + (int)vDir.x*nDist, pTargetChara.m_cAddress.y + (int)vDir.z * nDist);
                for (int nCnt = 0; nCnt < lstNormalCubes.Count; nCnt++)
                {
                    if (!lstNormalCubes[nCnt].IsFall())
                    {
                        bCanObjectPush = false;
                    }
                }
            }
            else if(targetID == ESEARCH_OBJECT_ID.eRESPAWN_BOX)
            {
                ResponseBoxController pResponseBox = TileManager.GetResponseBox(pTargetChara.m_cAddress.x + (int)vDir.x * nDist, pTargetChara.m_cAddress.y + (int)vDir.z * nDist);
                //落下中でなくて普通に乗っており開いていないものは押せない
                if (pResponseBox && pResponseBox.IsGround() && !pResponseBox.IsOpend())
                {
                    bCanObjectPush = false;
                }
            }


            if (targetID == ESEARCH_OBJECT_ID.ePLAYER || targetID == ESEARCH_OBJECT_ID.eENEMY)
            {
                List<Character> pCharas;
                pCharas = PlayerManager.GetCharacter(pTargetChara.m_cAddress.x + (int)vDir.x * nDist, pTargetChara.m_cAddress.y + (int)vDir.z * nDist);

                for(int nCnt = 0;nCnt < pCharas.Count;nCnt++)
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
        

        // When the row is blocked, nobody is pushed. Each collected character starts its damage
        // action for DAMAGE_TIME instead, and no status bonus is added.
        if (!bCanObjectPush)
        {
            //キャラにダメージを与える
            for (int nCnt = 0; nCnt < m_lstFrontCharas.Count; nCnt++)
            {
                m_lstFrontCharas[nCnt].m_cActions[(int)EPLAYER_ACTION.eDAMAGE].Start(m_lstFrontCharas[nCnt],DAMAGE_TIME);
            }

            SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ATTACK_DOLL, 0);
            return;
        }

        // The character status bonus is added only once the character push is certain to happen.
        nPower += cChara.m_cStatus.GetCharaPushPower(m_bChargeFinishFlag);

        SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_ATTACK_DOLL, 0);

        m_nEffectID_AttackDoll = EffectManager.PlayEffect(Effect.EEFFECTID.eID_HIT_DOLL, ref vPos, true, true);

        // StartCharaPush receives the charge stage, while the actual movement is driven by nPower.
        pTargetChara.StartCharaPush(cChara, eDir, m_eState);

        pTargetChara.m_cObjectMoveAction._Test_PushCharaToObject(nPower, eDir, cChara.m_nUuID, ref cChara.m_cAddress);

        m_lstFrontCharas.Clear();
    }

    /// <summary>
    /// Replays a reserved press for human players only. Once the character's base layer is in, or
    /// blending to, Idle or Run, and ScrapDollInputManager reports the push button for its pad, the
    /// state is forced to eNONE and Start runs. The state has to be forced because Start begins a
    /// charge only from eNONE. For CPU players, the reserve flag stays set.
    /// </summary>
    void CheckReserve(ref Character cChara)
    {
        if(m_bReserveFlag
            && !m_bStartFlag
            && !PlayerManager.IsCpuMode(cChara.m_ePlayerNo))
        {
            int nStateHash = cChara.m_cAnimator.GetCurrentAnimatorStateInfo(0).shortNameHash;
            int nNextHash = cChara.m_cAnimator.GetNextAnimatorStateInfo(0).shortNameHash;

            if(nStateHash == Animator.StringToHash("Idle")
                || nStateHash == Animator.StringToHash("Run")
                || nNextHash == Animator.StringToHash("Idle")
                || nNextHash == Animator.StringToHash("Run"))
            {
                if(ScrapDollInputManager.IsObjectPushButton(cChara.m_eGamePadIndex))
                {
                    m_eState = ECHARGE_MODE.eNONE;
                    Start(cChara);
                    m_bReserveFlag = false;
                }
            }
        }
    }

    /// <summary>
    /// Rounds a point 0.7 past the character along the facing axis to a tile address; an unmatched
    /// direction keeps the previous m_cAddress.
    /// </summary>
    void SetTileNum(ref Vector3 vPos,EMOVE_DIRECTION eDir)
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
    /// Moves the probe point CHECK_DIST along the facing axis, in place; an unmatched direction
    /// leaves the point unchanged.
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

    /// <summary>
    /// Advances one charge stage and then adds the m_nAddPushPower of the entry that m_eState now
    /// holds. eDEFAULT starts the charge pose and the character's charge, eCHARGE_NOW moves to
    /// eCHARGE_FINISH, and eCHARGE_FINISH sets the finish flag, plays the finish sound and vibrates
    /// the pad for human players.
    /// </summary>
    private void CheckState(ref Character cChara)
    {
        
        Transform tra = cChara.transform;
        Vector3 v = m_vOffset;

        //通常のチャージ状態ならば
        switch (m_eState)
        {
            case ECHARGE_MODE.eDEFAULT:

                // Without an Animator, the charge state is set directly, but only if there is also
                // no state manager. With an Animator, IsCharge is set only from Idle or Run.
                if(cChara.m_cAnimator == null)
                {
                    if (cChara.m_cStateManager == null)
                    {
                        cChara.m_eState = ECHARA_ANIM_TYPE.eATTACK_CHARGE;
                        cChara.CheckState();
                    }
                }
                else
                {
                    if(cChara.m_eState == ECHARA_ANIM_TYPE.eIDLE || cChara.m_eState == ECHARA_ANIM_TYPE.eRUN)
                    {
                        cChara.m_cAnimator.SetBool("IsCharge", true);
                    }
                }


                cChara.StartCharge();
                
                // PlayChargeEffect reads m_eState, so calling it before SetState plays the
                // eDEFAULT effect. In the eCHARGE_NOW case it runs after SetState and plays the
                // finish effect.
                PlayChargeEffect(ref tra, ref v);
                SetState(ECHARGE_MODE.eCHARGE_NOW);

                if(m_nPushSoundID != -1)
                {
                    SoundManager.StopSE(m_nPushSoundID);
                }
                // Runs after SetState, so this is the sound of the eCHARGE_NOW entry.
                m_nPushSoundID = SoundManager.PlaySE(m_cChargeParam[(int)m_eState].m_eSoundID, 0);

                break;


            case ECHARGE_MODE.eCHARGE_NOW:

                SetState(ECHARGE_MODE.eCHARGE_FINISH);
                PlayChargeEffect(ref tra, ref v);
                break;

            case ECHARGE_MODE.eCHARGE_FINISH:

                m_bChargeFinishFlag = true;

                if(m_nPushSoundID != -1)
                {
                    SoundManager.StopSE(m_nPushSoundID);
                }

                SoundManager.PlaySE(m_cChargeParam[(int)m_eState].m_eSoundID,0);
                PlayChargeEffect(ref tra, ref v);

                if(!PlayerManager.IsCpuMode(cChara.m_ePlayerNo))
                {
                    VibrationManager.EasyPlayVibration(InputVib.EVIBRATION_ID.eID_CHARGE_PUSH_FINISH,cChara.m_eGamePadIndex, true);
                }

                break;

            default:
                break;
        }

        // Example: a step from eDEFAULT adds the power of the eCHARGE_NOW entry.
        m_nAddPower += m_cChargeParam[(int)m_eState].m_nAddPushPower;
    }

    private void SetState(ECHARGE_MODE eState)
    {
        m_eState = eState;
    }

    public ECHARGE_MODE GetChargeState()
    {
        return m_eState;
    }

    /// <summary>
    /// Stops the previously held charge effect before playing the current stage's effect, attached
    /// to the transform at the given offset, so this class holds at most one charge effect.
    /// </summary>
    private void PlayChargeEffect(ref Transform cTra, ref Vector3 vOffset)
    {
        if (m_nEffectID_01 != -1)
        {
            EffectManager.StopEffect(ref m_nEffectID_01);
        }

        m_nEffectID_01 = EffectManager.PlayEffect(m_eChargeEffectID[(int)m_eState], ref cTra, ref vOffset, true, true);
    }

    private void EffectChacker()
    {
        if(m_nEffectID_01 != -1)
        {
            EffectManager.StopEffect(ref m_nEffectID_01);
        }
    }

    /// <summary>
    /// Fills three probe points 0.2 ahead of the character, spread by -0.25, 0 and +0.25 across the
    /// facing axis; an unmatched direction keeps the previous values.
    /// </summary>
    private void SetFixPos(EMOVE_DIRECTION eDir)
    {
        switch (eDir)
        {
            case EMOVE_DIRECTION.eMIN:

                m_vFixPos[0].z = CHECK_DIST;
                m_vFixPos[1].z = 0f;
                m_vFixPos[2].z = -CHECK_DIST;
                for(int nNum = 0;nNum < m_vFixPos.Length;nNum++)
                {
                    m_vFixPos[nNum].x = 0.2f;
                }

                break;

            case EMOVE_DIRECTION.eLEFT:

                m_vFixPos[0].z = CHECK_DIST;
                m_vFixPos[1].z = 0f;
                m_vFixPos[2].z = -CHECK_DIST;
                for (int nNum = 0; nNum < m_vFixPos.Length; nNum++)
                {
                    m_vFixPos[nNum].x = -0.2f;
                }

                break;

            case EMOVE_DIRECTION.eTOP:

                m_vFixPos[0].x = CHECK_DIST;
                m_vFixPos[1].x = 0f;
                m_vFixPos[2].x = -CHECK_DIST;

                for (int nNum = 0; nNum < m_vFixPos.Length; nNum++)
                {
                    m_vFixPos[nNum].z = 0.2f;
                }

                break;

            case EMOVE_DIRECTION.eBOTTOM:

                m_vFixPos[0].x = CHECK_DIST;
                m_vFixPos[1].x = 0f;
                m_vFixPos[2].x = -CHECK_DIST;
                for (int nNum = 0; nNum < m_vFixPos.Length; nNum++)
                {
                    m_vFixPos[nNum].z = -0.2f;
                }

                break;

            default:
                break;
        }
    }

    #region リセット関数

    /// <summary>
    /// Returns every charge field to its idle value so the next Start begins from eNONE. The
    /// reserve flag and the sound handle are left as they are.
    /// </summary>
    private void Reset()
    {
        EffectChacker();
        m_nAddPower = 0;
        m_bChargeFinishFlag = false;
        m_bStartFlag = false;
        m_bInitFlag = false;
        m_fCurrentTime = 0;
        m_eState = ECHARGE_MODE.eNONE;
    }

    #endregion

    /// <summary>
    /// Performs the same calculation as Update's stage time, but also works between pushes: eNONE
    /// (-1) is shifted to index 0, so the value reported while idle is the first stage's time.
    /// </summary>
    public float GetChargeTime(Character cChara)
    {
        int nIndex = (int)m_eState;
        if(nIndex == -1)
        {
            nIndex += 1;
        }

        float fChargeTime = m_cChargeParam[nIndex].m_fNextChargeTime;

        //最下位のパワーランクだった場合たまるまで時間を減らす
        if (cChara.IsBottomJunkPointRank())
        {
            fChargeTime -= ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.CHARA_BOTTOM_RANK_CHARGE_PUSH_TIME);
        }

        //成長ステータスによっての減らす時間を調整
        fChargeTime = cChara.m_cStatus.GetPushChargeTime(fChargeTime);

        return fChargeTime;
    }

    public float GetCurrentChargeTime()
    {
        return m_fCurrentTime;
    }

    /// <summary>
    /// The values double as indices into the per-stage arrays. eNONE is -1, which lies outside
    /// them, and eMAX gives their length.
    /// </summary>
    public enum ECHARGE_MODE
    {
        eNONE = -1,
        eDEFAULT,
        eCHARGE_NOW,
        eCHARGE_FINISH,
        eMAX,

    }
}
