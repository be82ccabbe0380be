using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// 通常キューブ
/// </summary>
[RequireComponent(typeof(BoxCollider))]
[RequireComponent(typeof(Object_Move_Action))]
public class NormalCube : BaseObject
{
    #region フィールド変数
    public enum ESTATE
    {
        eNONE = -1,
        eDEFAULT = 0,
        eFALL_WAIT,// 落ち始めるのを待機している状態
        eFALL,// 落ちてる状態
    }

    // 巻き込んだキャラクターのデータ
    public class InvolvedCharacterData
    {
        public Character cCharacter;
        public int m_nIndex;
        public Item.EITEM_ID m_eInvokeItemID;
        public bool m_bReserveRemove;
    }

    private Cube_Action[] m_cActions = new Cube_Action[1];

    private float m_fManageTime = 0.75f;

    [SerializeField]
    protected Animation m_cAnimation;// アニメーション

    [SerializeField]
    protected Transform m_cModelTransform;// モデル系の親

    public Object_Move_Action m_cMoveAction;// 移動処理

    // 移動方向
    protected EMOVE_DIRECTION m_eMoveDir = EMOVE_DIRECTION.eNONE;

    // 位置配列
    public FieldAddress m_cFieldAddress = new FieldAddress();
    private FieldAddress m_cPrevFieldAddress = new FieldAddress();

    // 前の座標
    private Vector3 m_vPrevPosition = GlobalParam.vZero;

    // 落下中フラグ
    public bool m_bFallFlag;

    // 衝突済みフラグ
    public bool m_bCollisionFlag;
    private int m_nJunkCount;// 巻き込み敵カウント
    // 押したキャラクタのポインタ
    protected Character m_cPushCharacter;

    // ステータス
    public ESTATE m_eState = ESTATE.eNONE;

    private Transform m_cChildTrans;

    private Collider m_cCollider;// コライダー

    protected SelroZa.CubeInfo m_cSelfCubeData;

    // キャラクターのデータを保存する配列
    protected List<InvolvedCharacterData> m_lstInvolvedCharacter = new List<InvolvedCharacterData>();

    protected AnimationState m_cAnimationState;

    // 最大溜め打ち状態
    protected bool m_bMaxChargePushState = false;

    // 最大溜め打ち状態かどうか
    protected bool m_bChargePushMove = false;

    // HitStop再生中フラグ
    protected bool m_bHitStopPlaying = false;

    // HitStop再生中の速度
    protected float m_fHitStopSlowSpeed = 0.0f;

    protected int m_nChargePushEffectHandle = -1;

    protected List<int> m_lstMoveEffectHandle = new List<int>();

    protected Effect.EEFFECTID m_eMoveEffectID;

    private bool m_bFixedCharacterDestroy = false;

    protected bool m_bSkillFlag = false;

    private MeshRenderer m_cMeshRenderer;

    private bool m_bCharacterCreateCube = false;

    private Material m_cDefaultMaterial;

    protected bool m_bUpdateFieldAddress = false;

    protected Vector3 m_vPrevCheckMoveHitPosition = GlobalParam.vZero;

    public NormalCube m_cHitStopPair = null;

    public bool m_bHitStopLock = false;

    private int m_nColCubeID = -1;
    #endregion

    private List<Character> m_lstTempCharacters = new List<Character>(10);

    #region 関数
    public virtual Stage.ECUBE_ID GetCreateCubeID()
    {
        return Stage.ECUBE_ID.eID_CUBE_001;
    }


    // ---------------------------------
    // DoAwake
    //
    // 初期化
    // ---------------------------------
    protected override void DoAwake()
    {
        m_bCollisionFlag = true;
        m_bIsAliveFlag = false;
    }


    /// <summary>
    /// コンポーネント取得
    /// </summary>
    protected override void Create()
    {
        base.Create();
        if (m_cAnimation == null)
        {
            m_cAnimation = GetComponent<Animation>();
        }

        if (m_cModelTransform == null)
        {
            m_cModelTransform = transform;
        }

        m_cMeshRenderer = m_cModelTransform.GetComponentInChildren<MeshRenderer>();
        m_cDefaultMaterial = m_cMeshRenderer.sharedMaterial;

        m_cMoveAction = GetComponent<Object_Move_Action>();

        m_cActions[0] = new Fall_Check(m_fManageTime);

        m_cCollider = GetComponent<Collider>();

        enabled = false;
        m_cCollider.enabled = false;
        m_cMoveAction.enabled = false;
    }


    public void SetMaterial(Material cMat)
    {
        if (cMat != null)
        {
            m_cMeshRenderer.sharedMaterial = cMat;
        }
        else
        {
            m_cMeshRenderer.sharedMaterial = m_cDefaultMaterial;
        }
    }

    /// <summary>
    /// 通常キューブの生成データ
    /// </summary>
    public override void Initialize()
    {
        m_cSelfCubeData = StageManager.GetCubeData(StageManager.GetCurrentStageNormalCubeID());


        Character player = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
        if (player)
        {
            m_cMoveAction.SetParam(player);
        }

        if (m_cChildTrans == null)
        {
            m_cChildTrans = m_cSelfTransform.Find("p_cube");
        }

        enabled = true;
        m_cCollider.enabled = true;
        m_cMoveAction.enabled = true;
        m_bCollisionFlag = false;
        m_bFallFlag = false;
        m_bIsAliveFlag = true;
        m_eState = ESTATE.eFALL;
        m_cModelTransform.localEulerAngles = GlobalParam.vZero;
        m_cModelTransform.localPosition = GlobalParam.vZero;
        m_eMoveEffectID = Effect.EEFFECTID.eID_NULL;
        m_bFixedCharacterDestroy = false;
        m_lstInvolvedCharacter.Clear();

        // 移動アクションシーケンスの削除
        m_cMoveAction.ResetSequence();

        // 移動アクションをすべてリセット
        m_cMoveAction.AllReset();

        m_bCharacterCreateCube = false;
    }

    protected virtual void Update()
    {
        m_bUpdateFieldAddress = false;
        if (!m_bIsAliveFlag)
        {
            return;
        }

        if (m_bHitStopPlaying)
        {
            Object_Move_Action.SeqData cSeqData;
            cSeqData = m_cMoveAction.GetApplySeqData();
            if (cSeqData != null)
            {
                DOTweenManager.SetTimeScaleTweenPosition(cSeqData.m_nMoveHandle, m_fHitStopSlowSpeed);
            }
        }
        
        ActionFunc();

        UpdateFieldAddress();

        UpdateCheckCubeHit();
    }

    public void UpdateFieldAddress()
    {
        if (m_bUpdateFieldAddress)
        {
            return;
        }

        Vector3 vSelfPos = m_cSelfTransform.localPosition;

        int nX = BattleUtility.RoundToInt(vSelfPos.x);
        int nZ = BattleUtility.RoundToInt(vSelfPos.z);

        SetFieldAddress(nX, nZ);

        m_bUpdateFieldAddress = true;
    }

    /// <summary>
    /// 更新処理
    /// アクションフラグ系
    /// </summary>
    private void ActionFunc()
    {
        for (int i = 0; i < m_cActions.Length; ++i)
        {
            if (m_cActions[i] != null)
            {
                m_cActions[i].Update(this);
            }
        }
    }

    public override void OnCompleteMoveAction(BaseObject cObj)

    {
        // 移動アクションのコールバック
        if (m_bMaxChargePushState)
        {
            m_bMaxChargePushState = false;
            m_cAnimation.Stop();
            m_cAnimationState = null;
        }

        bool bResult = EffectManager.StopEffect(ref m_nChargePushEffectHandle);
        if (!bResult)
        {
            m_nChargePushEffectHandle = EffectManager.ERROR_HANDLE;
        }

        for (int i = 0; i < m_lstMoveEffectHandle.Count; ++i)
        {
            int nHandle = m_lstMoveEffectHandle[i];

            EffectManager.StopEffect(ref nHandle);
        }

        for (int i = 0; i < m_lstInvolvedCharacter.Count; ++i)
        {
            InvolvedCharacterData cData = m_lstInvolvedCharacter[i];
            cData.cCharacter.DamageFinish();
            cData.cCharacter.EndCollisionToMovedCube();
        }

        m_lstInvolvedCharacter.Clear();

        // 押し終わりのヒットチェック
        CheckMoveStopCubeHit();

        if (!m_bHitStopPlaying)
        {
            m_cPushCharacter = null;
        }
    }

