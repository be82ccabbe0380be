/*
 * Tracks one boss leg or one half of the boss body: its grid address, open/close animation state,
 * breakage, panel renderers and effect handles. Legs are set up by the constructor and body halves
 * by InitializeBody. Update then recomputes the grid address from the transform. While the move
 * flag is on, it sweeps the leg's travel for cubes and characters to destroy or kill, and it
 * advances the open/close state once the legacy Animation clip finishes. PushAttack and TailAttack
 * choose which hit sweep runs, ChangeMoveFlag opens and closes the movement window, and
 * CheckDestroy, Destroy and Resurrect drive breakage. The two body halves share state: open, close
 * and attack-marker changes on one half are copied onto its partner, fetched from the boss.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 足のデータ
/// </summary>
[System.Serializable]
public class LegData
{
    /// <summary>
    /// Indexes m_aPanelRenderers, so eMAX sets the array length. Legs fill only the eNORMAL and
    /// eDAMAGE slots, while body halves fill all five slots from eNORMAL to eNONE_01.
    /// </summary>
    public enum EPANEL_STATE
    {
        eUNDEFINE = -1,

        eNORMAL,
        eDAMAGE,
        eSTUN,
        eNONE,
        eNONE_01,

        eMAX
    }

    /// <summary>
    /// Open/close cycle. Open sets eOPEN, Update moves eOPEN to eOPENED once the open clip reaches
    /// normalizedTime 1, Close sets eCLOSE, and Update moves eCLOSE back to eIDLE when the close
    /// clip ends.
    /// </summary>
    public enum ESTATE
    {
        eIDLE,
        eOPEN,
        eOPENED,
        eCLOSE,
    }

    private BossCharacter m_cBoss;
    private Transform m_cTra;
    public Animation m_cAnimation;
    /// <summary>
    /// State of the clip most recently started by Open or Close. It is cleared to null when a close
    /// finishes, and Update, GetNormalizeTime and IsPlaying treat null as "no clip running".
    /// </summary>
    private AnimationState m_cAnimationState;

    /// <summary>
    /// Set to the leg type's enum value plus one by both initializers.
    /// </summary>
    public int m_nLayerIndex;
    public string m_strOpenName = string.Empty;
    public string m_strCloseName = string.Empty;

    // アニメーションTime
    public Animator m_cAnimator;
    /// <summary>
    /// Animator state hash cross-faded by PushAttack; it stays -1 until SetPushHash is called.
    /// </summary>
    public int m_nPushHash = -1;
    /// <summary>
    /// Animator state hash cross-faded by TailAttack; it stays -1 until SetTailHash is called.
    /// </summary>
    public int m_nTailHash = -1;

    /// <summary>
    /// Grid cell under the leg, with x from the rounded world x and y from the rounded world z,
    /// plus one when m_bFaceFlag is set.
    /// </summary>
    public FieldAddress m_cAddress = new FieldAddress();
    /// <summary>
    /// Only x and z are written, by UpdateAddress, which first copies the previous values into
    /// m_vBeforePos so the pair spans the last frame's movement.
    /// </summary>
    public Vector3 m_vPos = GlobalParam.vZero;
    public Vector3 m_vBeforePos = GlobalParam.vZero;
    /// <summary>
    /// Set by Destroy and cleared by Resurrect and Reset. A broken leg neither opens nor shoots
    /// cubes, but a broken body half is treated as unbroken while the boss face is not broken.
    /// </summary>
    private bool m_bBreakFlag;

    /// <summary>
    /// True while any of the tile-warning effects started by the PlayTileEffect methods is
    /// considered active. IsPlaying and Destroy read it.
    /// </summary>
    public bool m_bPlayFlag;
    /// <summary>
    /// Set for the two body halves. It adds one to the address row, keeps the effect node from
    /// following the transform, and turns on the mirroring of state to the partner half.
    /// </summary>
    private bool m_bFaceFlag;

    private ESTATE m_eState;  // 状態

    // 尻尾のアドレス
    public FieldAddress m_cTailAddress = new FieldAddress();
    /// <summary>
    /// Used by the tile-effect methods as a column range: x is the first column offset and y is the
    /// exclusive end offset.
    /// </summary>
    public FieldAddress m_cPanchAddress = new FieldAddress();

    // 足のUnique ID
    public BossEnum.ELEG_TYPE m_eLegType = BossEnum.ELEG_TYPE.eNONE;
    /// <summary>
    /// Which sweep direction TailAttack assigns. The constructor sets it to eLEFT for the left
    /// front leg and to eMIN for the right front leg, and leaves eNONE for all other types.
    /// </summary>
    public EMOVE_DIRECTION m_eMoveType = EMOVE_DIRECTION.eNONE;
    /// <summary>
    /// Toggled by ChangeMoveFlag. While true, UpdateInvokerChara samples the path between the last
    /// two positions every frame.
    /// </summary>
    public bool m_bMoveFlag = false;
    /// <summary>
    /// One-shot request for the final tail sweep. ChangeMoveFlag sets it when the move flag turns
    /// off, and UpdateInvokerChara consumes it on its next run.
    /// </summary>
    public bool m_bLastLeg = false;

    /// <summary>
    /// Chosen by PushAttack (eBOTTOM, which gives the punch hit check) or by TailAttack (eMIN or
    /// eLEFT, which gives the tail check).
    /// </summary>
    public EMOVE_DIRECTION m_eMoveDirection = EMOVE_DIRECTION.eNONE;

    // エフェクトノード
    private Transform m_cEffectNodeTransform;

    // 固定位置
    public FixPos m_cFixPos = new FixPos();

    // 振動を与えるキャラクター
    public List<Character> m_lstInvokeChara = new List<Character>();

    // ダメージ時のエフェクトハンドル
    private int m_nDamageEffectHandle = -1;

    // ダメージ時の煙エフェクト
    private int m_nDamageSmokeEffectHandle = -1;

    // 攻撃予兆エフェクトのハンドル
    private int m_nAttackMarkEffectHandle = -1;

    // 足の種類に応じてパネルの変化
    private SkinnedMeshRenderer[] m_aPanelRenderers = new SkinnedMeshRenderer[(int)EPANEL_STATE.eMAX];

    /// <summary>
    /// コンストラクタ
    /// </summary>
    /// <param name="cObj">親オブジェクト</param>
    public LegData(GameObject cObj, BossCharacter cBoss, ref Animator cAnimator, FixPos cFixPos, GameObject cEffectNode, string strOpenName, string strCloseName, BossEnum.ELEG_TYPE eType, string strNodeName = "")
    {
        // The leg reads and writes the boss's other LegData objects through this reference, so it
        // must be the boss that owns both body halves.
        m_cBoss = cBoss;
        m_cTra = cObj.transform;
        m_cAnimator = cAnimator;
        m_cEffectNodeTransform = cEffectNode.transform;
        m_cFixPos = cFixPos;
        m_strOpenName = strOpenName;
        m_strCloseName = strCloseName;
        m_eLegType = eType;
        // Layer index is the leg type's enum value plus one.
        m_nLayerIndex = (int)m_eLegType + 1;

        // デフォルトでAnimationコンポーネントをもってるゲームオブジェクト
        {
            // A single Animation in the hierarchy is used directly. When there are several, the
            // one whose GameObject name equals strNodeName is chosen; if more than one matches,
            // the last match in the list wins.
            Animation[] aAnimations = cObj.GetComponentsInChildren<Animation>();
            if ( aAnimations.Length == 1 )
            {
                m_cAnimation = aAnimations[0];
            }
            else
            {
                for( int i = 0; i < aAnimations.Length; ++i)
                {
                    if ( aAnimations[i].gameObject.name == strNodeName )
                    {
                        m_cAnimation = aAnimations[i];
                    }
                }
            }
        }

        // 体に属するなら向きを変える
        if(m_eLegType == BossEnum.ELEG_TYPE.eBODY_LEFT ||
           m_eLegType == BossEnum.ELEG_TYPE.eBODY_RIGHT)
        {
            // Body types are marked here, so the address row below gets the +1 offset.
            m_bFaceFlag = true;
        }

        if (m_bFaceFlag)
        {
            // Rounded world x and z become the grid column and row; for example, position (3.4, 0,
            // 6.6) gives (3, 8) for a body half and (3, 7) otherwise.
            m_cAddress.Set(BattleUtility.RoundToInt(m_cTra.position.x), BattleUtility.RoundToInt(m_cTra.position.z) + 1);
        }
        else
        { 
            m_cAddress.Set(BattleUtility.RoundToInt(m_cTra.position.x), BattleUtility.RoundToInt(m_cTra.position.z));
        }

        if (m_eLegType == BossEnum.ELEG_TYPE.eLEFT_FRONT)
        {
            // The left front leg's tail range is offsets -5 through 1 (7 columns); its punch area
            // is 1 column by 4 rows.
            m_cTailAddress.Set(-5, 2);
            m_cPanchAddress.Set(1, 4);
            m_eMoveType = EMOVE_DIRECTION.eLEFT;
        }
        else if(m_eLegType == BossEnum.ELEG_TYPE.eRIGHT_FRONT)
        {
            // The right front leg's tail range is offsets -1 through 5 (7 columns).
            m_cTailAddress.Set(-1, 6);
            m_cPanchAddress.Set(1, 4);
            m_eMoveType = EMOVE_DIRECTION.eMIN;
        }
        else if(m_eLegType == BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT ||
                m_eLegType == BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT)
        {
            // Back legs have a 2-column by 4-row punch area and keep the default tail address and
            // eNONE move type.
            m_cPanchAddress.Set(2, 4);
        }
        else if (m_eLegType == BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT ||
                 m_eLegType == BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT)
        {
            m_cPanchAddress.Set(2, 4);
        }

        // パネルのレンダラーを取得
        switch(m_eLegType)
        {
            // 左足の場合
            case BossEnum.ELEG_TYPE.eLEFT_FRONT:
                {
                    // Each of the six leg types fetches its normal panel into slot 0 and its
                    // damaged panel into slot 1 by mesh name.
                    m_aPanelRenderers[0] = cBoss.GetMeshRenderer("foot_l_1_0");
                    m_aPanelRenderers[1] = cBoss.GetMeshRenderer("foot_l_1_1");
                }
                break;
            case BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT:
                {
                    m_aPanelRenderers[0] = cBoss.GetMeshRenderer("foot_l_2_0");
                    m_aPanelRenderers[1] = cBoss.GetMeshRenderer("foot_l_2_1");
                }
                break;
            case BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT:
                {
                    m_aPanelRenderers[0] = cBoss.GetMeshRenderer("foot_l_3_0");
                    m_aPanelRenderers[1] = cBoss.GetMeshRenderer("foot_l_3_1");
                }
                break;
            // 右足の場合
            case BossEnum.ELEG_TYPE.eRIGHT_FRONT:
                {
                    m_aPanelRenderers[0] = cBoss.GetMeshRenderer("foot_r_1_0");
                    m_aPanelRenderers[1] = cBoss.GetMeshRenderer("foot_r_1_1");
                }
                break;
            case BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT:
                {
                    m_aPanelRenderers[0] = cBoss.GetMeshRenderer("foot_r_3_0");
                    m_aPanelRenderers[1] = cBoss.GetMeshRenderer("foot_r_3_1");
                }
                break;
            case BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT:
                {
                    m_aPanelRenderers[0] = cBoss.GetMeshRenderer("foot_r_2_0");
                    m_aPanelRenderers[1] = cBoss.GetMeshRenderer("foot_r_2_1");
                }
                break;

        }
        // The leg starts showing the normal panel with the damaged panel hidden.
        m_aPanelRenderers[(int)EPANEL_STATE.eNORMAL].enabled = true;
        m_aPanelRenderers[(int)EPANEL_STATE.eDAMAGE].enabled = false;

        // 足は初期状態
        m_eState = ESTATE.eIDLE;
    }

    /// <summary>
    /// 体用コンストラクタ
    /// </summary>
    public void InitializeBody(GameObject cObj, BossCharacter cBoss, ref Animator cAnimator, FixPos cFixPos, GameObject cEffectNode, string strOpenName, string strCloseName, BossEnum.ELEG_TYPE eType, string strNodeName = "")
    {
        // Re-initializes this object as a body half. Unlike the constructor it always uses the +1
        // row offset and sets the face flag at the end, and it leaves the tail and punch addresses
        // and move type unchanged.
        m_cBoss = cBoss;
        m_cTra = cObj.transform;
        // The address is computed here from the raw transform position; later UpdateAddress calls
        // add the FixPos offset.
        m_cAddress.Set(BattleUtility.RoundToInt(m_cTra.position.x), BattleUtility.RoundToInt(m_cTra.position.z) + 1);
        m_cAnimator = cAnimator;
        m_cEffectNodeTransform = cEffectNode.transform;
        m_cFixPos = cFixPos;
        m_strOpenName = strOpenName;
        m_strCloseName = strCloseName;
        m_eLegType = eType;
        m_nLayerIndex = (int)m_eLegType + 1;


        // デフォルトでAnimationコンポーネントをもってるゲームオブジェクト
        {
            Animation[] aAnimations = cObj.GetComponentsInChildren<Animation>();
            if (aAnimations.Length == 1)
            {
                m_cAnimation = aAnimations[0];
            }
            else
            {
                for (int i = 0; i < aAnimations.Length; ++i)
                {
                    if (aAnimations[i].gameObject.name == strNodeName)
                    {
                        m_cAnimation = aAnimations[i];
                    }
                }
            }
        }


        // パネルのレンダラーを取得
        m_aPanelRenderers = new SkinnedMeshRenderer[(int)EPANEL_STATE.eMAX];
        m_aPanelRenderers[0] = m_cBoss.GetMeshRenderer("face_0");
        m_aPanelRenderers[1] = m_cBoss.GetMeshRenderer("face_1");
        m_aPanelRenderers[2] = m_cBoss.GetMeshRenderer("face_2");
        m_aPanelRenderers[3] = m_cBoss.GetMeshRenderer("face_3");
        m_aPanelRenderers[4] = m_cBoss.GetMeshRenderer("face_4");

        // Only face_0 is shown at first. The loop hides slots 1 to 4, and every slot must have a
        // renderer for that loop to run.
        m_aPanelRenderers[0].enabled = true;
        for (int i=1; i< m_aPanelRenderers.Length; ++i)
        {
            m_aPanelRenderers[i].enabled = false;
        }

        m_bFaceFlag = true;
        // 足は初期状態
        m_eState = ESTATE.eIDLE;
    }

    public void SetPushHash(int nHash)
    {
        m_nPushHash = nHash;
    }

    public void SetTailHash(int nHash)
    {
        m_nTailHash = nHash;
    }

    /// <summary>
    /// 更新
    /// </summary>
    public void Update()
    {
        // The address update has to run first so that m_vBeforePos and m_vPos hold this frame's
        // movement before UpdateInvokerChara samples it.
        UpdateAddress();
        UpdateInvokerChara();
        UpdateInfo();
        // Transitions happen only when a clip is running and has reached its end (normalizedTime 1
        // or more); an idle leg is never changed here.
        if (m_eState != ESTATE.eIDLE && m_cAnimationState != null && m_cAnimationState.normalizedTime >= 1.0f) 
        {
            // オープン状態に変更
            if ( m_eState == ESTATE.eOPEN )
            {
                // For body halves the partner is also set to eOPENED. Only the half whose Open
                // call started the clip is given an animation state by that call, so the partner's
                // state would otherwise not advance.
                m_eState = ESTATE.eOPENED;

                // 体に属する場合はひっくり返す
                if(m_bFaceFlag)
                {
                    if(m_eLegType == BossEnum.ELEG_TYPE.eBODY_LEFT)
                    {
                        LegData cRight = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_RIGHT);
                        cRight.m_eState = ESTATE.eOPENED;
                    }
                    else
                    {
                        LegData cLeft = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_LEFT);
                        cLeft.m_eState = ESTATE.eOPENED;
                    }
                }
            }
            // 何もしない状態に変更
            if(m_eState == ESTATE.eCLOSE)
            {
                // Stopping the clip and nulling the state makes GetNormalizeTime return -1 and
                // lets IsPlaying report false once no tile effect is playing.
                m_cAnimation.Stop();
                m_eState = ESTATE.eIDLE;
                m_cAnimationState = null;


                // 体に属する場合はひっくり返す
                if (m_bFaceFlag)
                {
                    if (m_eLegType == BossEnum.ELEG_TYPE.eBODY_LEFT)
                    {
                        LegData cRight = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_RIGHT);
                        cRight.m_eState = ESTATE.eIDLE;
                    }
                    else
                    {
                        LegData cLeft = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_LEFT);
                        cLeft.m_eState = ESTATE.eIDLE;
                    }
                }
            }
        }
    }
    
    /// <summary>
    /// アドレスの更新
    /// </summary>
    public void UpdateAddress()
    {
        // The FixPos offset shifts the sampled point in x and z. The -1.5 vertical offset only
        // affects where the effect node is placed, because m_vPos stores x and z alone.
        Vector3 cVec = m_cTra.position + new Vector3(m_cFixPos.fX , -1.5f, m_cFixPos.fZ);
        m_cAddress.x = BattleUtility.RoundToInt(cVec.x);


        
        if (m_bFaceFlag)
        {
            // Body halves add one to the row, matching the initializers; for example, an offset z
            // of 6.2 gives row 7.
            m_cAddress.y = BattleUtility.RoundToInt(cVec.z) + 1;
        }
        else
        {
            m_cAddress.y = BattleUtility.RoundToInt(cVec.z);
        }

        // The previous x and z are kept so UpdateInvokerChara can interpolate the path the leg
        // moved along this frame.
        m_vBeforePos.x = m_vPos.x;
        m_vBeforePos.z = m_vPos.z;
        m_vPos.x = cVec.x;
        m_vPos.z = cVec.z;


        // エフェクトノードを移動
        if(!m_bFaceFlag)
        {
             // Leg effect nodes follow the leg's offset position; a body half's effect node is
             // left where it is.
             m_cEffectNodeTransform.position = cVec;
        }
    }

    /// <summary>
    /// 揺れの更新
    /// </summary>
    public void UpdateInvokerChara()
    {
        if(m_bMoveFlag)
        {
            Vector3 cTemp = GlobalParam.vZero;
            BattleUtility.GetDirectionVector(ref cTemp, m_eMoveDirection);           
            FieldAddress cAddress = new FieldAddress();

            Vector3 vAmount = m_vPos - m_vBeforePos;
            Vector3 vCheckPos = m_vPos;
            int nBeforeX = m_cAddress.x;

            // The frame's movement is sampled at steps of 0.05 from the old position to the new
            // one, about twenty samples. This way a fast leg still hits every cell it passes
            // through, not just the cell it lands on.
            for (float i = 0.0f; i <= 1.0f; i += 0.05f)
            {
                vCheckPos = Vector3.Lerp(m_vBeforePos, m_vPos, i);
                // eBOTTOM (set by PushAttack) checks the single cell under each sample; eMIN and
                // eLEFT (set by TailAttack) check rows 4 and 5 in the sample's column.
                if (m_eMoveDirection == EMOVE_DIRECTION.eBOTTOM)
                {
                    CheckHitPanchAttack(ref cAddress, ref vCheckPos);
                }
                else if(m_eMoveDirection == EMOVE_DIRECTION.eMIN ||
                        m_eMoveDirection == EMOVE_DIRECTION.eLEFT)
                {
                    CheckHitTailAttack(ref cAddress, ref vCheckPos);
                }
            }

        }
        else if(m_eMoveDirection == EMOVE_DIRECTION.eMIN ||
                m_eMoveDirection == EMOVE_DIRECTION.eLEFT)
        {
            // Runs once after the move window closes. ChangeMoveFlag set m_bLastLeg, and it is
            // cleared here so the sweep below happens a single time.
            if(m_bLastLeg)
            {
                m_bLastLeg = false;
                // 当たり判定
                FieldAddress cAddress = new FieldAddress();

                int addX = 0;

                // 番兵
                if (m_eMoveDirection == EMOVE_DIRECTION.eMIN)
                {
                    // eMIN sweeps the two columns to the right of the leg and eLEFT sweeps the two
                    // to the left.
                    addX = 1 ;
                }
                else if (m_eMoveDirection == EMOVE_DIRECTION.eLEFT)
                {
                    addX = -1;
                }

                // Covers rows 4 and 5, at one and two columns from the leg; for example, a leg at
                // column 3 moving eLEFT checks columns 2 and 1, four cells in all.
                for (int i=0; i < 2; ++i)
                {
                    for (int j=1; j<3; ++j)
                    {
                        int nCheckX = m_cAddress.x + (j * addX);
                        int nCheckZ = 4 + i;
                        cAddress.Set(nCheckX, nCheckZ);
                        var cCube = TileManager.GetNormalCube(nCheckX, nCheckZ);
                        if(cCube != null)
                        {
                            // キューブが発射状態だった場合
                            if (cCube.GetState() == NormalCube.ESTATE.eDEFAULT)
                            {
                                // 頑強キューブの場合
                                if (cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
                                {
                                    MyBlock cBlock = cCube as MyBlock;
                                    cBlock.SetForceDestroy();
                                }
                                cCube.DestroyCube(true);
                            }
                        }

                        // A character is killed only if it is alive, not dead, not invincible, not
                        // in a cube hit stop and not being pulled along by a moving cube. Any one
                        // of these conditions skips it.
                        List<Character> lstCharacters = PlayerManager.GetCharacter(nCheckX, nCheckZ);
                        for (int k = 0; k < lstCharacters.Count; ++k)
                        {
                            if (!lstCharacters[k].m_bIsAliveFlag)
                            {
                                continue;
                            }

                            if (lstCharacters[k].IsDead())
                            {
                                continue;
                            }

                            if(lstCharacters[k].m_bInvincibleFlag)
                            {
                                continue;
                            }

                            if (lstCharacters[k].IsCubeHitStopPlaying())
                            {
                                continue;
                            }

                            if (lstCharacters[k].IsMovingCubeAdsorb())
                            {
                                continue;
                            }

                            lstCharacters[k].DeathFunc();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// 攻撃の当たり判定(突き)
    /// </summary>
    /// <param name="cAddress"></param>
    /// <param name="vCheckPos"></param>
    void CheckHitPanchAttack(ref FieldAddress cAddress ,ref Vector3 vCheckPos)
    {
        // Punch check on one cell: the sample position is rounded to a column and row, then the
        // same cube-destroy and kill rules as the tail sweep are applied.
        int nCheckX = BattleUtility.RoundToInt(vCheckPos.x);
        int nCheckZ = BattleUtility.RoundToInt(vCheckPos.z);
        cAddress.Set(nCheckX, nCheckZ);
        var cCube = TileManager.GetNormalCube(nCheckX, nCheckZ);
        if (cCube != null)
        {
            // キューブが発射状態だった場合
            if (cCube.GetState() == NormalCube.ESTATE.eDEFAULT)
            {
                // 頑強キューブの場合
                if (cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
                {
                    MyBlock cBlock = cCube as MyBlock;
                    cBlock.SetForceDestroy();
                }
                cCube.DestroyCube(true);
            }
        }

        List<Character> lstCharacters = PlayerManager.GetCharacter(nCheckX, nCheckZ);
        for (int k = 0; k < lstCharacters.Count; ++k)
        {
            if (!lstCharacters[k].m_bIsAliveFlag)
            {
                continue;
            }

            if (lstCharacters[k].IsDead())
            {
                continue;
            }

            if (lstCharacters[k].m_bInvincibleFlag)
            {
                continue;
            }

            if (lstCharacters[k].IsCubeHitStopPlaying())
            {
                continue;
            }

            if (lstCharacters[k].IsMovingCubeAdsorb())
            {
                continue;
            }

            lstCharacters[k].DeathFunc();
        }
    }


    /// <summary>
    /// 攻撃の当たり判定(アーム)
    /// </summary>
    /// <param name="cAddress"></param>
    /// <param name="vCheckPos"></param>
    void CheckHitTailAttack(ref FieldAddress cAddress, ref Vector3 vCheckPos)
    {
        // Tail check in the sample's rounded column, always on rows 4 and 5, whatever the leg's
        // own row is.
        int nCheckX = BattleUtility.RoundToInt(vCheckPos.x);
        for (int i = 0; i < 2; ++i)
        {
            int nCheckZ = 4 + i;
            cAddress.Set(nCheckX, nCheckZ);

            var cCube = TileManager.GetNormalCube(nCheckX, nCheckZ);
            if (cCube != null)
            {
                // キューブが発射状態だった場合
                if (cCube.GetState() == NormalCube.ESTATE.eDEFAULT)
                {
                    // 頑強キューブの場合
                    if (cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
                    {
                        MyBlock cBlock = cCube as MyBlock;
                        cBlock.SetForceDestroy();
                    }
                    cCube.DestroyCube(true);
                }
            }

            List<Character> lstCharacters = PlayerManager.GetCharacter(nCheckX, nCheckZ);

            // Each character in the cell must pass every filter below before DeathFunc is called.
            for (int k = 0; k < lstCharacters.Count; ++k)
            {
                if (!lstCharacters[k].m_bIsAliveFlag)
                {
                    continue;
                }
                if(lstCharacters[k].IsDead())
                {
                    continue;
                }

                if(lstCharacters[k].m_bInvincibleFlag)
                {
                    continue;
                }

                if (lstCharacters[k].IsCubeHitStopPlaying())
                {
                    continue;
                }

                if (lstCharacters[k].IsMovingCubeAdsorb())
                {
                    continue;
                }

                lstCharacters[k].DeathFunc();
            }

        }
    }

    /// <summary>
    /// 揺れの発生者
    /// </summary>
    public void UpdateInfo()
    {
    }

    /// <summary>
    /// パネル演出 For Shot
    /// </summary>
    public void PlayTileEffect_ShotCube()
    {
        // Marks every cell from the leg's row down to row 0 in its column, so a leg at row 5
        // lights 6 cells. StopTileEffect_ShotCube walks the same cells.
        m_bPlayFlag = true;
        FieldAddress cAddress = new FieldAddress(m_cAddress.x, m_cAddress.y);
        Color cColor = Color.red;
        for (int i=m_cAddress.y; i>=0; --i)
        {
            cAddress.y = i;
            TileManager.PlayTileEffect(TileObject.EREQUEST_ID.eBOSS, ref cAddress, ref cColor, true, true);
        }
    }

    /// <summary>
    /// Stop
    /// </summary>
    public void StopTileEffect_ShotCube()
    {
        m_bPlayFlag = false;
        FieldAddress cAddress = new FieldAddress(m_cAddress.x, m_cAddress.y);
        for (int i = m_cAddress.y; i >= 0; --i)
        {
            cAddress.y = i;
            TileManager.StopTileEffect(TileObject.EREQUEST_ID.eBOSS, ref cAddress);
        }
    }

    /// <summary>
    /// パネル演出 For Tail Attack
    /// </summary>
    public void PlayTileEffect_TailAttack()
    {
        m_bPlayFlag = true;
        FieldAddress cAddress = new FieldAddress();

        Color cColor = Color.red;
        // Columns run from the tail address's x offset up to, but not including, its y offset,
        // over the two rows 3 and 2 below the leg. The left front leg's (-5, 2) gives 7 columns
        // and 14 cells.
        for (int i= m_cTailAddress.x; i<m_cTailAddress.y; ++i)
        {
            for(int j=-1; j<1; j++)
            {
                cAddress.Set(m_cAddress.x + i, m_cAddress.y - 2 + j);
                TileManager.PlayTileEffect(TileObject.EREQUEST_ID.eBOSS, ref cAddress, ref cColor, true, true);
            }
        }
    }

    /// <summary>
    /// Stop
    /// </summary>
    public void StopTileEffect_TailAttack()
    {
        m_bPlayFlag = false;
        FieldAddress cAddress = new FieldAddress();

        Color cColor = Color.red;
        // This must walk exactly the same cells as PlayTileEffect_TailAttack so that every warning
        // it started is stopped.
        for (int i = m_cTailAddress.x; i < m_cTailAddress.y; ++i)
        {
            for (int j = -1; j < 1; j++)
            {
                cAddress.Set(m_cAddress.x + i, m_cAddress.y - 2 + j);
                TileManager.StopTileEffect(TileObject.EREQUEST_ID.eBOSS, ref cAddress);
            }
        }
    }

    /// <summary>
    /// パネル演出 For Panch Attack
    /// </summary>
    public void PlayTileEffect_PanchAttack()
    {
        m_bPlayFlag = true;
        FieldAddress cAddress = new FieldAddress();

        Color cColor = GlobalParam.cColorRed;
        // Walks m_cPanchAddress.y rows down from the leg and m_cPanchAddress.x columns to the
        // right. A back leg's (2, 4) marks 8 cells.
        for (int i = 0; i < m_cPanchAddress.y; i++)
        {
            for (int j = 0; j < m_cPanchAddress.x; ++j)
            {
                cAddress.Set(m_cAddress.x + j, m_cAddress.y - i);
                TileManager.PlayTileEffect(TileObject.EREQUEST_ID.eBOSS, ref cAddress, ref cColor, true, true);
            }
        }

    }

    /// <summary>
    /// Stop
    /// </summary>
    public void StopTileEffect_PanchAttack()
    {
        m_bPlayFlag = false;
        FieldAddress cAddress = new FieldAddress();
        Color cColor = GlobalParam.cColorRed;

        // Mirrors the loop in PlayTileEffect_PanchAttack so that the same cells are cleared.
        for (int i = 0; i < m_cPanchAddress.y; i++)
        {
            for (int j = 0; j < m_cPanchAddress.x; ++j)
            {
                cAddress.Set(m_cAddress.x + j , m_cAddress.y - i);
                TileManager.StopTileEffect(TileObject.EREQUEST_ID.eBOSS, ref cAddress);
            }
        }
    }

    /// <summary>
    /// 開く
    /// </summary>
    public void Open()
    {
        // Works on a local copy of the break flag. A body half counts as unbroken unless the boss
        // reports its face broken, so a broken body half can still open before then.
        bool bBreak = m_bBreakFlag;

        // 体の場合
        if(m_bFaceFlag)
        {
            if(!m_cBoss.IsFaceBreak())
            {
                bBreak = false;
            }

            // フェイスブレイクしていない場合
            if (!bBreak)
            {
                // 左右どちらか一方が開いていない場合は、falseを返す
                if (m_eLegType == BossEnum.ELEG_TYPE.eBODY_LEFT)
                {
                    LegData cRight = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_RIGHT);
                    if (cRight.m_eState != ESTATE.eIDLE)
                    {
                        return;
                    }
                }
                else
                {
                    LegData cLeft = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_LEFT);
                    if (cLeft.m_eState != ESTATE.eIDLE)
                    {
                        return;
                    }
                }
            }
        }

        if (!bBreak)
        {
            // PlayNow starts the open clip immediately, and the returned state is what Update
            // polls to detect completion.
            m_cAnimationState = m_cAnimation.PlayQueued(m_strOpenName, QueueMode.PlayNow);
            m_eState = ESTATE.eOPEN;

            if(m_bFaceFlag)
            {
                // スタン時以外はエフェクトを発生させない
                if (m_cBoss.GetCurrentBehaviour() != B_ComRoot.EROOT_STATE.eSTUN)
                {
                    return;
                }
            }

            // 攻撃予兆のエフェクトを発生
            PlayAttackMakerEffect();


            // 体に属する場合は左右反対に設定
            if (m_bFaceFlag)
            {
                if (m_eLegType == BossEnum.ELEG_TYPE.eBODY_LEFT)
                {
                    LegData cRight = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_RIGHT);
                    cRight.m_eState = ESTATE.eOPEN;
                }
                else
                {
                    LegData cLeft = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_LEFT);
                    cLeft.m_eState = ESTATE.eOPEN;
                }
            }
        }
        
    }

    /// <summary>
    /// 閉じる
    /// </summary>
    public void Close(bool bForceClose = false)
    {
        // Same break rule as Open. A broken leg closes only when bForceClose is true, and a body
        // half counts as broken only once the boss face is broken.
        bool bBreak = m_bBreakFlag;

        // 体の場合
        if (m_bFaceFlag)
        {
            if (!m_cBoss.IsFaceBreak())
            {
                bBreak = false;
            }

            // A body half whose partner is already closing returns, so the shared close runs only
            // once.
            if(!bBreak)
            {
                if (m_eLegType == BossEnum.ELEG_TYPE.eBODY_LEFT)
                {
                    LegData cRight = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_RIGHT);
                    if (cRight.m_eState == ESTATE.eCLOSE)
                    {
                        return;
                    }
                }
                else
                {
                    LegData cLeft = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_LEFT);
                    if (cLeft.m_eState == ESTATE.eCLOSE)
                    {
                        return;
                    }
                }
            }
        }

        if (!bBreak || bForceClose)
        {
            // 攻撃予兆のエフェクトを停止
            StopAttackMakerEffect();

            // 状態は安全に戻す
            ChangePanelEnable(EPANEL_STATE.eNORMAL);

            // The close clip starts immediately. Update moves this leg to eIDLE and stops the clip
            // when it reaches its end.
            m_cAnimationState = m_cAnimation.PlayQueued(m_strCloseName, QueueMode.PlayNow);
            m_eState = ESTATE.eCLOSE;


            // 体に属する場合は左右反対に設定
            if (m_bFaceFlag)
            {
                if (m_eLegType == BossEnum.ELEG_TYPE.eBODY_LEFT)
                {
                    LegData cRight = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_RIGHT);
                    cRight.m_eState = ESTATE.eCLOSE;
                }
                else
                {
                    LegData cLeft = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_LEFT);
                    cLeft.m_eState = ESTATE.eCLOSE;
                }
            }
        }
    }

    /// <summary>
    /// キューブを打つ
    /// </summary>
    public void ShotCube()
    {
        // 壊れた足は、キューブを発射させない
        if(!m_bBreakFlag)
        {
            // Returns without effect if no new cube is available. Otherwise it places the cube at
            // the leg's column and row and pushes it in the eBOTTOM direction on behalf of the
            // character from EnemyManager.
            var cCubeData = TileManager.GetNormalCubeTrans();
            var cNormalCube = TileManager.GetNewCube();
            if (cNormalCube == null)
            {
                return;
            }

            var cChara = EnemyManager.GetSmallBossCharacter();
            var vPos = GlobalParam.vZero;
            // The address's y is the field row, so it is written into world z.
            vPos.x = m_cAddress.x;
            vPos.z = m_cAddress.y;

            cNormalCube.GetSelfTrans().localPosition = vPos;
            cNormalCube.Initialize();
            cNormalCube.SetState(NormalCube.ESTATE.eDEFAULT);
            cNormalCube.PlayMaxChargePushAnimation(EMOVE_DIRECTION.eBOTTOM);

            SoundManager.PlaySE( SoundLabel.ESEID.eID_SE_CHARGE_PUSH_MAX );
            
            cNormalCube.OnCreateCube(cChara);

            // キューブを押し出す
            cNormalCube.StartCubePush( cChara , EMOVE_DIRECTION.eBOTTOM , InputAction_Push.ECHARGE_MODE.eCHARGE_FINISH );

            // 特定のキャラだけを押し出す
            cNormalCube.m_cMoveAction._Test_PushCharaToObject(12, EMOVE_DIRECTION.eBOTTOM, cChara.GetUniqueID(), ref m_cAddress);
        }
    }

    /// <summary>
    /// 押し出す
    /// </summary>
    public void PushAttack()
    {
        // Cross-fades over 0.1 seconds to the push state. Choosing eBOTTOM makes the movement
        // sweep use the single-cell punch check.
        m_cAnimator.CrossFade(m_nPushHash, 0.1f);
        m_eMoveDirection = EMOVE_DIRECTION.eBOTTOM;
    }

    /// <summary>
    /// 尻尾攻撃
    /// </summary>
    public void TailAttack()
    {
        m_cAnimator.CrossFade(m_nTailHash, 0.1f);

        // 後ろ足なら
        if ( m_eMoveType == EMOVE_DIRECTION.eMIN )
        {
            m_eMoveDirection = EMOVE_DIRECTION.eMIN;
        }
        else if (m_eMoveType == EMOVE_DIRECTION.eLEFT)
        {
            m_eMoveDirection = EMOVE_DIRECTION.eLEFT;
        }
    }

    /// <summary>
    /// 破壊チェック
    /// </summary>
    public bool CheckDestroy()
    {
        // 体の場合はスタンにしないと破壊できない
        if (m_bFaceFlag)
        {
            // スタンの状態
            if (m_cBoss.GetCurrentBehaviour() == B_ComRoot.EROOT_STATE.eSTUN)
            {
                // まだ壊れていない足でオープン中の足を表示
                if (!m_bBreakFlag && m_eState == ESTATE.eOPENED)
                {
                    Destroy();
                    return true;
                }
            }
        }
        else
        {
            // まだ壊れていない足でオープン中の足を表示
            if (!m_bBreakFlag && m_eState == ESTATE.eOPENED)
            {
                Destroy();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// 破壊処理
    /// </summary>
    void Destroy()
    {
        // Sets the break flag first, so any later CheckDestroy call returns false.
        m_bBreakFlag = true;
        PlayDamageEffect();

        // ダメージモーションに変更する
        if(IsBody())
        {
            SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_BOSS_DESTORY_BODY);
        }
        else
        {
            SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_BOSS_DESTROY_FOOT);
        }

        // Body types match no case and keep eIDLE as the animation cross-faded to.
        BossCharacter.EANIM_TYPE eType = BossCharacter.EANIM_TYPE.eIDLE;
        switch(m_eLegType)
        {
            case BossEnum.ELEG_TYPE.eLEFT_BACK_LEFT:
            case BossEnum.ELEG_TYPE.eLEFT_BACK_RIGHT:
                {
                    eType = BossCharacter.EANIM_TYPE.eDAMAGE_LEFT_BACK;
                }
                break;
            case BossEnum.ELEG_TYPE.eRIGHT_BACK_LEFT:
            case BossEnum.ELEG_TYPE.eRIGHT_BACK_RIGHT:
                {
                    eType = BossCharacter.EANIM_TYPE.eDAMAGE_RIGHT_BACK;
                }
                break;
            case BossEnum.ELEG_TYPE.eLEFT_FRONT:
                {
                    eType = BossCharacter.EANIM_TYPE.eDAMAGE_LEFT_FRONT;
                }
                break;
            case BossEnum.ELEG_TYPE.eRIGHT_FRONT:
                {
                    eType = BossCharacter.EANIM_TYPE.eDAMAGE_RIGHT_FRONT;
                }
                break;
        }
        m_cAnimator.CrossFade(BossCharacter.m_aAnimNames[(int)eType], 0.1f);

        if(m_bFaceFlag)
        {
            // A body half broken during stun returns here, so its attack marker and tile effects
            // are left running. Outside stun it skips only the panel swap.
            if(m_cBoss.GetCurrentBehaviour() == B_ComRoot.EROOT_STATE.eSTUN)
            {
                return;
            }
        }
        else
        {
            // パネルを切り替える
            ChangePanelEnable(EPANEL_STATE.eDAMAGE);
        }

       


        // 攻撃予兆のエフェクトを停止
        StopAttackMakerEffect();

        // もしタイルエフェクトが再生されていたら停止させる
        if(m_bPlayFlag)
        {
            // Stop
            StopTileEffect_ShotCube();
        }
    }

    /// <summary>
    /// ダメージ時のエフェクト
    /// </summary>
    public void PlayDamageEffect()
    {
        Vector3 vPos = GlobalParam.vZero;

        // Body halves spawn a looping effect at the boss's cockpit node. Legs spawn smoke and a
        // looping effect on their own effect node. StopDamageEffect stops both handles.
        if (m_eLegType == BossEnum.ELEG_TYPE.eBODY_LEFT || m_eLegType == BossEnum.ELEG_TYPE.eBODY_RIGHT)
        {
            // コックピットにエフェクトを発生
            Transform cColkpitTransform = m_cBoss.GetNodeTransfrom(Character.ECHARA_TRANSFORM.eCOCKPIT);
            m_nDamageEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_RCV_THUNDER_02_LP, ref cColkpitTransform, ref vPos, true, true);
        }
        else
        {


            // 煙エフェクト
            m_nDamageSmokeEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_DMG_SMOKE_01, ref m_cEffectNodeTransform, ref vPos, true, true);

            // 爆発エフェクトを発生
            m_nDamageEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_RCV_THUNDER_01_LP, ref m_cEffectNodeTransform, ref vPos, true, true);
            vPos = m_cEffectNodeTransform.position;
        }
    }

    /// <summary>
    /// ダメージ時のエフェクトを停止
    /// </summary>
    public void StopDamageEffect()
    {
        // Stops both damage handles through ref, which lets the effect manager update the stored
        // handles.
        EffectManager.StopEffect(ref m_nDamageEffectHandle);
        EffectManager.StopEffect(ref m_nDamageSmokeEffectHandle);
    }

    /// <summary>
    /// 攻撃予兆のエフェクト
    /// </summary>
    public void PlayAttackMakerEffect()
    {
        // 前の攻撃のエフェクトは止める
        StopAttackMakerEffect();

        Vector3 vEffectPos = GlobalParam.vZero;
        m_nAttackMarkEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_SIGHTMARKER_01, ref m_cEffectNodeTransform, ref vEffectPos, true, true);


        // 体の場合はもう一つ発生する
        if (m_bFaceFlag)
        {
            // A body half also spawns a marker on its partner's effect node and stores that handle
            // in the partner, so stopping from either half clears both markers.
            if (m_eLegType == BossEnum.ELEG_TYPE.eBODY_LEFT)
            {
                LegData cRightData = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_RIGHT);
                cRightData.m_nAttackMarkEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_SIGHTMARKER_01, ref cRightData.m_cEffectNodeTransform, ref vEffectPos, true, true);
            }
            else
            {
                LegData cLeftData = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_LEFT);
                cLeftData.m_nAttackMarkEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_SIGHTMARKER_01, ref cLeftData.m_cEffectNodeTransform, ref vEffectPos, true, true);
            }
        }
    }


    /// <summary>
    /// 攻撃予兆のエフェクト Stun VER
    /// </summary>
    public void PlayAttackMakerEffect_StunVer( ref Vector3 vEffectPos )
    {
        // Unlike PlayAttackMakerEffect, this does not stop an earlier marker or touch the partner,
        // and the caller supplies the position.
        m_nAttackMarkEffectHandle = EffectManager.PlayEffect(Effect.EEFFECTID.eID_SIGHTMARKER_01, ref m_cEffectNodeTransform, ref vEffectPos, true, true);
    }

    /// <summary>
    /// 攻撃予告の停止
    /// </summary>
    public void StopAttackMakerEffect()
    {

        EffectManager.StopEffect(ref m_nAttackMarkEffectHandle);
        // Resetting the handle to ERROR_HANDLE means a repeated stop refers to no live effect.
        m_nAttackMarkEffectHandle = EffectManager.ERROR_HANDLE;

        // 体の場合はもう一つ
        if (m_bFaceFlag)
        {
            if (m_eLegType == BossEnum.ELEG_TYPE.eBODY_LEFT)
            {
                LegData cRightData = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_RIGHT);
                EffectManager.StopEffect(ref cRightData.m_nAttackMarkEffectHandle);
                cRightData.m_nAttackMarkEffectHandle = EffectManager.ERROR_HANDLE;
            }
            else
            {
                LegData cLeftData = m_cBoss.GetLegData(BossEnum.ELEG_TYPE.eBODY_LEFT);
                EffectManager.StopEffect(ref cLeftData.m_nAttackMarkEffectHandle);
                cLeftData.m_nAttackMarkEffectHandle = EffectManager.ERROR_HANDLE;
            }
        }

    }

    /// <summary>
    /// 復活
    /// </summary>
    public void Resurrect()
    {
        // コックピットのエフェクト削除
        StopDamageEffect();

        // 状態は安全に戻す
        ChangePanelEnable(EPANEL_STATE.eNORMAL);


        // 閉じる
        m_bBreakFlag = false;
        Close(false);
    }

    /// <summary>
    /// 終了処理
    /// </summary>
    public void OnFinishBattle()
    {
        StopDamageEffect();
    }

    /// <summary>
    /// 状態の取得
    /// </summary>
    public ESTATE GetState()
    {
        return m_eState;
    }

    /// <summary>
    /// アドレスの取得
    /// </summary>
    public void GetAddress(ref FieldAddress cAddress)
    {
        cAddress = m_cAddress;
    }

    /// <summary>
    /// アニメーションの進行度を取得
    /// </summary>
    public float GetNormalizeTime()
    {
        // Returns -1 when no open or close clip is being tracked; otherwise returns the clip's
        // progress, with 1 or more meaning finished.
        if(m_cAnimationState == null)
        {
            return -1.0f;
        }
        return m_cAnimationState.normalizedTime;
    }

    /// <summary>
    /// 破壊されているか
    /// </summary>
    public bool IsBreak()
    {
        return m_bBreakFlag;
    }

    /// <summary>
    /// 顔に属するか
    /// </summary>
    public bool GetFaceFlag()
    {
        return m_bFaceFlag;
    }


    /// <summary>
    /// 尻尾のアドレスの取得
    /// </summary>
    public void GetTailAddress(ref FieldAddress cAddress)
    {
        cAddress = m_cTailAddress;
    }

    /// <summary>
    /// 突きのアドレスの取得
    /// </summary>
    public void GetPanchAddress(ref FieldAddress cAddress)
    {
        cAddress = m_cPanchAddress;
    }

    /// <summary>
    /// 移動フラグを取得
    /// </summary>
    public bool GetMoveFlag()
    {
        return m_bMoveFlag;
    }

    /// <summary>
    /// 移動方向を取得
    /// </summary>
    public EMOVE_DIRECTION GetMoveDirection()
    {
        return m_eMoveDirection;
    }

    /// <summary>
    /// 処理中か
    /// </summary>
    public bool IsPlaying()
    {
        // A broken leg never counts as busy. A broken body half counts as not busy only once the
        // boss face is broken.
        if(m_bBreakFlag)
        {
            if(m_bFaceFlag)
            {
                // 目が壊れていなければ壊れたまま
                if (m_cBoss.IsFaceBreak())
                {
                    return false;
                }

            }
            else
            {
                return false;
            }
        }

        // キューブが存在
        if (m_cAnimationState == null && !m_bPlayFlag)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// 移動フラグを反転
    /// </summary>
    public void ChangeMoveFlag()
    {
        // Each call flips the flag. Turning it off arms m_bLastLeg, so the next UpdateInvokerChara
        // runs one tail sweep.
        m_bMoveFlag = !m_bMoveFlag;
        if(!m_bMoveFlag)
        {
            m_bLastLeg = true;
        }
    }

    /// <summary>
    /// 移動フラグをリセット
    /// </summary>
    public void ResetMoveFlag()
    {
        m_bMoveFlag = false;
    }

    /// <summary>
    /// プレイフラグをリセット
    /// </summary>
    public void ResetPlayFlag()
    {
        m_bPlayFlag = false;
    }

    /// <summary>
    /// リセット
    /// </summary>
    public void Reset()
    {
        // Only the break flag and open state are cleared; effects, panels and the animation state
        // are left as they are.
        m_bBreakFlag = false;
        m_eState = ESTATE.eIDLE;
    }

    /// <summary>
    /// 自分に属性がついているか
    /// </summary>
    public bool IsBody()
    {
        return (m_eLegType == BossEnum.ELEG_TYPE.eBODY_LEFT || m_eLegType == BossEnum.ELEG_TYPE.eBODY_RIGHT);
    }

    /// <summary>
    /// エフェクトノードを取得
    /// </summary>
    public Transform GetEffectNode()
    {
        return m_cEffectNodeTransform;
    }

    /// <summary>
    /// パネルのレンダラーを変更
    /// </summary>
    public void ChangePanelEnable(EPANEL_STATE eState)
    {
        // Shows only the renderer at the given index and hides the others. Null slots are skipped,
        // so on a leg eSTUN or higher hides both of its panels.
        int nState = (int)eState;
        for (int i=0; i<m_aPanelRenderers.Length; ++i)
        {
            if(m_aPanelRenderers[i] == null)
            {
                continue;
            }

            bool bEnabled = (i == nState);
            m_aPanelRenderers[i].enabled = bEnabled;
        }
    }

    /// <summary>
    /// Hitエフェクトを発生
    /// </summary>
    public void PlayHitEffect( Effect.EEFFECTID eID )
    {
        // Plays a one-off effect at the effect node's current world position without storing a
        // handle.
        Vector3 vEffectPos = m_cEffectNodeTransform.position;
        EffectManager.PlayEffect(eID, ref vEffectPos, true, true);
    }
}