    public override void OnPlayMoveAction(EPUSH_OBJECT_TYPE eType, EMOVE_DIRECTION eDir)
    {
        m_eMoveDir = eDir;

        m_cPrevFieldAddress = m_cFieldAddress;

        for (int i = 0; i < m_lstMoveEffectHandle.Count; ++i)
        {
            int nHandle = m_lstMoveEffectHandle[i];
            EffectManager.EffectData cEffectData = EffectManager.GetEffectData(ref nHandle);
            if (cEffectData != null)
            {
                cEffectData.m_cRoot.Stop();
            }
        }

        PlayMoveEffect();

        if (eType == EPUSH_OBJECT_TYPE.eARROW)
        {
            // 矢印の場合回転
            EffectManager.EffectData cMoveEffectData = EffectManager.GetEffectData(ref m_nChargePushEffectHandle);
            if (cMoveEffectData != null)
            {
                Quaternion qRot = GlobalParam.qIdentity;
                BattleUtility.GetMoveDirRotatrion(m_eMoveDir, ref qRot);
                cMoveEffectData.m_cTransform.localRotation = qRot;
            }
        }


        m_bFixedCharacterDestroy = false;
        Vector3 vEndPos = GlobalParam.vZero;
        m_cMoveAction.GetEndPos(ref vEndPos);
        switch (m_eMoveDir)
        {
            case EMOVE_DIRECTION.eBOTTOM:
                // Z-1
                for (int i = m_cFieldAddress.y; i >= vEndPos.z - 1; --i)
                {
                    if (IsDestroyCharacterObjectHit(m_cFieldAddress.x, i))
                    {
                        m_bFixedCharacterDestroy = true;
                    }
                }
                break;
            case EMOVE_DIRECTION.eTOP:
                // Z+1
                for (int i = m_cFieldAddress.y; i <= vEndPos.z + 1; ++i)
                {
                    if (IsDestroyCharacterObjectHit(m_cFieldAddress.x, i))
                    {
                        m_bFixedCharacterDestroy = true;
                    }
                }
                break;
            case EMOVE_DIRECTION.eMIN:
                // X+1
                for (int i = m_cFieldAddress.x; i <= vEndPos.x + 1; ++i)
                {
                    if (IsDestroyCharacterObjectHit(i, m_cFieldAddress.y))
                    {
                        m_bFixedCharacterDestroy = true;
                    }
                }
                break;
            case EMOVE_DIRECTION.eLEFT:
                //
                for (int i = m_cFieldAddress.x; i >= vEndPos.x - 1; --i)
                {
                    if (IsDestroyCharacterObjectHit(i, m_cFieldAddress.y))
                    {
                        m_bFixedCharacterDestroy = true;
                    }
                }
                break;
        }

        m_vPrevPosition = m_cSelfTransform.localPosition;
        m_vPrevCheckMoveHitPosition = m_cSelfTransform.localPosition;
    }

    bool IsDestroyCharacterObjectHit(int nX, int nZ)
    {

        NormalCube cHitCube = TileManager.GetNormalCube(nX, nZ);
        if (cHitCube != null && cHitCube.m_nUuID != m_nUuID)
        {
            return true;
        }

        MetalObject cHitMetalCube = TileManager.GetMetalCube(nX, nZ);
        if (cHitMetalCube != null)
        {
            return true;
        }

        ResponseBoxController cHitResponseBox = TileManager.GetResponseBox(nX, nZ);
        if (cHitResponseBox != null)
        {
            return true;
        }

        Vector3 vChestPos = new Vector3(nX, 0.0f, nZ);
        if (BattleUtility.IsFieldOutPosition(ref vChestPos))
        {
            return true;
        }

        return false;
    }

    public override void OnUpdateMoveAction(EPUSH_OBJECT_TYPE eType, EMOVE_DIRECTION eDir, ref Vector3 vEndPos)
    {
        m_eMoveDir = eDir;

        m_vPrevPosition = m_cSelfTransform.localPosition;

        UpdateFieldAddress();

        if (m_cPrevFieldAddress.x == m_cFieldAddress.x &&
            m_cPrevFieldAddress.y == m_cFieldAddress.y)
        {
            return;
        }

        // 進んだ先がキューブの移動先と同じだったらエフェクト消して終了
        if (vEndPos.x == m_cFieldAddress.x && vEndPos.z == m_cFieldAddress.y)
        {
            for (int i = 0; i < m_lstMoveEffectHandle.Count; ++i)
            {
                int nHandle = m_lstMoveEffectHandle[i];
                EffectManager.EffectData cEffectData = EffectManager.GetEffectData(ref nHandle);
                if (cEffectData != null)
                {
                    cEffectData.m_cTransform.localPosition = GlobalParam.s_vDisablePos3;
                }
                EffectManager.StopEffect(ref nHandle);
            }
            m_lstMoveEffectHandle.Clear();
            return;
        }

        m_cPrevFieldAddress = m_cFieldAddress;

        PlayMoveEffect();
    }

    private void PlayMoveEffect()
    {
        if (m_eMoveEffectID == Effect.EEFFECTID.eID_NULL)
        {
            return;
        }

        Transform root = transform;
        Vector3 vOffset = GlobalParam.vUp * -0.5f;
        Quaternion qRot = GlobalParam.qIdentity;

        BattleUtility.GetMoveDirRotatrion(m_eMoveDir, ref qRot);

        int nHandle = EffectManager.PlayEffect(m_eMoveEffectID, ref root, ref vOffset, ref qRot, Effect.EEFFECTATTACH.eID_FULL, true, true);

        m_lstMoveEffectHandle.Add(nHandle);
    }


    protected virtual void UpdateCheckCubeHit()
    {
        if (m_bIsAliveFlag)
        {
            if (m_bFallFlag)
            {
                // 落下中
                if (m_cSelfTransform.localPosition.y <= 0.5f)
                {
                    CheckFallCubeHit(ref m_cFieldAddress);
                }
            }
            else if (m_cMoveAction.IsMove())
            {
                // 動いてる
                CheckMoveCubeHit();
            }
            else
            {
                CheckHitItemObject(m_cFieldAddress.x, m_cFieldAddress.y);
            }
        }
    }


    // ---------------------------------
    // CheckFallCubeHit
    //
    // 落下中
    // ---------------------------------
    protected void CheckFallCubeHit(ref FieldAddress cAddress, float fPosY = 0.0f)
    {
        Vector3 vFieldHitPos = new Vector3(cAddress.x, fPosY, cAddress.y);
        // 落下方向に進む判定
        Vector3 vMoveDirVec = GlobalParam.vDown;

        PlayerManager.PlayerCharacterData[] cPlayerData = PlayerManager.GetCharacters();
        if (cPlayerData != null)
        {
            for (int i = 0; i < cPlayerData.Length; ++i)
            {
                if (cPlayerData[i].m_bNullCharacter)
                {
                    continue;
                }

                int x = cPlayerData[i].m_cCharacter.m_cAddress.x;
                int z = cPlayerData[i].m_cCharacter.m_cAddress.y;

                if (x == cAddress.x && z == cAddress.y && !cPlayerData[i].m_cCharacter.IsDead())
                {
                    if (GetCreateCubeID() != Stage.ECUBE_ID.eID_RUSH_HISSATSU)
                    {
                        DestroyCube();                          
                    }

                    if (cPlayerData[i].m_cCharacter.m_bUltimateFlag)
                    {
                        return;
                    }
                    if (!cPlayerData[i].m_cCharacter.m_bInvincibleFlag)
                    {
                        cPlayerData[i].m_cCharacter.DeathFunc();

                        if (!cPlayerData[i].m_bCpu)
                        {
                            GameParamUtil.AddObjectFallDestroyCount(cPlayerData[i].m_cCharacter);
                        }
                    }
                    return;
                }
            }
        }

        EnemyManager.EnemyCharacterData[] cEnemyData = EnemyManager.GetCharacters();
        for (int i = 0; i < cEnemyData.Length; ++i)
        {
            if (cEnemyData[i].m_bNullCharacter)
            {
                continue;
            }

            int x = cEnemyData[i].m_cCharacter.m_cAddress.x;
            int z = cEnemyData[i].m_cCharacter.m_cAddress.y;

            if (x == cAddress.x && z == cAddress.y && !cEnemyData[i].m_cCharacter.IsDead())
            {
                if (GetCreateCubeID() != Stage.ECUBE_ID.eID_RUSH_HISSATSU)
                {
                     DestroyCube();                   
                }

                if (cEnemyData[i].m_cCharacter.m_bUltimateFlag)
                {
                    return;
                }
                if (!cEnemyData[i].m_cCharacter.m_bInvincibleFlag)
                {
                    cEnemyData[i].m_cCharacter.DeathFunc();

                    if (ScrapRushManager.IsRushMode())
                    {
                        ScrapRushManager.DestroyEnemyFallCube();

                        if (GetCreateCubeID() == Stage.ECUBE_ID.eID_RUSH_HISSATSU)
                        {
                            Character player1 = PlayerManager.GetCharacter(ECHARACTER_NO.eNO_1);
                            player1.OnEnemyDestroyCombo(1, ref vFieldHitPos, EMOVE_DIRECTION.eBOTTOM);

                            // 単体破壊
                            m_lstTempCharacters.Clear();
                            m_lstTempCharacters.Add(cEnemyData[i].m_cCharacter);
                            GameParamUtil.AddCharacterDestroyCount(player1, ref m_lstTempCharacters);
                        }
                    }
                }
                return;
            }
        }

        List<EventCharacter> cEvents = BattleManager.GetEventCharacters();
        for (int i = 0; i < cEvents.Count; ++i)
        {
            if (cEvents[i].IsDead())
            {
                continue;
            }

            int nPosX = cEvents[i].m_cAddress.x;
            int nPosZ = cEvents[i].m_cAddress.y;
            if (nPosX == cAddress.x && nPosZ == cAddress.y)
            {
                // おきゃくさんに当たったら消す
                DestroyCube();
            }
        }

        //オブジェクトの検索
        bool bIsSearchByHeight = (0 < vFieldHitPos.y) ? true : false;

        // 通常キューブ
        List<NormalCube> vNormalCubes = TileManager.GetNormalCubes(ref vFieldHitPos, 0.040000003f, bIsSearchByHeight);
        for (int i = 0; i < vNormalCubes.Count; ++i)
        {
            if (vNormalCubes[i].m_nUuID != m_nUuID)
            {
                if (GetCreateCubeID() == Stage.ECUBE_ID.eID_RUSH_HISSATSU)
                {//スクラップラッシュ発射キューブだったら
                    if (vNormalCubes[i].GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
                    {
                        // 必殺
                        MyBlock myBlock = vNormalCubes[i] as MyBlock;
                        myBlock.SetForceDestroy();
                    }

                    vNormalCubes[i].DestroyCube(true);
                }
                else
                {
                    if (HitNormalCube(vNormalCubes[i], ref vMoveDirVec))
                    {
                        DestroyCube();
                    }
                    return;
                }
            }
        }


        if (GetCreateCubeID() != Stage.ECUBE_ID.eID_RUSH_HISSATSU)
        {
            ResponseBoxController cResponseBox = TileManager.GetResponseBox(m_cFieldAddress.x, m_cFieldAddress.y);
            if (cResponseBox != null && cResponseBox.IsGround())
            {
                DestroyCube();
                return;
            }
        }
    }


    /// <summary>
    /// 進む方向に判定
    /// </summary>
    protected virtual void CheckMoveCubeHit()
    {
        Vector3 vCurrentPos = m_cSelfTransform.localPosition;
        CheckMoveCubeHit(ref m_vPrevCheckMoveHitPosition, ref vCurrentPos);
    }

    protected void CheckMoveCubeHit(ref Vector3 vPrevPosition, ref Vector3 vPosition)
    {
        if (IsHitStop())
        {
            return;
        }

        bool bHit = false;

        float fCheckDist = 0.09f;

        Vector3 vDir = GlobalParam.vZero;
        BattleUtility.GetDirectionVector(ref vDir, m_eMoveDir);

        bool bBreak = false;

        Vector3 vCheckPos = GlobalParam.vZero;

        for (float t = 0.0f; t <= 1.0f; t += 0.1f)
        {
            vCheckPos = Vector3.Lerp(vPrevPosition, vPosition, t);

            if (CheckHitObject(ref vPosition, ref vCheckPos, ref vDir, fCheckDist, ref bBreak))
            {
                bHit = true;
                break;
            }

            if (bBreak)
            {
                break;
            }
        }

        if (!bBreak && !bHit)
        {
            vCheckPos = vPosition + vDir * 0.4f;

            if (CheckHitObject(ref vPosition, ref vCheckPos, ref vDir, fCheckDist, ref bBreak))
            {
                bHit = true;
            }
        }


        vPrevPosition = vPosition;
        if (bHit)
        {
            DestroyCube();
        }
    }



    protected virtual bool CheckHitObject(ref Vector3 vSelfPos, ref Vector3 vCheckPos, ref Vector3 vDir, float fCheckDist, ref bool bBreak)
    {
        bool bHit = false;
        bool bArrowHit = false;

        int nPushFieldX = BattleUtility.RoundToInt(vCheckPos.x);
        int nPushFieldZ = BattleUtility.RoundToInt(vCheckPos.z);

        // ギミックパネル系
        ItemObject cItem = CheckHitItemObject(nPushFieldX, nPushFieldZ);
        if (cItem != null)
        {
            switch (cItem.GetItemID())
            {
                case Item.EITEM_ID.eID_ARROW_PANEL_UP:
                case Item.EITEM_ID.eID_ARROW_PANEL_DOWN:
                case Item.EITEM_ID.eID_ARROW_PANEL_LEFT:
                case Item.EITEM_ID.eID_ARROW_PANEL_RIGHT:
                    // 矢印判定
                    bArrowHit = true;
                    break;
                case Item.EITEM_ID.eID_TELEPORT_PANEL:
                    vCheckPos = m_cSelfTransform.localPosition;
                    vSelfPos = m_cSelfTransform.localPosition;
                    bBreak = true;
                    return false;
                case Item.EITEM_ID.eID_BOMB_PANEL:
                    break;
            }
        }


        if (bArrowHit)
        {
            Item_Arrow cArrow = TileManager.GetArrowPanelObject(nPushFieldX, nPushFieldZ);
            m_eMoveDir = cArrow.m_eDirection;
            BattleUtility.GetDirectionVector(ref vDir, m_eMoveDir);


            if (m_lstInvolvedCharacter.Count > 0)
            {
                bool bIsCreateChest = false;

                Vector3 vCheckForwardPos = vCheckPos + vDir * 1.0f;
                int nPushFieldChestX = BattleUtility.RoundToInt(vCheckForwardPos.x);
                int nPushFieldChestZ = BattleUtility.RoundToInt(vCheckForwardPos.z);

                List<NormalCube> lstNormalCubes = TileManager.GetNormalCubes(nPushFieldChestX, nPushFieldChestZ);
                for (int j = 0; j < lstNormalCubes.Count; ++j)
                {
                    if (lstNormalCubes[j].m_nUuID != m_nUuID)
                    {
                        bIsCreateChest = true;
                    }
                }
                MetalObject cForwardMetalCube = TileManager.GetMetalCube(nPushFieldChestX, nPushFieldChestZ);
                if (cForwardMetalCube != null)
                {
                    bIsCreateChest = true;
                }

                ResponseBoxController cForwardResponseBox = TileManager.GetResponseBox(nPushFieldChestX, nPushFieldChestZ);
                if (cForwardResponseBox != null && cForwardResponseBox.IsGround())
                {
                    bIsCreateChest = true;
                }

                Item_Arrow pArrow = TileManager.GetArrowPanelObject(nPushFieldChestX, nPushFieldChestZ);
                if (pArrow != null)
                {
                    bIsCreateChest = false;
                }

                if (IsHitStop())
                {
                    bIsCreateChest = false;
                }


                if (bIsCreateChest)
                {
                    // 矢印の場所の高さを通常高さに差し込んで当たり判定が変にならないようにする
                    Vector3 vArrowPos = cArrow.GetSelfTrans().localPosition;
                    vArrowPos.y = m_cSelfTransform.localPosition.y;

                    m_cSelfTransform.localPosition = vArrowPos;

                    HitStopController.StartHitStop(this);
                    Vector3 vTempDir = vDir;
                    HitStopController.RegiaterHitStopCallback_Complete(this, () =>
                        {
                            lstNormalCubes = TileManager.GetNormalCubes(ref vCheckForwardPos, fCheckDist);
                            for (int j = 0; j < lstNormalCubes.Count; ++j)
                            {
                                if (lstNormalCubes[j].m_nUuID != m_nUuID)
                                {
                                    if (HitNormalCube(lstNormalCubes[j], ref vTempDir))
                                    {
                                        DestroyCube();
                                    }
                                }
                            }
                        });
                }
            }

            bBreak = true;
            return false;
        }

        List<NormalCube> vNormalCubes = TileManager.GetNormalCubes(ref vCheckPos, fCheckDist);
        for (int i = 0; i < vNormalCubes.Count; ++i)
        {
            if (vNormalCubes[i].m_nUuID != m_nUuID)
            {
                if (HitNormalCube(vNormalCubes[i], ref vDir))
                {
                    bHit = true;
                }
            }
        }

        MetalObject cHitMetalCube = TileManager.GetMetalCube(nPushFieldX, nPushFieldZ);
        if (cHitMetalCube != null && !cHitMetalCube.IsFall() && HitMetalCube(cHitMetalCube, ref vDir))
        {
            bHit = true;
        }

        ResponseBoxController cHitResponseBox = TileManager.GetResponseBox(nPushFieldX, nPushFieldZ);
        if (cHitResponseBox != null && cHitResponseBox.IsGround() && HitResponseBox(cHitResponseBox, ref vDir))
        {
            bHit = true;
        }

        ItemShop cHitItemShop = TileManager.GetItemShop(nPushFieldX, nPushFieldZ);
        if (cHitItemShop != null)
        {
            cHitItemShop.OnHitMoveCube(this);
        }

        if (CheckFieldOutPosition(ref vSelfPos))
        {
            bBreak = true;
            bHit = true;
        }

        // 移動が終わっていたら抜ける
        if (!m_cMoveAction.IsMove())
        {
            bBreak = true;
        }

        if (!bBreak && !bHit)
        {
            CheckHitCharacter(ref vCheckPos);
        }

        return bHit;
    }

    protected virtual bool CheckFieldOutPosition(ref Vector3 vSelfPos)
    {
        bool bIsPush = false;

        if (vSelfPos.x >= TileManager.s_TileNum_X - 0.5f)
        {
            m_cSelfTransform.localPosition = new Vector3(TileManager.s_TileNum_X - 0.5f, vSelfPos.y, vSelfPos.z);
            bIsPush = true;
        }
        else if (vSelfPos.x <= -0.5f)
        {
            m_cSelfTransform.localPosition = new Vector3(-0.5f, vSelfPos.y, vSelfPos.z);
            bIsPush = true;
        }
        else if (vSelfPos.z >= TileManager.s_TileNum_Z - 0.5f)
        {
            m_cSelfTransform.localPosition = new Vector3(vSelfPos.x, vSelfPos.y, TileManager.s_TileNum_Z - 0.5f);
            bIsPush = true;
        }
        else if (vSelfPos.z <= -0.5f)
        {
            m_cSelfTransform.localPosition = new Vector3(vSelfPos.x, vSelfPos.y, -0.5f);
            bIsPush = true;
        }

        return bIsPush;
    }


    /// <summary>
    /// 押し終わりの座標に
    /// 何かあるか調べる
    /// </summary>
    protected void CheckMoveStopCubeHit()
    {
        // 通常キューブ衝突判定
        float fCheckDist = 0.040000003f;
        Vector3 vSelfPos = m_cSelfTransform.localPosition;

        Vector3 vDir = GlobalParam.vZero;

        int nPushFieldX = BattleUtility.RoundToInt(vSelfPos.x);
        int nPushFieldZ = BattleUtility.RoundToInt(vSelfPos.z);

        List<NormalCube> vNormalCubes = TileManager.GetNormalCubes(ref vSelfPos, fCheckDist);
        for (int i = 0; i < vNormalCubes.Count; ++i)
        {
            if (vNormalCubes[i].m_nUuID != m_nUuID)
            {
                HitNormalCube(vNormalCubes[i], ref vDir);
            }
        }
        MetalObject cHitMetalCube = TileManager.GetMetalCube(nPushFieldX, nPushFieldZ);
        if (cHitMetalCube != null)
        {
            HitMetalCube(cHitMetalCube, ref vDir);
        }

        ItemShop cHitItemShop = TileManager.GetItemShop(nPushFieldX, nPushFieldZ);
        if (cHitItemShop != null)
        {
            cHitItemShop.OnHitMoveCube(this);
        }

        ResponseBoxController cResponseBox = TileManager.GetResponseBox(nPushFieldX, nPushFieldZ);
        if (cResponseBox != null)
        {
            HitResponseBox(cResponseBox, ref vDir);
        }
    }

    protected void CheckHitCharacter(ref Vector3 vPos)
    {
        Vector3 vSelfPos = m_cSelfTransform.localPosition;
        CheckHitCharacter(ref vSelfPos, ref vPos, 0);
    }

    protected void CheckHitCharacter(ref Vector3 vSelfPos, ref Vector3 vPos, int nPositionIndex)
    {
        Vector3 vDir = GlobalParam.vZero;
        BattleUtility.GetDirectionVector(ref vDir, m_eMoveDir);

        // 何ブロック分押すか
        int nPushMove = m_lstInvolvedCharacter.Count + 1;
        // １つ前にブロックを押しだす
        Vector3 vPushPos = vSelfPos + vDir * nPushMove;

        // ひとつ先にブロックがあるか、または壊れる無敵ブロックがあるか調べる
        bool bIsPushOneBlock = false;
        Vector3 vOffsetPos = vSelfPos + vDir * (nPushMove + 1);

        // 通常キューブ
        List<NormalCube> lstNormalCubes = TileManager.GetNormalCubes(ref vOffsetPos, 0.25f);
        if (lstNormalCubes.Count > 0)
        {
            bIsPushOneBlock = true;
        }

        // 無敵キューブ
        int nPosX = BattleUtility.RoundToInt(vOffsetPos.x);
        int nPosZ = BattleUtility.RoundToInt(vOffsetPos.z);
        if (TileManager.ExistMetalCubeObject(nPosX, nPosZ))
        {
            bIsPushOneBlock = true;
        }

        ResponseBoxController cResponseBox = TileManager.GetResponseBox(ref vOffsetPos, 0.25f);
        if (cResponseBox != null &&
            !cResponseBox.IsOpend() &&
            cResponseBox.IsGround())
        {
            bIsPushOneBlock = true;
        }

        if (BattleUtility.IsFieldOutPosition(ref vOffsetPos))
        {
            bIsPushOneBlock = true;
        }

        if (bIsPushOneBlock)
        {
            nPushMove = 1;
            vPushPos = vSelfPos + vDir * nPushMove;
        }


        bool bArrowFrag = false;
        int nArrowFindX = -1;
        int nArrowFindZ = -1;

        Vector3 vArrowPos = GlobalParam.vZero;

        // キューブが移動中に矢印パネルの上に乗ったかどうか
        for (int i = 0; i < nPushMove; ++i)
        {
            nArrowFindX = (int)(vDir.x * i) + m_cFieldAddress.x;
            nArrowFindZ = (int)(vDir.z * i) + m_cFieldAddress.y;
            
            if (TileManager.ExistArrowPanelObject(nArrowFindX, nArrowFindZ))
            {
                bArrowFrag = true;
                break;
            }
        }

        // 入っているかどうか
        Vector3 vEffCheckPos = vPos;
        vEffCheckPos.y = -0.5f;
        vEffCheckPos.x += vDir.x * nPushMove * 0.5f;
        vEffCheckPos.z += vDir.z * nPushMove * 0.5f;

        int nEffCheckFieldX = BattleUtility.RoundToInt(vEffCheckPos.x);
        int nEffCheckFieldZ = BattleUtility.RoundToInt(vEffCheckPos.z);

        List<Character> lstCharacters = TileManager.GetCharacters(nEffCheckFieldX, nEffCheckFieldZ);


        Stage.ECUBE_ID eCreateCubeID = GetCreateCubeID();

        // 最後にキューブに当たった順番に当たり判定をとる
        for (int c = lstCharacters.Count - 1; c >= 0; --c)
        {
            if (lstCharacters[c].m_bUltimateFlag)
            {
                lstCharacters[c].EndCollisionToMovedCube();

                if (eCreateCubeID == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
                {
                    // 必殺
                    MyBlock block = this as MyBlock;
                    if (block)
                    {
                        block.SetForceDestroy();
                    }
                }

                DestroyCube();
                return;
            }

            if (lstCharacters[c].m_bInvincibleFlag)
            {
                continue;
            }

            if (lstCharacters[c].IsDead())
            {
                continue;
            }

            if (lstCharacters[c].IsCubeHitStopPlaying())
            {
                continue;
            }

            if (lstCharacters[c].IsMovingCubeAdsorb())
            {
                continue;
            }

            Vector3 vCharacterPos = lstCharacters[c].GetSelfTrans().localPosition;
            int nFieldX = BattleUtility.RoundToInt(vCharacterPos.x);
            int nFieldZ = BattleUtility.RoundToInt(vCharacterPos.z);
            // 上のマスの矢印判定
            Item_Arrow cArrow = TileManager.GetArrowPanelObject(nFieldX, nFieldZ);
            if (cArrow)
            {
                // プレイヤーから見て矢印のある場所
                Vector3 vArrowOffset = GlobalParam.vZero;
                BattleUtility.GetDirectionVector(ref vArrowOffset, cArrow.m_eDirection);

                nFieldX += BattleUtility.RoundToInt(vArrowOffset.x);
                nFieldZ += BattleUtility.RoundToInt(vArrowOffset.z);

                Vector3 vDirTemp = GlobalParam.vZero;
                BattleUtility.GetDirectionVector(ref vDirTemp, m_eMoveDir);

                int nArrowX = cArrow.m_cFieldAddress.x + (int)vDirTemp.x;
                int nArrowZ = cArrow.m_cFieldAddress.y + (int)vDirTemp.z;

                if (lstCharacters[c].m_cAddress.x == nArrowX &&
                    lstCharacters[c].m_cAddress.y == nArrowZ)
                {
                    lstCharacters.RemoveAt(c);
                    continue;
                }
            }

            if (bArrowFrag)
            {
                cArrow = TileManager.GetArrowPanelObject(nArrowFindX, nArrowFindZ);
                Vector3 vDirArrowTemp = GlobalParam.vZero;
                BattleUtility.GetDirectionVector(ref vDirArrowTemp, m_eMoveDir);

                int nArrowX = cArrow.m_cFieldAddress.x + (int)vDirArrowTemp.x;
                int nArrowZ = cArrow.m_cFieldAddress.y + (int)vDirArrowTemp.z;

                if (lstCharacters[c].m_cAddress.x == nArrowX &&
                    lstCharacters[c].m_cAddress.y == nArrowZ)
                {
                    lstCharacters.RemoveAt(c);
                    continue;
                }
            }

            // すでに押しだされているキャラなら除外
            bool bIsNew = true;
            if (m_lstInvolvedCharacter.Count == 0)
            {
                bIsNew = true;
            }

            for (int i = 0; i < m_lstInvolvedCharacter.Count; ++i)
            {
                if (m_lstInvolvedCharacter[i].cCharacter.m_nUuID == lstCharacters[c].m_nUuID)
                {
                    bIsNew = false;
                    break;
                }
            }

            ESEARCH_OBJECT_ID id = TileManager.GetSearchObjectID(lstCharacters[c].m_cAddress.x, lstCharacters[c].m_cAddress.y);
            if (id == ESEARCH_OBJECT_ID.eTELEPORT_PANEL || id == ESEARCH_OBJECT_ID.eARROW_PANEL)
            {
                bIsNew = false;
            }

            if (bIsNew)
            {
                lstCharacters[c].StartCollisionToMovedCube(this, ref vPushPos);
                InvolvedCharacterData cCharacterData = new InvolvedCharacterData();
                cCharacterData.cCharacter = lstCharacters[c];
                cCharacterData.m_nIndex = nPositionIndex;
                m_lstInvolvedCharacter.Add(cCharacterData);
                lstCharacters[c].StopPushAction();
            }
        }

        // 当たったキャラの死亡処理
        Item.EITEM_ID nItemID = Item.EITEM_ID.eID_NULL;
        int nCountTemp = m_lstInvolvedCharacter.Count;
        for (int l = nCountTemp - 1; l >= 0; --l)
        {
            if (m_lstInvolvedCharacter.Count <= l || 0 > l)
            {
                break;
            }

            InvolvedCharacterData cCharacterData = m_lstInvolvedCharacter[l];
            if (cCharacterData.m_nIndex != nPositionIndex)
            {
                continue;
            }

            if (bIsPushOneBlock)
            {
                vPushPos = vSelfPos + vDir * 1;
            }
            else
            {
                vPushPos = vSelfPos + vDir * (l + 1);
            }

            vPushPos.y = cCharacterData.cCharacter.GetSelfTrans().localPosition.y;
            cCharacterData.cCharacter.UpdateCollisionToMovedCube(ref vSelfPos, this, m_eMoveDir, ref vPushPos, ref nItemID, l);
            cCharacterData.m_eInvokeItemID = nItemID;

            if (nItemID == Item.EITEM_ID.eID_ULTIMATE_DISK)
            {
                if (GetCreateCubeID() == Stage.ECUBE_ID.eID_RUSH_HISSATSU)
                {//スクラップラッシュ発射キューブだったら

                }
                else
                {

                    for (int i = 0; i < m_lstInvolvedCharacter.Count; ++i)
                    {
                        InvolvedCharacterData cData = m_lstInvolvedCharacter[i];
                        cData.cCharacter.DamageFinish();
                        cData.cCharacter.EndCollisionToMovedCube();
                    }

                    m_lstInvolvedCharacter.Clear();
                    m_cMoveAction.AllReset();
                    return;
                }
            }
            else if (
                nItemID == Item.EITEM_ID.eID_ARROW_PANEL_DOWN ||
                nItemID == Item.EITEM_ID.eID_ARROW_PANEL_LEFT ||
                nItemID == Item.EITEM_ID.eID_ARROW_PANEL_RIGHT ||
                nItemID == Item.EITEM_ID.eID_ARROW_PANEL_UP
            || nItemID == Item.EITEM_ID.eID_TELEPORT_PANEL
            )
            {
                cCharacterData.m_bReserveRemove = true;
            }
            else if (nItemID == Item.EITEM_ID.eID_BOMB_PANEL)
            {
                cCharacterData.m_bReserveRemove = true;
            }
        }

        nCountTemp = m_lstInvolvedCharacter.Count;
        for (int l = nCountTemp - 1; l >= 0; --l)
        {
            bool bFallArrow = false;
            InvolvedCharacterData cCharacterData = m_lstInvolvedCharacter[l];
            if (cCharacterData.m_bReserveRemove)
            {
                bFallArrow = true;
            }
            bool bFlag = true;
            if (
                cCharacterData.m_eInvokeItemID == Item.EITEM_ID.eID_ARROW_PANEL_DOWN ||
                cCharacterData.m_eInvokeItemID == Item.EITEM_ID.eID_ARROW_PANEL_LEFT ||
                cCharacterData.m_eInvokeItemID == Item.EITEM_ID.eID_ARROW_PANEL_RIGHT ||
                cCharacterData.m_eInvokeItemID == Item.EITEM_ID.eID_ARROW_PANEL_UP
            )
            {
                bFlag = false;
            }
            if (cCharacterData.m_eInvokeItemID == Item.EITEM_ID.eID_TELEPORT_PANEL)
            {
                if (cCharacterData.cCharacter.m_cObjectMoveAction.IsMove())
                {
                    bFlag = false;
                }
            }
            if (cCharacterData.m_eInvokeItemID == Item.EITEM_ID.eID_BOMB_PANEL)
            {
                bFlag = true;
            }

            if (cCharacterData.m_nIndex == nPositionIndex)
            {
                if (cCharacterData.cCharacter.IsCubeHitStopPlaying() ||
                    !cCharacterData.cCharacter.m_bIsAliveFlag)
                {
                    bFallArrow = true;
                    bFlag = true;
                }
            }

            if (bFallArrow)
            {
                if (bFlag)
                {
                    cCharacterData.cCharacter.DamageFinish();
                }
                cCharacterData.cCharacter.EndCollisionToMovedCube();
                m_lstInvolvedCharacter.RemoveAt(l);
            }
        }
    }

    /// <summary>
    /// 通常キューブにヒット
    /// </summary>
    protected virtual bool HitNormalCube(NormalCube cCube, ref Vector3 vDir)
    {
        if (IsHitStop() ||
            cCube.IsHitStop())
        {//HitStopフラグが立っていたら
            return false;
        }

        m_cSelfTransform.localPosition = cCube.GetSelfTrans().localPosition - (vDir * 0.5f);

        // 当たったキューブの処理
        OnHitCube(cCube, ref vDir);

        if (!m_bMaxChargePushState)
        {
            if (cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
            {
                // 必殺
                MyBlock block = cCube as MyBlock;
                if (block.DamageNotify())
                {
                    return true;
                }
            }
            else if (cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_COUNT)
            {
                // 必殺
                return true;
            }

            // 優先順位で消える方を決める
            if (m_cSelfCubeData.destroy_priority > cCube.m_cSelfCubeData.destroy_priority)
            {
                // こっちのほうが優先順位が高いので相手が消える
                if (!cCube.IsMaxChargePushState())
                {
                    cCube.DestroyCube();
                }
            }
            else if (m_cSelfCubeData.destroy_priority == cCube.m_cSelfCubeData.destroy_priority)
            {
                // 優先順位が同じなのでどっちも消える
                if (!cCube.IsMaxChargePushState())
                {
                    cCube.DestroyCube();
                }
                return true;
            }
            else
            {
                // 自分が消える
                return true;
            }
        }
        else
        {

            if (cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE)
            {
                // 必殺
                MyBlock block = cCube as MyBlock;
                block.SetForceDestroy();
            }

            // 相手が溜めキューブだったらお見合い状態にする
            if (cCube.IsMaxChargePushState())
            {
                if (m_lstInvolvedCharacter.Count == 0 && cCube.m_lstInvolvedCharacter.Count == 0)
                {
                    // お見合い状態の時に動いているキャラがいなかったら普通に壊す
                    cCube.DestroyCube();
                    return true;
                }

                NormalCube cBaseCube = null;
                NormalCube cSubCube = null;
                if (m_lstInvolvedCharacter.Count != 0)
                {
                    cBaseCube = this;
                    cSubCube = cCube;
                }
                if (cCube.m_lstInvolvedCharacter.Count != 0)
                {
                    cBaseCube = cCube;
                    cSubCube = this;
                }
                Vector3 vMoveCubePos = m_cSelfTransform.localPosition;


                OnHitStopPrepend(ref vMoveCubePos, cSubCube);
                HitStopController.StartHitStop(cBaseCube);
            }
            else
            {
                // 通常状態だったらお見合い状態にすることはできないので即破壊
                cCube.DestroyCube();
            }
        }
        return false;
    }

    /// <summary>
    /// 無敵キューブにヒット！
    /// </summary>
    protected virtual bool HitMetalCube(MetalObject cMetalObject, ref Vector3 vDir)
    {
        m_cSelfTransform.localPosition = cMetalObject.GetSelfTrans().localPosition - (vDir * 0.5f);
        OnHitMetalCube(cMetalObject, ref vDir);
        return true;
    }

    protected virtual bool HitResponseBox(ResponseBoxController cResponseBox, ref Vector3 vDir)
    {
        Vector3 vCheckPos = cResponseBox.GetSelfTrans().localPosition;
        vCheckPos.y = 0.0f;

        m_cSelfTransform.localPosition = vCheckPos - (vDir * 0.7f);

        OnHitResponseBox(cResponseBox, ref vDir);
        return true;
    }


    protected virtual void OnHitCube(NormalCube cCube, ref Vector3 vDir)
    {
    }

    protected virtual void OnHitResponseBox(ResponseBoxController cResponseBox, ref Vector3 vDir)
    {
    }

    protected virtual void OnHitMetalCube(MetalObject cMetalObject,ref Vector3 vDir)
    {
    }

    public virtual void DestroyCube(bool bIsItemCreate = true)
    {
        if (m_bCollisionFlag)
        {
            return;
        }

        if (IsHitStop())
        {
            return;
        }

        bool bCharacterCreateCube = m_bCharacterCreateCube;

        DestroyFunc(bIsItemCreate);
        m_bCollisionFlag = true;

        if (bCharacterCreateCube)
        {
            TileManager.RemoveCreateCubeObject(this);
        }
    }

    public virtual bool DestroyFunc(bool bIsItemCreate)
    {
        if (!m_bIsAliveFlag)
        {
            return false;
        }

        m_cCollider.enabled = false;

        m_bFallFlag = false;

        SoundManager.PlaySE(SoundLabel.ESEID.eID_SE_BREAK_ALL);

        if (bIsItemCreate)
        {
            ItemManager.LotteryCreateItem(this);
        }

        // ガレキ生成
        CreateJunk();

        // レアジャンク生成抽選
        if (BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT)
        {
            Stage.EJUMK_ID eRareJunkID = JunkManager.GetLotteryRareJunkID(m_cSelfCubeData, m_cPushCharacter);
            if (eRareJunkID != Stage.EJUMK_ID.eID_NULL)
            {
                Vector3 vPos = transform.localPosition;
                JunkManager.CreateRareJunk(eRareJunkID, ref vPos);
            }
        }

        int nCount = 0;
        for (; nCount < m_lstInvolvedCharacter.Count; ++nCount)
        {
            if (m_lstInvolvedCharacter[nCount].cCharacter.IsDead())
            {
                Vector3 vPos = m_cSelfTransform.localPosition;
                vPos.y = m_lstInvolvedCharacter[nCount].cCharacter.GetSelfTrans().localPosition.y;
                m_lstInvolvedCharacter[nCount].cCharacter.GetSelfTrans().localPosition = vPos;
            }
        }

        // 最後に消すCubeに当たったプレイヤーに伝致させる
        if (m_cPushCharacter != null)
        {
            m_cPushCharacter.OnCubeDestroy();
        }

        Reset();

        return true;
    }

    private void CreateJunk()
    {
        Vector3 vCreatePos = transform.localPosition;
        int nCreateNum = JunkManager.GetCreateJunkNum(m_cSelfCubeData);
        for (int i = 0; i < nCreateNum; i++)
        {
            EOBJECT_TYPE eType = JunkManager.GetLotteryJunkObjectType(m_cSelfCubeData, m_cPushCharacter);

            JunkManager.CreateJunk(eType, ref vCreatePos, m_cSelfCubeData.junk_min_power, m_cSelfCubeData.junk_max_power,
                                    m_cSelfCubeData.junk_up_min_power, m_cSelfCubeData.junk_up_max_power);
        }
    }

    public int GetPushObjectID()
    {
        return m_cMoveAction.GetPushCharacterID();
    }

    public virtual void StartCubePush(Character cChara, EMOVE_DIRECTION eMoveDir, InputAction_Push.ECHARGE_MODE eChargeMode)
    {
        bool bResult = EffectManager.StopEffect(ref m_nChargePushEffectHandle);
        if (!bResult)
        {
            m_nChargePushEffectHandle = EffectManager.ERROR_HANDLE;
        }

        // 押してるキャラを記録
        m_cPushCharacter = cChara;
        m_eMoveDir = eMoveDir;

        switch (eChargeMode)
        {
            case InputAction_Push.ECHARGE_MODE.eCHARGE_FINISH:
                m_bChargePushMove = true;
                break;
            case InputAction_Push.ECHARGE_MODE.eDEFAULT:
            case InputAction_Push.ECHARGE_MODE.eCHARGE_NOW:
                m_bChargePushMove = false;
                break;
        }


        // エフェクトの付加
        Transform cParent = m_cSelfTransform;
        Vector3 vOffset = GlobalParam.vUp * 0.5f;
        Quaternion qRot = GlobalParam.qIdentity;

        BattleUtility.GetMoveDirRotatrion(m_eMoveDir, ref qRot);

        Effect.EEFFECTID[] eID = new Effect.EEFFECTID[2];

        SelroZa.CharacterSkinInfo cSkinInfo = CharacterSkinManager.GetCharacterSkinInfo(cChara.GetSkinID());

        m_eMoveEffectID = EffectManager.GetEffectID(cSkinInfo.cube_move_effect);
        eID[0] = EffectManager.GetEffectID(cSkinInfo.cube_push_effect_lv1);
        eID[1] = EffectManager.GetEffectID(cSkinInfo.cube_push_effect_lvmax);


        switch (eChargeMode)
        {
            case InputAction_Push.ECHARGE_MODE.eDEFAULT:
            case InputAction_Push.ECHARGE_MODE.eCHARGE_NOW:
                m_nChargePushEffectHandle = EffectManager.PlayEffect(eID[0], ref cParent, ref vOffset, ref qRot, Effect.EEFFECTATTACH.eID_FULL, true, true);
                break;
            case InputAction_Push.ECHARGE_MODE.eCHARGE_FINISH:
                m_nChargePushEffectHandle = EffectManager.PlayEffect(eID[1], ref cParent, ref vOffset, ref qRot, Effect.EEFFECTATTACH.eID_FULL, true, true);
                break;
        }
    }

    public virtual void OnCreateCube(Character cChara)
    {
        SelroZa.CharacterSkinInfo cSkinInfo = CharacterSkinManager.GetCharacterSkinInfo(cChara.GetSkinID());
        m_eMoveEffectID = EffectManager.GetEffectID(cSkinInfo.cube_move_effect);

        m_cSelfCubeData = StageManager.GetCubeData(GetCreateCubeID());

        m_bCharacterCreateCube = true;
    }

    public void SetPushChara(Character cChara)
    {
        m_cPushCharacter = cChara;
    }

    public Character GetPushCharacter()
    {
        return m_cPushCharacter;
    }

    public void StopFall()
    {
        m_bFallFlag = false;
        m_cActions[0].Finish(this);
        m_eState = ESTATE.eNONE;
    }

    public override void Reset()
    {
        base.Reset();
        m_cPushCharacter = null;
        m_eState = ESTATE.eNONE;
        // 落下フラグエフェクトを消す
        m_cActions[0].Finish(this);

        m_cMoveAction.ResetSequence();
        m_cMoveAction.AllReset();

        m_cFieldAddress.x = -999;
        m_cFieldAddress.y = -999;

        Vector3 vShowPosition = GlobalParam.vZero;

        m_bCollisionFlag = false;
        m_bIsAliveFlag = false;

        m_bSkillFlag = false;

        if (m_bMaxChargePushState)
        {
            m_cAnimation.Stop();
            m_bMaxChargePushState = false;
            m_cModelTransform.localEulerAngles = GlobalParam.vZero;
            m_cModelTransform.localPosition = GlobalParam.vZero;
        }
        m_bChargePushMove = false;
        m_bHitStopPlaying = false;
        m_bHitStopLock = false;
        m_cHitStopPair = null;
        m_bFixedCharacterDestroy = false;

        m_nColCubeID = -1;

        bool bResult = EffectManager.StopEffect(ref m_nChargePushEffectHandle);
        if (!bResult)
        {
            m_nChargePushEffectHandle = EffectManager.ERROR_HANDLE;
        }
        for (int i = 0; i < m_lstMoveEffectHandle.Count; ++i)
        {
            int nHandle = m_lstMoveEffectHandle[i];
            EffectManager.StopEffect(ref nHandle);
        }
        m_lstMoveEffectHandle.Clear();
        for (int i = 0; i < m_lstInvolvedCharacter.Count; ++i)
        {
            InvolvedCharacterData cData = m_lstInvolvedCharacter[i];
            cData.cCharacter.DamageFinish();
            cData.cCharacter.EndCollisionToMovedCube();
        }
        m_lstInvolvedCharacter.Clear();

        m_bCharacterCreateCube = false;
    }

    public void SetFieldAddress(int nPosX, int nPosZ)
    {
        m_cFieldAddress.x = nPosX;
        m_cFieldAddress.y = nPosZ;
    }

    public void GetFieldAddress(ref FieldAddress cAddress)
    {
        cAddress = m_cFieldAddress;
    }

    public void OnStartFall(ref Vector3 vCreatePos)
    {
        Initialize();
        SetFieldAddress((int)vCreatePos.x, (int)vCreatePos.z);
        transform.localPosition = vCreatePos;
        m_bFallFlag = true;
        m_cActions[0].Start();
    }

    public void OnStartFall(ref Vector3 vCreatePos, float fVel)
    {
        Initialize();
        SetFieldAddress((int)vCreatePos.x, (int)vCreatePos.z);
        transform.localPosition = vCreatePos;
        m_bFallFlag = true;
        m_cActions[0].Start(fVel);
    }

    public override void Death_Mine()
    {
        DestroyCube();
    }

    public override void OnTeleportPanel(ref Vector3 vTeleportPos)
    {
        // 移動終了地点を初期化
        Vector3 vDir = GlobalParam.vZero;
        Vector3 vEndPos = GlobalParam.vZero;
        m_cMoveAction.ChangeEndPos(ref vTeleportPos, ref vEndPos, ref vDir);
        m_vPrevPosition = vTeleportPos;
        m_vPrevCheckMoveHitPosition = vTeleportPos;
        m_cSelfTransform.localPosition = vTeleportPos;
        m_cPrevFieldAddress.x = BattleUtility.RoundToInt(vTeleportPos.x);
        m_cPrevFieldAddress.y = BattleUtility.RoundToInt(vTeleportPos.z);
        m_cFieldAddress.x = BattleUtility.RoundToInt(vTeleportPos.x);
        m_cFieldAddress.y = BattleUtility.RoundToInt(vTeleportPos.z);

        m_bUpdateFieldAddress = false;
        UpdateFieldAddress();

        if (m_eMoveEffectID != Effect.EEFFECTID.eID_NULL)
        {
            Effect.EEFFECTID eRushItAttackID = m_eMoveEffectID;
            int nTeleportEffectHandle = m_nChargePushEffectHandle;

            StopMoveEffect();

            m_eMoveEffectID = eRushItAttackID;

            if (m_cMoveAction.IsMove())
            {
                if (nTeleportEffectHandle != EffectManager.ERROR_HANDLE)
                {
                    InputAction_Push.ECHARGE_MODE eMode = InputAction_Push.ECHARGE_MODE.eDEFAULT;
                    // エフェクトの付加
                    if (m_bMaxChargePushState)
                    {
                        eMode = InputAction_Push.ECHARGE_MODE.eCHARGE_FINISH;
                    }

                    StartCubePush(m_cPushCharacter, m_eMoveDir, eMode);
                }
            }
        }
    }

    public SelroZa.CubeInfo GetSelfCubeInfo()
    {
        return m_cSelfCubeData;
    }

    public void PlayMaxChargePushAnimation(EMOVE_DIRECTION eDir)
    {
        m_bMaxChargePushState = true;
        switch (eDir)
        {
            case EMOVE_DIRECTION.eMIN:
            case EMOVE_DIRECTION.eLEFT:
                m_cAnimationState = m_cAnimation.PlayQueued("objmt_cube_max_charge_push_01_lp", QueueMode.PlayNow);
                break;
            case EMOVE_DIRECTION.eTOP:
            case EMOVE_DIRECTION.eBOTTOM:
                m_cAnimationState = m_cAnimation.PlayQueued("objmt_cube_max_charge_push_00_lp", QueueMode.PlayNow);
                break;
        }
    }

    public bool IsMaxChargePushState()
    {
        return m_bMaxChargePushState;
    }

    public void PlayCubeHitStop(float fSlowSpeed)
    {
        m_bHitStopPlaying = true;

        Object_Move_Action.SeqData cSeqData;
        cSeqData = m_cMoveAction.GetApplySeqData();
        if (cSeqData != null)
        {
            DOTweenManager.SetTimeScaleTweenPosition(cSeqData.m_nMoveHandle, fSlowSpeed);
        }


        List<Character> lstInvincible = PlayerManager.GetInvincible();
        for (int i = 0; i < lstInvincible.Count; ++i)
        {
            Physics.IgnoreCollision(m_cCollider, lstInvincible[i].GetCollider(), false);
        }

        m_fHitStopSlowSpeed = fSlowSpeed;

        if (m_cHitStopPair != null)
        {
            m_cHitStopPair.m_bHitStopLock = true;
        }
    }

    public void StopCubeHitStop()
    {
        for (int i = 0; i < m_lstInvolvedCharacter.Count; ++i)
        {
            InvolvedCharacterData cData = m_lstInvolvedCharacter[i];
            cData.cCharacter.EndCollisionToMovedCube();
        }
        m_lstInvolvedCharacter.Clear();

        Object_Move_Action.SeqData cSeqData;
        cSeqData = m_cMoveAction.GetApplySeqData();
        if (cSeqData != null)
        {
            DOTweenManager.SetTimeScaleTweenPosition(cSeqData.m_nMoveHandle, 1.0f);
        }

        if (m_cHitStopPair != null)
        {
            cSeqData = m_cHitStopPair.m_cMoveAction.GetApplySeqData();
            if (cSeqData != null)
            {
                DOTweenManager.SetTimeScaleTweenPosition(cSeqData.m_nMoveHandle, 1.0f);
            }

            m_cHitStopPair.m_bHitStopLock = false;

            m_cHitStopPair = null;
        }

        m_fHitStopSlowSpeed = 0.0f;
        m_bHitStopPlaying = false;
    }

    public List<Character> GetInvolvedCharacters()
    {
        m_lstTempCharacters.Clear();
        for (int i = 0; i < m_lstInvolvedCharacter.Count; ++i)
        {
            m_lstTempCharacters.Add(m_lstInvolvedCharacter[i].cCharacter);
        }

        return m_lstTempCharacters;
    }

    public bool IsChargePushMove()
    {
        return m_bChargePushMove;
    }

    public ESTATE GetState()
    {
        return m_eState;
    }

    public void SetState(ESTATE eState)
    {
        m_eState = eState;
    }

    public bool IsAlive()
    {
        return m_bIsAliveFlag;
    }

    public bool IsDestroyed()
    {
        return !m_bIsAliveFlag;
    }

    public bool IsHitStop()
    {
        return m_bHitStopPlaying;
    }

    public bool IsHitStopLock()
    {
        return m_bHitStopLock;
    }

    public int GetCreateUsedJunkPoint()
    {
        return m_cSelfCubeData.create_used_junk_point;
    }

    public Collider GetCollider()
    {
        return m_cCollider;
    }

    public EMOVE_DIRECTION GetMoveDir()
    {
        return m_eMoveDir;
    }

    public int GetColCubeID()
    {
        return m_nColCubeID;
    }

    public void SetColCubeID(int nID)
    {
        m_nColCubeID = nID;
    }

    public virtual bool IsPushCube(Character cChara, InputAction_Push.ECHARGE_MODE eMode)
    {
        return true;
    }


    public bool GetSkillFlag()
    {
        return m_bSkillFlag;
    }

    public override float GetDistanceDifference()
    {
        Vector3 vPos = m_cSelfTransform.localPosition;
        return (vPos - m_vPrevCheckMoveHitPosition).sqrMagnitude;
    }

    public virtual void StopMoveEffect()
    {
        bool bResult = EffectManager.StopEffect(ref m_nChargePushEffectHandle);
        if (!bResult)
        {
            m_nChargePushEffectHandle = EffectManager.ERROR_HANDLE;
        }

        for (int i = 0; i < m_lstMoveEffectHandle.Count; ++i)
        {
            int nHandle = m_lstMoveEffectHandle[i];
            EffectManager.EffectData cEffect = EffectManager.GetEffectData(ref nHandle);
            if (cEffect != null)
            {
                cEffect.m_cTransform.localPosition = GlobalParam.s_vDisablePos3;
            }

            EffectManager.StopEffect(ref nHandle);
        }
        m_lstMoveEffectHandle.Clear();

        m_eMoveEffectID = Effect.EEFFECTID.eID_NULL;
    }

    public void ResetMoveAnimation()
    {
        m_cAnimation.Stop();
        m_bMaxChargePushState = false;
        m_cChildTrans.localRotation = GlobalParam.qIdentity;
        m_cAnimationState = null;
    }


    protected ItemObject CheckHitItemObject(int nAddressX, int nAddressZ)
    {
        ItemObject cItem = null;

        switch (TileManager.GetSearchObjectID(nAddressX, nAddressZ))
        {
            case ESEARCH_OBJECT_ID.eNORMALCUBE:
            case ESEARCH_OBJECT_ID.eITEM:
            case ESEARCH_OBJECT_ID.ePLAYER:
            case ESEARCH_OBJECT_ID.eENEMY:
            case ESEARCH_OBJECT_ID.eEVENT_CHARA:
            case ESEARCH_OBJECT_ID.eRESPAWN_BOX:
                cItem = TileManager.GetGimmickPanelObject(nAddressX, nAddressZ);
                break;
            case ESEARCH_OBJECT_ID.eLOST_PANEL:
            case ESEARCH_OBJECT_ID.eARROW_PANEL:
            case ESEARCH_OBJECT_ID.eBOMB_PANEL:
            case ESEARCH_OBJECT_ID.eTELEPORT_PANEL:
            case ESEARCH_OBJECT_ID.eDEC_PANEL:
                cItem = TileManager.GetGimmickPanelObject(nAddressX, nAddressZ);
                break;
        }

        if (cItem != null)
        {
            Vector3 vItemPos = cItem.GetSelfTrans().localPosition;
            vItemPos.y = 0.0f;
            Vector3 vCheckPos = m_cSelfTransform.localPosition;

            float fDist = (vItemPos - vCheckPos).sqrMagnitude;
            
            if (cItem.m_eType != ItemObject.EITEM_TYPE.eNONE &&
                cItem.m_eType != ItemObject.EITEM_TYPE.eDECELERATION &&
                cItem.m_eType != ItemObject.EITEM_TYPE.eTELEPORT &&
                m_lstInvolvedCharacter.Count != 0)
            {
                bool bFlag = true;
                if (m_lstInvolvedCharacter.Count == 1 && m_lstInvolvedCharacter[0].cCharacter.m_ePlayerNo == ECHARACTER_NO.eNONE)
                {
                    bFlag = false;
                }

                if (bFlag)
                {
                    for (int i = 0; i < m_lstInvolvedCharacter.Count; ++i)
                    {
                        if (m_lstInvolvedCharacter[i].cCharacter.m_ePlayerNo == ECHARACTER_NO.eNONE)
                        {
                            continue;
                        }
                        m_lstInvolvedCharacter[i].cCharacter.CheckHitItemObject();
                    }
                    return null;
                }
            }

            if (fDist <= 0.5f * 0.5f)
            {
                bool bResult = cItem.OnCubeHit(this);
                if (bResult)
                {
                    return cItem;
                }
            }
        }

        return null;
    }

    public virtual void OnHitStopPrepend(ref Vector3 vMoveCubePos, NormalCube cPairCube = null)
    {
        m_cSelfTransform.localPosition = vMoveCubePos;

        if (cPairCube != null)
        {
            // 相手のキューブ
            m_cHitStopPair = cPairCube;
            Object_Move_Action.SeqData cSeqData;
            cSeqData = m_cHitStopPair.m_cMoveAction.GetApplySeqData();
            if (cSeqData != null)
            {
                DOTweenManager.SetTimeScaleTweenPosition(cSeqData.m_nMoveHandle, 0f);
            }
        }
    }

    // 落下が着地した時
    public virtual void OnFallLanding()
    {
        m_bFallFlag = false;
        SetState(ESTATE.eDEFAULT);

        Vector3 vHitPos = m_cSelfTransform.position;
        EffectManager.PlayEffect(Effect.EEFFECTID.eID_CUBE_LANDING, ref vHitPos, true, true);
    }

    public bool IsFall()
    {
        if (m_bFallFlag)
        {
            return true;
        }

        if (m_eState == ESTATE.eFALL || m_eState == ESTATE.eFALL_WAIT)
        {
            return true;
        }

        return false;
    }
    #endregion
}
