using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using DG.Tweening;
using GamepadInput;

/// <summary>
/// Unity adds these components when the script is attached; Create fetches the Rigidbody, the
/// Collider and the Object_Move_Action with GetComponent and uses them without null checks.
/// </summary>
[RequireComponent(typeof(Object_Move_Action))]
[RequireComponent(typeof(Rigidbody))]
[RequireComponent(typeof(CapsuleCollider))]

public abstract class Character : BaseObject
{
    /// <summary>
    /// Indexes the second dimension of m_cModelTransforms through GetTransform(ECHARA_TRANSFORM).
    /// SetTransform fills only the columns from eROOT to eCOCKPIT, in the order of its lookups, and
    /// eNONE must never be used as an index.
    /// </summary>
    public enum ECHARA_TRANSFORM
    {
        eNONE = -1,
        eROOT,
        eHEAD,
        eLEFT_HAND,
        eRIGHT_HAND,
        eLEFT_LEG,
        eRIGHT_LEG,
        eCOCKPIT,
        eBOSS_LEG_LEFT_F_01,
        eBOSS_LEG_LEFT_F_02,
        eBOSS_LEG_LEFT_F_03,
        eBOSS_LEG_LEFT_B_01,
        eBOSS_LEG_LEFT_B_02,
        eBOSS_LEG_LEFT_B_03,
        eBOSS_LEG_RIGHT_F_01,
        eBOSS_LEG_RIGHT_F_02,
        eBOSS_LEG_RIGHT_F_03,
        eBOSS_LEG_RIGHT_B_01,
        eBOSS_LEG_RIGHT_B_02,
        eBOSS_LEG_RIGHT_B_03,
        eMAX
    }

    /// <summary>
    /// One stage of a charged push: the wait before the next stage, the extra push power, and the
    /// sound and effect for the stage. m_cChargeParam holds the stages, and Create passes that
    /// array to InputAction_Push.
    /// </summary>
    [System.Serializable]
    public class ChargePushParam
    {
        public string m_strName = string.Empty;
        public float m_fNextChargeTime;
        public int m_nAddPushPower;
        public SoundLabel.ESEID m_eSoundID;
        public Effect.EEFFECTID m_eEffectID;

        public ChargePushParam() { }
        /// <summary>
        /// Copies every field by value so that StartUltimate can keep a snapshot in
        /// m_aBeforeChargeParam and FinishUltimate can restore it, without the two arrays sharing
        /// stage objects.
        /// </summary>
        public void SetParam(ChargePushParam cParam)
        {
            m_strName = cParam.m_strName;
            m_fNextChargeTime = cParam.m_fNextChargeTime;
            m_nAddPushPower = cParam.m_nAddPushPower;
            m_eSoundID = cParam.m_eSoundID;
            m_eEffectID = cParam.m_eEffectID;
        }
    };

    /// <summary>
    /// Local positions of the crown under the head transform when this character leads in point
    /// mode; Update uses the MAGNEX offset only for eID_PLAYER_CHARA_MAGNEX.
    /// </summary>
    private readonly Vector3 CROWN_OFFSET = new Vector3(-0.4f, 0.04f, -0.06f);
    private readonly Vector3 CROWN_OFFSET_MAGNEX = new Vector3(-0.7f, 0.04f, -0.06f);


    /// <summary>
    /// One entry per level, filled by CreateModel and read with (int)GetCurrentLevel() throughout,
    /// so an entry must exist for every level the status can reach; entries stay null until
    /// CreateModel runs.
    /// </summary>
    [SpaceAttribute(8.0f)] [SerializeField] public ModelData[]   m_aModelData = new ModelData[3];
    [SpaceAttribute(8.0f)] [SerializeField] public GameObject    m_cModelList;
    /// <summary>
    /// Only the radius is used. It is the normal junk suction radius, rebuilt from data plus
    /// m_fJunkSuctionPowerUp and set back to m_fDefaultJunkAroundRadius when power-ups are lost.
    /// </summary>
    [SpaceAttribute(8.0f)] [SerializeField] protected SphereCollider m_cJunk_Around;
    [SpaceAttribute(8.0f)] [SerializeField] public GamePad.Index m_eGamePadIndex;
    [SpaceAttribute(8.0f)] [SerializeField] public Chara_Status  m_cStatus;

    public Chara.EPLAYER_CHARACTER_ID m_ePlayerID;
    public Animator m_cAnimator;
    public StateManager m_cStateManager;
    /// <summary>
    /// Set by ToBeMoved_ByArrow. While the state is eDAMANGE, this flag still lets
    /// UpdateSuctionJunk and UpdateAcquireJunkObject collect junk.
    /// </summary>
    public bool m_bGetJunkFlag;
    /// <summary>
    /// True from StartInvincible to FinishInvincible. It blocks faint, mine, meteor and
    /// audience-bomb hits, lost-panel junk loss, hit stops, and junk suction and pickup. It also
    /// makes push sweeps stop only on metal cubes and field edges.
    /// </summary>
    public bool m_bInvincibleFlag;
    [SerializeField] public InputBehabior m_cInputBehabior;
    public Object_Move_Action m_cObjectMoveAction;
    protected int m_nCollisionID;
    protected ID m_cCollisionID;
    protected bool m_bPause;
    /// <summary>
    /// Remaining lives. DeathFunc decrements it in survival and boss modes, AcquireLifeUp raises
    /// it, and RedoHpStock and UndoHpStock step it by one.
    /// </summary>
    protected int m_nHpStockCount;
    /// <summary>
    /// Set by PlayCubeHitStop and cleared by StopCubeHitStop. While it is set, Update skips
    /// clamping and contact checks, the metal-cube escape is blocked, and UpdateCheckHitStop and
    /// UpdateCollisionToMovedCube return early.
    /// </summary>
    private bool m_bCubeHitStopPlaying;
    /// <summary>
    /// Suction radius computed by SetDataParam; LostPowerupItem and the mission power-up rebuild
    /// start from this value.
    /// </summary>
    protected float m_fDefaultJunkAroundRadius;
    protected float m_fMaxAxis;
    protected GameDefine.ETEAM_TYPE m_eTeamID;
    protected Chara.ECHARACTER_SKIN_ID m_eSkinID;
    protected Collider m_cCollider;
    /// <summary>
    /// Zero-based rank; IsBottomJunkPointRank compares it with 3, and GetJunkPointRank reports it
    /// one-based.
    /// </summary>
    public int m_nJunkPointRank;
    /// <summary>
    /// Response box for this player number, fetched in SetDataParam and shared with the sibling on
    /// a mode change.
    /// </summary>
    protected ResponseBoxController m_cResponseBoxController;
    /// <summary>
    /// True while another character's push chain is carrying this one. Update checks it to skip the
    /// metal-cube escape, and OnCompleteMoveAction, OnPlayMoveAction, DamageFinish and DeathFunc
    /// clear it for every chained character.
    /// </summary>
    protected bool m_bAddInvolvedFlag;
    /// <summary>
    /// Pooled crown object that exists only in point battle mode; whenever it should be hidden it
    /// is parked at s_vDisablePos3.
    /// </summary>
    protected Transform m_cCrownTrans;
    protected bool m_bPlayer;
    /// <summary>
    /// True while a moving cube or the boss carries this character, from StartCollisionToMovedCube
    /// or StartCollisionToMovedBoss until EndCollisionToMovedCube. Carried characters are not added
    /// to push chains and do not touch items in Update.
    /// </summary>
    public bool m_bMovingCubeAdsorb;
    public Stage.ECUBE_ID m_eCreateBlockID;
    /// <summary>
    /// Duration handed to the deceleration action (slot 4) by StartDecAction before that action
    /// starts.
    /// </summary>
    public float m_fDecTime;
    /// <summary>
    /// The component for the other control mode on the same GameObject, chosen in SetPlayerNo:
    /// PlayerCharacter for an NPC, NPC_Character for a player.
    /// </summary>
    public Character m_cCharaModeOther;
    protected Chara_Animation m_cAnimationCallback;
    /// <summary>
    /// Duration set by StartUltimate before the ultimate disk action (slot 5) reads its parameters.
    /// </summary>
    public float m_fUltimateTime;
    public SelroZa.CharacterInfo m_cInfo;
    public bool m_bUltimateFlag;
    private bool m_bIsEnemyFlag;
    private TimelineEventCharaActor m_cTimelineEventActor;
    /// <summary>
    /// Set by StartCollisionToMovedBoss. It switches OnUpdateMoveAction to the path that destroys
    /// cubes ahead until the character must be clamped at the field edge, where the flag is
    /// cleared.
    /// </summary>
    private bool m_bBossAttack;
    /// <summary>
    /// Trail effect chosen by StartCharaPush from the pusher's skin. The value eID_NULL disables
    /// PlayMoveEffect and is restored each time the trail is stopped.
    /// </summary>
    private Effect.EEFFECTID m_eMoveEffectID;

    [HeaderAttribute("移動量")]
    [SpaceAttribute(8.0f)] [SerializeField] public float      m_fVel             = 5.0f;
    [SpaceAttribute(8.0f)] [SerializeField] public float      m_fConstVelValue   = 3.5f;
    [SpaceAttribute(8.0f)] [SerializeField] public ECHARACTER_NO m_ePlayerNo = ECHARACTER_NO.eNONE;
    /// <summary>
    /// Current tile. x holds the column and y holds the z row, which is why positions compare .z
    /// with .y. The value 99999 lies outside any tile index until SetParam writes the real address.
    /// </summary>
    [SpaceAttribute(8.0f)] [SerializeField] public FieldAddress m_cAddress = new FieldAddress(99999, 99999);
    /// <summary>
    /// Tile where the last trail segment started. OnUpdateMoveAction compares the current address
    /// with it, so a new segment is spawned once per tile entered.
    /// </summary>
    public FieldAddress m_cPrevAddress = new FieldAddress(99999, 99999);
    [SpaceAttribute(8.0f)] [SerializeField] public float      m_fFlashingTime     = 5.0f;
    /// <summary>
    /// Overwritten by SetDataParam with push_object_speed from the character data.
    /// </summary>
    [SpaceAttribute(8.0f)] [SerializeField] public float      m_fMoveTime        = 1.5f;
    [SpaceAttribute(8.0f)] [SerializeField] protected float   m_fMoveMaxTime     = 2.5f;
    /// <summary>
    /// Charge stages. DoAwake writes sounds into stages 1 and 2, and SetDataParam overwrites the
    /// wait and power of indices 0 to 2 from data.
    /// </summary>
    [SpaceAttribute(8.0f)] [SerializeField] public ChargePushParam[] m_cChargeParam = new ChargePushParam[3];

    /// <summary>
    /// Logical animation state. IsMove, IsDefaultState, IsAudienceThrow and junk pickup read this
    /// field rather than the Animator; CheckState is called after most changes to apply it.
    /// </summary>
    [SpaceAttribute(8.0f)] [SerializeField] public ECHARA_ANIM_TYPE m_eState = ECHARA_ANIM_TYPE.eNONE;

    protected Vector2  m_vColTileNum       = GlobalParam.vZero2;
    /// <summary>
    /// Slots are fixed by Create and read by index elsewhere: 0 faint, 1 death, 2 invincible, 3
    /// level checker, 4 deceleration, 5 ultimate disk, 6 damage.
    /// </summary>
    public Character_Action[]    m_cActions        = new Character_Action[8];
    /// <summary>
    /// Slots fixed by Create: 0 no-move, 1 direction, 2 move, 3 rotation, 4 push, 5 petit push, 6
    /// junk ball. PushAction, StopPushAction and GetChargeState address slot 4 directly.
    /// </summary>
    public Chara_InputAction[]   m_cInputActions   = new Chara_InputAction[8];
    /// <summary>
    /// One blocked flag per EMOVE_DIRECTION, indexed by (int)direction. SetCollisionFlag rebuilds
    /// the flags, SetMoveCubeCollisionFlag adds the side facing a moving cube, and CheckPair reads
    /// them in opposite pairs.
    /// </summary>
    [SerializeField] protected CollisionData[] m_cCollisionData = new CollisionData[4];
    /// <summary>
    /// Player number of whoever last crushed this character. It is set by StopCubeHitStop, passed
    /// to LoseJunkFunc, credited with a kill in DeathFunc, then reset to eNONE.
    /// </summary>
    protected ECHARACTER_NO m_ePushCharacterIndex = ECHARACTER_NO.eNONE;
    public Vector2 m_vAxis          = GlobalParam.vZero2;
    /// <summary>
    /// One row per level and one column per ECHARA_TRANSFORM value, filled by SetTransform. The
    /// array is shared by reference on a mode change.
    /// </summary>
    public Transform[,] m_cModelTransforms = new Transform[3, 10];
    public BattleResultPlayerGameParam m_cResultParam = new BattleResultPlayerGameParam();
    private float m_fMoveSpeedScale = 1.0f;
    /// <summary>
    /// Move direction of the cube in the current hit stop, recorded by PlayCubeHitStop.
    /// </summary>
    public EMOVE_DIRECTION m_eSkiped_Direction = EMOVE_DIRECTION.eNONE;
    /// <summary>
    /// Tile where the crush happened. It is the address passed to PlayCubeHitStop, or for a rush
    /// hissatsu block the forward position nearest to this character.
    /// </summary>
    public FieldAddress m_cDeathAddress = new FieldAddress();
    /// <summary>
    /// Characters this one shoves ahead while it is being moved, nearest first; entry i is kept i +
    /// 1 tiles ahead of this character. The constructor argument is only the initial capacity.
    /// </summary>
    protected List<Character> m_lstInvolvedMoveCharacters = new List<Character>(MAX_INVOLVE_CHARA_COUNT);
    /// <summary>
    /// Replaced by CreateModel with one controller per model level.
    /// </summary>
    protected MotionEventController[] m_aMotionEventControllerList = new MotionEventController[2];
    /// <summary>
    /// Start point of the next collision sweep in OnUpdateMoveAction. It advances to the sweep end
    /// each frame unless the chain changed, and it is reset when a move starts or a teleport moves
    /// the character.
    /// </summary>
    private Vector3 m_vPrevCheckMoveHitPosition = GlobalParam.vZero;
    /// <summary>
    /// Handle of the deceleration effect; -1 means none. StartDecAction stops the old handle before
    /// it stores the new one.
    /// </summary>
    public int m_nDecEffectID = -1;

    /// <summary>
    /// Moving cubes that passed over this character while it was invincible. Update uses this list
    /// so that a tracked cube coming to rest on this tile does not trigger the invincible action.
    /// </summary>
    public List<InvincibleData> m_lstInbincibleDatas = new List<InvincibleData>(5);

    /// <summary>
    /// Snapshot of the charge stages, taken at the first StartUltimate and restored by
    /// FinishUltimate. SetChangeParam shares this array with the sibling.
    /// </summary>
    protected ChargePushParam[] m_aBeforeChargeParam = new ChargePushParam[4];

    private EMOVE_DIRECTION m_eMoveDir = EMOVE_DIRECTION.eNONE;
    /// <summary>
    /// Handles of active trail effects. Every stop path parks each effect at s_vDisablePos3, stops
    /// it and clears the list.
    /// </summary>
    private List<int> m_lstMoveEffectHandle = new List<int>(MAX_MOVE_EFFECT_HANDLE_COUNT);

    /// <summary>
    /// Local position at the end of the last Update that got past the alive check.
    /// </summary>
    public Vector3 m_vPrevPosition = GlobalParam.vZero;

    /// <summary>
    /// Initial list capacities only; the lists can grow past them.
    /// </summary>
    private const int MAX_INVOLVE_CHARA_COUNT = 10;
    private const int MAX_MOVE_EFFECT_HANDLE_COUNT = 20;

    protected abstract void MoveFunc();
    /// <summary>
    /// Implemented by subclasses; this class calls it after changing m_eState so that the new state
    /// takes effect.
    /// </summary>
    public abstract void CheckState();
    public abstract override void FaintFinishFunc();

    protected Character(){}

    /// <summary>
    /// Marks the character alive and facing eTOP and binds the status to it. It fixes the sounds of
    /// charge stages 1 and 2, because SetDataParam later writes only waits and power. It also
    /// allocates the snapshot entries that StartUltimate copies into with SetParam.
    /// </summary>
    protected override void DoAwake()
    {
        m_bIsAliveFlag = true;
        m_eDirection = EMOVE_DIRECTION.eTOP;
        m_cStatus.Initialize(this);
        m_cChargeParam[1].m_eSoundID   = SoundLabel.ESEID.eID_CHARGE_PUSH;
        m_cChargeParam[2].m_eSoundID   = SoundLabel.ESEID.eID_CHARGE_PUSH_FINISH;
        for (int nCnt = 0; nCnt < m_aBeforeChargeParam.Length; nCnt++)
        {
            m_aBeforeChargeParam[nCnt] = new ChargePushParam();
        }
    }

    /// <summary>
    /// Builds the action slots whose indices the rest of the class relies on, then caches the
    /// components required by the class attributes. InputAction_Move receives whatever m_fVel holds
    /// at this moment; CalcCharaSpeed rewrites the field when SetDataParam runs. The address is set
    /// to the off-field marker until SetParam places the character.
    /// </summary>
    protected override void Create()
    {
        m_cActions[0] = new FaintAction();
        m_cActions[1] = new DeathAction(this);
        m_cActions[2] = new InvincibleAction();
        m_cActions[4] = new DecelerationAction();
        m_cActions[5] = new UltimateDiskAction();
        m_cActions[6] = new DamageAction();
        m_cActions[3] = new Level_Checker();

        m_cInputActions[0] = new InputAction_NotMove();
        m_cInputActions[1] = new InputAction_Direction();
        m_cInputActions[2] = new InputAction_Move(m_fVel, m_fConstVelValue);
        m_cInputActions[3] = new InputAction_Rotation();
        m_cInputActions[4] = new InputAction_Push(TileManager.s_TileNum_X,
                                                  TileManager.s_TileNum_Z, 
                                                  m_cChargeParam,
                                                  m_fMoveMaxTime);
        m_cInputActions[5] = new InputAction_Petit_Push();
        m_cInputActions[6] = new InputAction_CreateJunkBall();

        base.Create();
        m_cRigidBody       = GetComponent<Rigidbody>();
        m_cCollider        = GetComponent<Collider>();
        m_cTimelineEventActor = GetComponent<TimelineEventCharaActor>();
        m_cInputBehabior   = new InputBehabior();
        m_cObjectMoveAction = GetComponent<Object_Move_Action>();
        m_cAddress = new FieldAddress(99999, 99999);
    }
    
    /// <summary>
    /// Binds the level-1 model's Animator and caches its StateManager in that model's data, so
    /// GetBehaviour runs once per model. CreateModel calls this after all models exist, while the
    /// level-1 model is the active one.
    /// </summary>
    public void InitAnimator()
    {
        Chara_Status.ELEVEL Level = Chara_Status.ELEVEL.eLEVEL_1;
        m_cAnimator = m_aModelData[(int)Level].m_cAnimator;
        if (m_cAnimator == null)
        {
            m_cAnimator = null;
        }
        else
        {
            if (m_aModelData[(int)Level].m_cStateManager == null)
            {
                m_aModelData[(int)Level].m_cStateManager = m_aModelData[(int)Level].m_cAnimator.GetBehaviour<StateManager>();
            }
            m_cStateManager = m_aModelData[(int)Level].m_cStateManager;
        }

        if (m_cStateManager != null)
        {
            m_cStateManager.Initialize(this);
        }
    }

    /// <summary>
    /// Moves animation to the current level's model. If that level's model data is null, as before
    /// CreateModel, nothing happens. Otherwise the new Animator is evaluated once with Update(0),
    /// told to play the previous state (eNONE becomes eIDLE), and linked to its StateManager,
    /// animation callback and AnimRootPosition.
    /// </summary>
    public void SetAnimator()
    {
        Chara_Status.ELEVEL Level = GetCurrentLevel();

        if (m_aModelData[(int)Level] == null)
        {
            return;
        }

        Animator cAnimator = m_aModelData[(int)Level].m_cAnimator;
        ECHARA_ANIM_TYPE eState =  m_eState;
        if (cAnimator == null)
        {
            m_cAnimator = null;
        }
        else
        {
            // 前のアニメーションステートのまま設定されてしまうので、
            // 一旦StateをリセットしてからAnimatorを設定する
            if (eState == ECHARA_ANIM_TYPE.eNONE)
            {
                eState = ECHARA_ANIM_TYPE.eIDLE;
            }
            m_eState = ECHARA_ANIM_TYPE.eIDLE;
            CheckState();

            m_cAnimator = cAnimator;
            m_cAnimator.runtimeAnimatorController = cAnimator.runtimeAnimatorController;
            m_cAnimator.Update(0.0f);
            m_cAnimator.Play(AnimationManager.GetAnimState(eState));

            m_cStateManager = m_aModelData[(int)Level].m_cAnimator.GetBehaviour<StateManager>();
            m_cAnimationCallback = m_aModelData[(int)Level].m_cAnimationCallback;
            Character cSelf = this;
            m_cAnimationCallback.SetCharacter(ref cSelf);
            // Gives the level's AnimRootPosition the speed and axis limit that SetDataParam
            // computed.
            m_aModelData[(int)Level].m_cARP.SetParam(this, m_fVel, m_fMaxAxis);
        }

        // The StateManager binds to this component; on a mode change SetChangeParam calls
        // SetAnimator on the target so the binding follows the active component.
        if (m_cStateManager != null)
        {
            m_cStateManager.Initialize(this);
        }

        // A character that was dead when its model changed keeps its death pose: state application
        // is turned off, IsDeath is set and the death action (slot 1) is restarted on the new
        // animator.
        if (m_eState == ECHARA_ANIM_TYPE.eDEATH)
        {
            m_cStateManager.SetApplyFlag(false);
            m_cAnimator.SetBool("IsDeath", true);
            m_cActions[1].Start(this);
        }

        CheckState();
    }
    
    /// <summary>
    /// Team comes from the player's team index only in local battle and tutorial; every other mode
    /// puts all characters on eMIN. In point mode a pooled crown is attached to the head and parked
    /// out of sight until Update finds this character among the leaders. In local battle, starting
    /// junk points at or above levelup_junk_count trigger one silent level-up.
    /// </summary>
    public virtual void OnCreateCharacter()
    {
        if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE 
          || GameParam.GetGameMode() == GameDefine.EGAME_MODE.eTUTORIAL )
        {
            m_eTeamID = (GameDefine.ETEAM_TYPE)(GameParam.GetPlayerParam(m_ePlayerNo).m_nTeamIndex);
        }
        else
        {
             m_eTeamID = GameDefine.ETEAM_TYPE.eMIN;
        }

        if (BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT)
        {
            Transform cTrans = GetTransform(ECHARA_TRANSFORM.eHEAD);
            m_cCrownTrans = ObjectPoolManager.Instatiate_FromObjectPool(EOBJECT_TYPE.eCROWN, cTrans).transform;
            GameObjectUtil.SetLayer(m_cCrownTrans.gameObject, gameObject.layer, true);
            UpdateCrownParent();
            m_cCrownTrans.localPosition = GlobalParam.s_vDisablePos3;
        }

        if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eLOCAL_BATTLE)
        {
            // Starting points come from the rule set of the current battle mode, indexed by player
            // number. Example: default 25 against a levelup_junk_count of 20 levels the character
            // up once during setup.
            int nDefaultJunkPoint = GameParam.GetBattleRuleParam(BattleManager.GetBattleMode()).m_anDefaultPoints[(int)m_ePlayerNo];
            m_cStatus.SetDefaultJunkPoint(nDefaultJunkPoint);
            if (m_cInfo.levelup_junk_count <= nDefaultJunkPoint)
            {
                // true marks a setup-time level-up: no sound, popup, evolution event or vibration.
                AcquireLevelupItem(true);
            }
        }
        else
        {
            m_cStatus.SetDefaultJunkPoint(0);
        }

        m_cInputActions[4].SetParam(this);
        // Restores the Rigidbody freeze on rotation and height.
        ResetConstraints();
    }
    /// <summary>
    /// Returns the crown to the pool; only point mode creates one, so in other modes nothing
    /// happens.
    /// </summary>
    public void OnDestroyCharacter()
    {
        if (m_cCrownTrans != null)
        {
            ObjectPoolManager.ResetGameObject(m_cCrownTrans.gameObject);
        }
    }

    /// <summary>
    /// Loads the stats of one character ID, which differs per level, into the status, the charge
    /// stages, the suction radius and the derived rates. AcquireLevelupItem and SetChangeParam call
    /// it again, so each step overwrites rather than accumulates; the recorded default radius
    /// includes whatever suction power-up the status holds at that moment.
    /// </summary>
    public virtual void SetDataParam(Chara.ECHARACTER_ID eID)
    {
        m_cInfo = PlayerManager.GetCharacterInfo(eID);

        m_fMoveTime      = (float)m_cInfo.push_object_speed;

        m_fMaxAxis = m_cInfo.max_axis;
        // Reads exactly three stages, so indices 0 to 2 must exist both in m_cChargeParam and in
        // the info arrays.
        for (int nLoop = 0; nLoop < 3; nLoop++)
        {
            m_cChargeParam[nLoop].m_fNextChargeTime = m_cInfo.charge_time[nLoop];
            m_cChargeParam[nLoop].m_nAddPushPower = m_cInfo.charge_attack[nLoop];
        }
        m_cStatus.SetLevelParam(m_cInfo.max_attack_cube, m_cInfo.levelup_junk_count, m_cInfo.junk_reduction_rate);
     
        m_cJunk_Around.radius = (float)m_cInfo.junk_collection_radius + m_cStatus.m_fJunkSuctionPowerUp;
        m_fDefaultJunkAroundRadius = m_cJunk_Around.radius;

        CalcRate();

        // Only characters with a player number get a response box; eNONE characters keep a null
        // one.
        if (m_ePlayerNo != ECHARACTER_NO.eNONE)
        {
            m_cResponseBoxController = PlayerManager.GetResponseBox(m_ePlayerNo);
        }
        // In mission mode, power-ups are rebuilt from the item counts saved for the player, adding
        // one item value per item held. Example: two oil items whose parameter is 1 give
        // m_nCubePushPowerUp = 2, and each value is cast to int before it is added.
        if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION
            && m_ePlayerNo != ECHARACTER_NO.eNONE)
        {
            // パワーアップ値設定
            m_cStatus.m_nCubePushPowerUp = 0;
            m_cStatus.m_fMoveSpeedPowerUp = 0.0f;
            m_cStatus.m_fJunkSuctionPowerUp = 0.0f;

            int num = 0;
            num = GameParamUtil.GetPlayerPowerupItemCount(m_ePlayerNo, Item.EITEM_ID.eID_OIL_POWER_UP);
            for (int i = 0; i < num; i++)
            {
                m_cStatus.m_nCubePushPowerUp += (int)ItemManager.GetItemData(Item.EITEM_ID.eID_OIL_POWER_UP).item_params[(int)ItemManager.EITEMPARAM.eID_OIL_POWER_UP_DEC_SPEED];
            }
            num = GameParamUtil.GetPlayerPowerupItemCount(m_ePlayerNo, Item.EITEM_ID.eID_MOVE_SPEED_UP);
            for (int i = 0; i < num; i++)
            {
                m_cStatus.m_fMoveSpeedPowerUp += ItemManager.GetItemData(Item.EITEM_ID.eID_MOVE_SPEED_UP).item_params[(int)ItemManager.EITEMPARAM.eID_MOVE_UP_VALUE];
            }
            num = GameParamUtil.GetPlayerPowerupItemCount(m_ePlayerNo, Item.EITEM_ID.eID_HAND_CLEANER_POWER_UP);
            for (int i = 0; i < num; i++)
            {
                m_cStatus.m_fJunkSuctionPowerUp += ItemManager.GetItemData(Item.EITEM_ID.eID_HAND_CLEANER_POWER_UP).item_params[(int)ItemManager.EITEMPARAM.eID_HAND_CLEANER_POWER_UP_VALUE];
            }
            m_cJunk_Around.radius = m_fDefaultJunkAroundRadius + m_cStatus.m_fJunkSuctionPowerUp;
        }

        // Every non-null input action and action slot rereads the values loaded above; null slots
        // are skipped.
        for (int nLoop = 0; nLoop < m_cInputActions.Length; nLoop++)
        {
            if (m_cInputActions[nLoop] != null)
            {
                m_cInputActions[nLoop].SetParam(this);
            }
        }
        for (int nLoop = 0; nLoop < m_cActions.Length; nLoop++)
        {
            if (m_cActions[nLoop] != null)
            {
                m_cActions[nLoop].SetParam(this);
            }
        }
        m_cObjectMoveAction.SetParam(this);

        // The animator is bound last, so its AnimRootPosition receives the m_fVel and m_fMaxAxis
        // computed above.
        SetAnimator();
    }
    /// <summary>
    /// Entry point for placing a character, and the order matters. SetPlayerNo sets m_ePlayerNo,
    /// which SetDataParam needs for the response box and power-ups and CreateModel needs for skin
    /// materials. SetDataParam computes the speed and axis that CreateModel hands to each model.
    /// OnCreateCharacter runs last because it reads the head transform and may level up the built
    /// models.
    /// </summary>
    public virtual void SetParam(GamepadInput.GamePad.Index eIndex, 
                                   ECHARACTER_NO ePlayerNo, 
                                   bool bCpu, 
                                   Chara.ECHARACTER_ID eID, 
                                   Chara.EPLAYER_CHARACTER_ID ePlayerID,
                                   Chara.ECHARACTER_SKIN_ID eSkinID,
                                   Stage.ECUBE_ID eCreateBlockID,
                                   int nX, 
                                   int nZ)
    {
        m_ePlayerID = ePlayerID;
        m_eSkinID = eSkinID;
        SetPlayerNo(eIndex, ePlayerNo, bCpu);

        SetDataParam(eID);
        {
            CreateModel(ePlayerID, eSkinID);
        }

        SetCubeID(eCreateBlockID);
        SetIsEnemyFlag(false);
        m_cAddress.Set(nX,nZ);

        OnCreateCharacter();
    }
    
    /// <summary>
    /// Fills the status push powers and m_fVel from the loaded character info; the order of the
    /// three calls does not matter, since each writes a different value.
    /// </summary>
    protected void CalcRate()
    {
        CalcCharaAttack();
        CalcCubeAttack();
        CalcCharaSpeed();
    }
    
    /// <summary>
    /// Treats the data value as a percentage of the configured span and rounds up. Example: min 10
    /// and max 60 give a span of 50 and a factor of 0.5, so attack_character 75 becomes ceil(37.5)
    /// = 38.
    /// </summary>
    protected virtual void CalcCharaAttack()
    {
        int nMin = CharaParamDefine.s_MinCharaAttack;
        int nMax = CharaParamDefine.s_MaxCharaAttack;
        int Value = nMax - nMin;
        float fParm = Value * 0.01f;
        float fCalcAttack = Mathf.Ceil((float)m_cInfo.attack_character * fParm);
        m_cStatus.m_cCurrentLevelParam.m_nCharaPushPower = (int)fCalcAttack;
    }
    
    /// <summary>
    /// Same scaling as CalcCharaAttack, using the cube attack bounds, with the result written to
    /// the cube push power.
    /// </summary>
    protected virtual void CalcCubeAttack()
    {
        int nMin = CharaParamDefine.s_MinCubeAttack;
        int nMax = CharaParamDefine.s_MaxCubeAttack;
        int Value = nMax - nMin;
        float fParm = Value * 0.01f;
        float fCalcAttack = Mathf.Ceil((float)m_cInfo.attack_cube * fParm);
        m_cStatus.m_cCurrentLevelParam.m_nCubePushPower = (int)fCalcAttack;
    }
    
    /// <summary>
    /// Same percentage scaling without rounding; the result replaces m_fVel. Example: a speed range
    /// of 2 to 7 and move_speed 80 give 5 * 0.8 = 4.0.
    /// </summary>
    protected virtual void CalcCharaSpeed()
    {
        float fMin  = CharaParamDefine.s_MinSpeed;
        float fMax  = CharaParamDefine.s_MaxSpeed;
        float fValue = fMax - fMin;
        float fParm = fValue * 0.01f;
        float fCalcSpeed = m_cInfo.move_speed * fParm;
        m_fVel = fCalcSpeed;
    }

    public void SetCubeID(Stage.ECUBE_ID eID)
    {
        m_eCreateBlockID = eID;
    }

    /// <summary>
    /// Instantiates one model per level listed for the player character, under m_cModelList. Each
    /// model gets a skin material, its ModelData, its transform row and a MotionEventController.
    /// Only the level-0 model stays active, then the animator and animation callback are bound.
    /// </summary>
    public virtual void CreateModel(Chara.EPLAYER_CHARACTER_ID eID,Chara.ECHARACTER_SKIN_ID eSkinID)
    {
        SelroZa.PlayerCharacterInfo cInfo = PlayerManager.GetPlayerCharacterInfo(eID);
        int nModelNo = cInfo.characters.Length;
        m_aMotionEventControllerList = new MotionEventController[nModelNo];

        for (int nLoop = 0; nLoop < nModelNo; nLoop++)
        {
            Chara_Status.ELEVEL eLv = (Chara_Status.ELEVEL)nLoop;
            GameObject cModel = PlayerManager.GetCharacterModel(eID, eLv);
            GameObject cInstanceObject = Instantiate<GameObject>(cModel, m_cModelList.transform);
            GameObjectUtil.SetLayer(cInstanceObject, 9, true);
            Renderer cRender = cInstanceObject.GetComponentInChildren<Renderer>();
            if (cRender != null)
            {
                // The material is chosen by player number and level, so SetPlayerNo must have run
                // first.
                cRender.material = CharacterSkinManager.GetCharacterSkinMaterial(m_ePlayerNo, (Chara_Status.ELEVEL)nLoop);
            }

            if (cInstanceObject != null)
            {
                // ModelData reads the instance's Animator, AnimRootPosition and Chara_Animation;
                // SetTransform then records its named children for GetTransform.
                m_aModelData[nLoop] = new ModelData(this, ref cInstanceObject, nLoop);
                SetTransform(nLoop, ref cInstanceObject);

                AnimRootPosition arp = cInstanceObject.GetComponent<AnimRootPosition>();

                // Added at runtime, so the prefab does not need to carry this component.
                m_aMotionEventControllerList[nLoop] = cInstanceObject.AddComponent<MotionEventController>();
                m_aMotionEventControllerList[nLoop].Setup(this);

                SelroZa.CharacterInfo cCharaInfo = DatabaseFile.GetDatabaseInfoForHash<SelroZa.CharacterInfo>(DatabaseManager.s_cCharacter.data, cInfo.characters[nLoop]);

                // The model's AnimRootPosition is configured with m_fVel and m_fMaxAxis as
                // computed by SetDataParam.
                arp.SetParam(this, m_fVel, m_fMaxAxis);

                // Only the level-0 model starts active. AcquireLevelupItem swaps the active model
                // later, and GetActiveModel finds it by activeSelf.
                if (nLoop != 0)
                {
                    cInstanceObject.SetActive(false);
                }
            }
        }

        InitAnimator();
        // GetComponentInChildren searches only active objects by default, so this finds the
        // callback on the level-0 model.
        m_cAnimationCallback = GetComponentInChildren<Chara_Animation>();
    }
    
    /// <summary>
    /// Fills one level's row of m_cModelTransforms by finding the children whose name hash equals
    /// each constant. The column is the lookup order, and GetTransform(ECHARA_TRANSFORM) reads it
    /// as the enum value, so reordering these lines remaps the enum. A missing child leaves null in
    /// its slot.
    /// </summary>
    protected void SetTransform(int nIndex, ref GameObject cObj)
    {
        int nCnt = 0;
        Transform cTran = cObj.transform;
        Transform cSetTrans = null;
        List<GameObject> lsChildTransform = GameDefine.GetAllObject(cObj);
        cSetTrans = GetTransform(ref lsChildTransform, 330435699);  m_cModelTransforms[nIndex, nCnt++]  = cSetTrans;
        cSetTrans = GetTransform(ref lsChildTransform, 330290330);  m_cModelTransforms[nIndex, nCnt++]  = cSetTrans;
        cSetTrans = GetTransform(ref lsChildTransform, -1661946714); m_cModelTransforms[nIndex, nCnt++] = cSetTrans;
        cSetTrans = GetTransform(ref lsChildTransform, -631891924); m_cModelTransforms[nIndex, nCnt++]  = cSetTrans;
        cSetTrans = GetTransform(ref lsChildTransform, 1593784870); m_cModelTransforms[nIndex, nCnt++]  = cSetTrans;
        cSetTrans = GetTransform(ref lsChildTransform, 1599325996); m_cModelTransforms[nIndex, nCnt++]  = cSetTrans;
        cSetTrans = GetTransform(ref lsChildTransform, 55052877);   m_cModelTransforms[nIndex, nCnt++]  = cSetTrans;
        
    }

    /// <summary>
    /// Linear search that returns the first object whose name hash matches, or null. Its cost grows
    /// with the number of descendants and is paid seven times per model.
    /// </summary>
    private Transform GetTransform(ref List<GameObject> lObjs, int nHash)
    {
        for (int nCnt = 0; nCnt < lObjs.Count; nCnt++)
        {
            int nTemp = UtilHash.GetStringHash(lObjs[nCnt].name);
            if (nTemp == nHash)
            {
                return lObjs[nCnt].transform;
            }
        }

        return null;
    }

    /// <summary>
    /// Clears every blocked-direction flag and forgets the last crusher.
    /// </summary>
    public override void Initialize()
    {
        for (int nCnt = 0; nCnt < m_cCollisionData.Length; nCnt++)
        {
            m_cCollisionData[nCnt].m_bIsCollision = false;
        }

        m_ePushCharacterIndex = ECHARACTER_NO.eNONE;
    }

    /// <summary>
    /// Per-frame upkeep of position, tile address, crown, invincibility and item contact. Movement
    /// itself is driven by Object_Move_Action and the action slots.
    /// </summary>
    protected virtual void Update()
    {
        // Paused characters do nothing here. The pause flag is set while a cube or boss carries
        // the character and by FinishFunc.
        if (m_bPause)
        {
            return;
        }
                
        // During a hit stop PlayCubeHitStop has placed the character against the cube, so it is
        // neither clamped nor checked for contact with others.
        if( !IsCubeHitStopPlaying() )
        {
            ClampFieldOutPosition ();

            //  キャラ同士の当たり判定
            CheckPlayerCollision() ;
            // Zeroing velocity every frame keeps velocity gained from physics contacts from
            // carrying into the next frame.
            m_cRigidBody.velocity = GlobalParam.vZero;
        }

        int nX = 0;
        int nZ = 0;
        // The small boss is rounded from its world position and everyone else from the local
        // position under the field, matching ClampFieldOutPosition and UpdateFieldAddress.
        if( m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS )
        {
            nX = BattleUtility.RoundToInt(m_cSelfTransform.position.x);
            nZ = BattleUtility.RoundToInt(m_cSelfTransform.position.z);
        }
        else
        {
            nX = BattleUtility.RoundToInt(m_cSelfTransform.localPosition.x);
            nZ = BattleUtility.RoundToInt(m_cSelfTransform.localPosition.z);
        }

        // On entering a new tile, the address and the blocked-direction flags are refreshed. A
        // tile without an arrow panel clears the arrow ID on the move action.
        if ( nX != m_cAddress.x || nZ != m_cAddress.y )
        {
            UpdateFieldAddress();
            SetCollisionFlag();

            Item_Arrow cItem = TileManager.GetArrowPanelObject(nX, nZ);
            if (cItem == null)
            {
                m_cObjectMoveAction.ResetID(EPUSH_OBJECT_TYPE.eARROW);
            }
        }

        // A dead character hides its crown and skips the rest: leadership, invincibility tracking,
        // metal escape and items.
        if (m_bIsAliveFlag == false)
        {
            if (BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT)
            {
                m_cCrownTrans.localPosition = GlobalParam.s_vDisablePos3;
            }
            return;
        }

        if (BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT)
        {
            // GetMostPointCharacter can return several characters on a tie, and each of them shows
            // the crown.
            List<Character> cMostPointCharacter = BattleManager.GetMostPointCharacter();
            bool bMostPoint = false;
            for (int nCnt = 0; nCnt < cMostPointCharacter.Count; nCnt++)
            {
                if (cMostPointCharacter[nCnt].m_ePlayerNo == m_ePlayerNo)
                {
                    bMostPoint = true;
                    break;
                }
            }

            if (bMostPoint)
            {
                Vector3 localPos = CROWN_OFFSET;
                if (m_ePlayerID == Chara.EPLAYER_CHARACTER_ID.eID_PLAYER_CHARA_MAGNEX)
                {
                    localPos = CROWN_OFFSET_MAGNEX;
                }
                m_cCrownTrans.localPosition = localPos;


            }
            else
            {
                m_cCrownTrans.localPosition = GlobalParam.s_vDisablePos3;
            }
        }

        // While invincible, the cubes on the current tile are matched against the tracked list,
        // and falling cubes are ignored in both passes. If no tracked cube matched, a resting cube
        // triggers the invincible action (slot 2) and a moving cube is recorded. If any tracked
        // cube matched, neither happens.
        if (m_bInvincibleFlag)
        {
            List<NormalCube> cList = TileManager.GetNormalCubes(m_cAddress.x, m_cAddress.y);
            if (cList.Count != 0)
            {
                bool bExistFlag = false;
                for (int nLoop = 0; nLoop < cList.Count; nLoop++)
                {
                    if (cList[nLoop].IsFall())
                    {
                        continue;
                    }
                    for (int nCnt = 0; nCnt < m_lstInbincibleDatas.Count; nCnt++)
                    {
                        if (cList[nLoop].GetUniqueID() == m_lstInbincibleDatas[nCnt].m_cCube.GetUniqueID())
                        {
                            m_lstInbincibleDatas[nCnt].m_bExist = true;
                            bExistFlag = true;
                        }
                    }
                }
                for (int nLoop = 0; nLoop < cList.Count; nLoop++)
                {
                    if (cList[nLoop].IsFall())
                    {
                        continue;
                    }
                    if (cList[nLoop].m_cMoveAction.IsMove() == false)
                    {
                        if (bExistFlag == false)
                        {
                            m_cActions[2].Action(this);
                        }
                    }
                    else
                    {
                        if (bExistFlag == false)
                        {
                            m_lstInbincibleDatas.Add(new InvincibleData(cList[nLoop]));
                        }
                    }
                }
            }
            // Walks backwards so that RemoveAt does not skip entries. A record added this frame
            // survives its first check through IsExist; after that it survives only if it was
            // marked present, and the mark is cleared for the next frame. Example: a cube recorded
            // while sliding through and gone from the tile next frame is dropped then.
            for (int nLoop = m_lstInbincibleDatas.Count - 1; nLoop >= 0; nLoop--)
            {
                if (m_lstInbincibleDatas[nLoop].IsExist() == false)
                {
                    m_lstInbincibleDatas.RemoveAt(nLoop);
                }
                else
                {
                    m_lstInbincibleDatas[nLoop].m_bExist = false;
                }
            }
        }

        // Standing on a tile with a metal cube is resolved only when the character is alive, not
        // carried by a cube or a chain, not in hit stop and not moving. The metal cube must exist
        // and not be falling, and then the character jumps to the first safe neighbour and is
        // forced to idle.
        if (m_bIsAliveFlag == true
          && !IsMovingCubeAdsorb() 
          && !IsMovingCharaAdsorb() 
          && !IsCubeHitStopPlaying() 
          && !m_cObjectMoveAction.IsMove()
          && m_bAddInvolvedFlag == false 
          && TileManager.ExistMetalCubeObject(nX, nZ) )
        {
            MetalObject cCube = TileManager.GetMetalCube(nX, nZ);
            if (cCube && cCube.IsFall() == false)
            {
                Vector3 vPos = m_cSelfTransform.localPosition;
                GetSafeAreaPosition(nX, nZ, ref vPos);
                m_cSelfTransform.localPosition = vPos;
                m_eState = ECHARA_ANIM_TYPE.eIDLE;
                CheckState();
            }
        }
        // Carried characters do not touch items here; UpdateCollisionToMovedCube and
        // CheckMoveActionHit check items for them.
        if (IsMovingCubeAdsorb() == false
          && IsMovingCharaAdsorb() == false)
        {
            CheckHitItemObject(m_cAddress.x, m_cAddress.y);
        }

        m_vPrevPosition = m_cSelfTransform.localPosition;
    }

    /// <summary>
    /// Tries the tiles at z + 1, z - 1, x - 1 and x + 1 in that order, then the offsets from
    /// AIManager, and writes the first tile whose search ID counts as a safe area into x and z of
    /// vPos. If none is safe, vPos is left unchanged; y is never touched.
    /// </summary>
    private void GetSafeAreaPosition(int nSelfX, int nSelfZ, ref Vector3 vPos)
    {
        ESEARCH_OBJECT_ID eSearchObjectID = ESEARCH_OBJECT_ID.eNONE;
        eSearchObjectID = TileManager.GetSearchObjectID(nSelfX, nSelfZ + 1);
        if (TileManager.IsSafeArea(eSearchObjectID))
        {
            vPos.x = nSelfX;
            vPos.z = nSelfZ + 1;
            return;
        }

        eSearchObjectID = TileManager.GetSearchObjectID(nSelfX, nSelfZ - 1);
        if (TileManager.IsSafeArea(eSearchObjectID))
        {
            vPos.x = nSelfX;
            vPos.z = nSelfZ - 1;
            return;
        }

        eSearchObjectID = TileManager.GetSearchObjectID(nSelfX - 1, nSelfZ);
        if (TileManager.IsSafeArea(eSearchObjectID))
        {
            vPos.x = nSelfX - 1;
            vPos.z = nSelfZ;
            return;
        }

        eSearchObjectID = TileManager.GetSearchObjectID(nSelfX + 1, nSelfZ);
        if (TileManager.IsSafeArea(eSearchObjectID))
        {
            vPos.x = nSelfX + 1;
            vPos.z = nSelfZ;
            return;
        }

        int[] X = AIManager.GetValueX();
        int[] Z = AIManager.GetValueZ();
        for (int nLoop = 0; nLoop < X.Length; nLoop++)
        {
            eSearchObjectID = TileManager.GetSearchObjectID(nSelfX + X[nLoop], nSelfZ + Z[nLoop]);
            if (TileManager.IsSafeArea(eSearchObjectID))
            {
                vPos.x = nSelfX + X[nLoop];
                vPos.z = nSelfZ + Z[nLoop];
                break;
            }
        }
    }

    /// <summary>
    /// Keeps the character inside the field. The small boss is clamped in world space and everyone
    /// else in the field's local space.
    /// </summary>
    public void ClampFieldOutPosition()
    {
        if( m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS )
        {
            Vector3 vPos = m_cSelfTransform.position;
            ClampFieldOutPosition(ref vPos);
            m_cSelfTransform.position = vPos;
        }
        else
        {
            Vector3 vPos = m_cSelfTransform.localPosition;
            ClampFieldOutPosition(ref vPos);
            m_cSelfTransform.localPosition = vPos;
        }
        
    }

    /// <summary>
    /// Rounds the position to a tile and stores it, with z going into y. Example: local position
    /// (3.4, 0, 6.6) gives address (3, 7).
    /// </summary>
    public void UpdateFieldAddress()
    {
        int nX = 0;
        int nZ = 0;

        if( m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS )
        {
            nX = BattleUtility.RoundToInt(m_cSelfTransform.position.x);
            nZ = BattleUtility.RoundToInt(m_cSelfTransform.position.z);
        }
        else
        {
            nX = BattleUtility.RoundToInt(m_cSelfTransform.localPosition.x);
            nZ = BattleUtility.RoundToInt(m_cSelfTransform.localPosition.z);
        }

        m_cAddress.x = nX;
        m_cAddress.y = nZ;
    }
    
    /// <summary>
    /// Compares this character's rounded tile with the stored address of every other player number
    /// from eNO_1 up to, but not including, eENEMY_01. Each match calls OnHitChara_Callback;
    /// enemies and empty slots are skipped.
    /// </summary>
    private void CheckPlayerCollision()
    {
        int nX = BattleUtility.RoundToInt(transform.localPosition.x);
        int nZ = BattleUtility.RoundToInt(transform.localPosition.z);
        for (ECHARACTER_NO eCharacterNo = ECHARACTER_NO.eNO_1; eCharacterNo < ECHARACTER_NO.eENEMY_01; eCharacterNo++)
        {
            if (eCharacterNo == m_ePlayerNo)
            {
                continue;
            }
            Character cTargetCharacter = PlayerManager.GetCharacter(eCharacterNo);
            if (cTargetCharacter == null)
            {
                continue;
            }
            int nTargetX = cTargetCharacter.m_cAddress.x;
            int nTargetZ = cTargetCharacter.m_cAddress.y;
            if (nX == nTargetX &&
              nZ == nTargetZ )
            {
                OnHitChara_Callback( cTargetCharacter );
            }
        }
    }

    /// <summary>
    /// Clamps x and z to the tile range from 0 to tile count - 1 and reports whether anything
    /// changed. Example: with 10 columns, x = 10.3 becomes 9 and the method returns true. Several
    /// callers treat true as reaching the field edge.
    /// </summary>
    protected bool ClampFieldOutPosition(ref Vector3 vPos)
    {
        bool bFlag = false;
        if (TileManager.s_TileNum_X - 1.0f < vPos.x)
        {
            bFlag = true;
            vPos.x = TileManager.s_TileNum_X - 1.0f;
        }
        else if (vPos.x < 0.0f)
        {
            bFlag = true;
            vPos.x = 0.0f;
        }
        if (TileManager.s_TileNum_Z - 1.0f < vPos.z)
        {
            bFlag = true;
            vPos.z = TileManager.s_TileNum_Z - 1.0f;
        }
        else if (vPos.z < 0.0f)
        {
            bFlag = true;
            vPos.z = 0.0f;
        }

        return (bFlag);
    }

    /// <summary>
    /// Reads input for this frame unless paused.
    /// </summary>
    public virtual void InputFunc()
    {
        if (m_bPause)
        {
            return;
        }

        m_cInputBehabior.Update(this);
    }
    
    /// <summary>
    /// Runs every input action and then every action, each in slot order, unless paused; null slots
    /// are skipped.
    /// </summary>
    protected virtual void ActionFunc()
    {
        if (m_bPause)
        {
            return;
        }

        for (int nLoop = 0; nLoop < m_cInputActions.Length; nLoop++)
        {
            if (m_cInputActions[nLoop] != null)
            {
                m_cInputActions[nLoop].Update(this);
            }
        }
        for (int nLoop = 0; nLoop < m_cActions.Length; nLoop++)
        {
            if (m_cActions[nLoop] != null)
            {
                m_cActions[nLoop].Update(this);
            }
        }
    }

    /// <summary>
    /// The status decides which junk pieces are lost; each is spawned from this character, with the
    /// last crusher passed along.
    /// </summary>
    protected virtual void LoseJunkFunc()
    {
        Stage.EJUMK_ID[] Types = m_cStatus.DecreaseJunkFunc();
        for (int nLoop = 0; nLoop < Types.Length; nLoop++)
        {
            JunkManager.CreateJunkFromPlayer(Types[nLoop], this, m_ePushCharacterIndex);
        }
    }

    /// <summary>
    /// Respawns at vPos. The character gets default input, is alive with physics on, has damage,
    /// death and crush cleared, and plays idle. m_cStateManager is used without a null check, so
    /// InitAnimator or SetAnimator must have bound it.
    /// </summary>
    public virtual void Resuscitation(ref Vector3 vPos)
    {
        m_cSelfTransform.localPosition = vPos;
        m_cInputBehabior.SetState(EINPUT_BEHABIOR.eDEFAULT);
        m_bIsAliveFlag = true;
        m_cRigidBody.isKinematic = false;
        m_cCollider.enabled = true;

        // アニメーター設定
        if (m_cAnimator != null)
        {
            AnimationManager.SetDamageParam(ref m_cAnimator, m_ePlayerNo, false, "Resuscitation param is Damage");
            m_cAnimator.SetBool("IsDeath", false);
            m_cAnimator.SetBool("IsCrush", false);
            m_cAnimator.Play("Idle", 0);
            m_eState = ECHARA_ANIM_TYPE.eIDLE;
        }
        else
        {
            m_eState = ECHARA_ANIM_TYPE.eIDLE;
            CheckState();
        }
        m_cStateManager.SetApplyFlag(true);

        // The remaining-life UI opens only for non-enemies in battle. It stays closed during
        // tutorial sequences other than eUPDATE_BATTLE, in rush mode, and in point and junk-steal
        // modes.
        bool bIsCreateAvatar = true;
        if (TutorialManager.IsPlaying() == true 
          && TutorialManager.GetCurrentSequence() != TutorialManager.ESEQ_STATE.eUPDATE_BATTLE)
        {
            bIsCreateAvatar = false;
        }
        if (ScrapRushManager.IsRushMode() == true)
        {
            bIsCreateAvatar = false;
        }
        if (BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT || BattleManager.GetBattleMode() == EBATTLE_MODE.eJUNK_STEAL)
        {
            bIsCreateAvatar = false;
        }

        if (bIsCreateAvatar && !GetIsEnemy())
        {
            UIUtility.OpenRemainCharaLifeCount( this );
        }
        // Respawn invincibility is skipped in rush mode.
        if (ScrapRushManager.IsRushMode() == false)
        {
            StartInvincible();
        }
    }

    /// <summary>
    /// Stores the pad and player number and configures input both for this component and for the
    /// sibling of the other mode, so ChangeCharaMode can enable the sibling without reconfiguring
    /// it. The sibling component must exist on the same GameObject.
    /// </summary>
    public virtual void SetPlayerNo(GamepadInput.GamePad.Index eIndex, ECHARACTER_NO ePlayerNo,bool IsNPC)
    {
        m_eGamePadIndex = eIndex;
        m_ePlayerNo = ePlayerNo;
        m_cInputBehabior.SetPlayerNo(eIndex, IsNPC);
        
        if( IsNPC )
        {
            m_cCharaModeOther = GetComponent<PlayerCharacter>();
            m_cCharaModeOther.m_cInputBehabior.SetPlayerNo( eIndex , IsNPC );
        }
        else
        {
            
            m_cCharaModeOther = GetComponent<NPC_Character>();
            m_cCharaModeOther.m_cInputBehabior.SetPlayerNo( eIndex , IsNPC);
        }
        
        m_bPlayer = !IsNPC;
    }
    
    /// <summary>
    /// Ends play for this character. Input goes to eEND, physics stops, and the faint and death
    /// actions are stopped whether the character is alive or not; only a living character also
    /// stops pushing and resets its animator parameters. Pausing at the end stops Update, InputFunc
    /// and ActionFunc.
    /// </summary>
    public virtual void FinishFunc()
    {
        m_cInputBehabior.SetState(EINPUT_BEHABIOR.eEND);
        m_lstInbincibleDatas.Clear();
        m_cRigidBody.velocity = GlobalParam.vZero;
        m_cRigidBody.isKinematic = true;
        if (m_bIsAliveFlag)
        {
            m_cActions[0].Stop();
            m_cActions[1].Stop(this);
            StopPushAction();

            if (m_cAnimator != null)
            {
                AnimationManager.DefaultAnimatorParameter(m_cAnimator);
            }
        }
        else
        {
            m_cActions[0].Stop();
            m_cActions[1].Stop(this);
        }
        SetPause( true );
    }

    /// <summary>
    /// Ignored when invincible, dead or in ultimate, and in rush mode for player number 0 while its
    /// hissatsu plays. Otherwise the character's move is cancelled, it gets damage and stun, its
    /// trails are removed and it faints.
    /// </summary>
    public override void Death_Mine()
    {
        if (m_bInvincibleFlag)
        {
            return;
        }
        if (m_bIsAliveFlag == false)
        {
            return;
        }
        if (m_bUltimateFlag)
        {
            return;
        }
        if( ScrapRushManager.IsRushMode() == true 
            && (int)m_ePlayerNo == 0
            && ScrapRushManager.IsPlayerHissatsuPlaying() == true )
        {
            return;
        }

        m_cObjectMoveAction.ResetSequence();
        if (m_cAnimator != null)
        {
            AnimationManager.SetDamageParam(ref m_cAnimator, m_ePlayerNo, true, "Death_Mine param is Damage");
            AnimationManager.SetStunParam(ref m_cAnimator, m_ePlayerNo, true, "Death_Mine param is Stun");

        }
        else
        {
            m_eState = ECHARA_ANIM_TYPE.eSTUN;
            CheckState();
        }

        int nHandle;
        for (int nLoop = 0; nLoop < m_lstMoveEffectHandle.Count; nLoop++)
        {
            nHandle = m_lstMoveEffectHandle[nLoop];
            EffectManager.EffectData cData = EffectManager.GetEffectData(ref nHandle);
            if (cData != null)
            {
                cData.m_cTransform.localPosition = GlobalParam.s_vDisablePos3;
            }
            EffectManager.StopEffect(ref nHandle);
        }
        m_eMoveEffectID = Effect.EEFFECTID.eID_NULL;
        m_lstMoveEffectHandle.Clear();

        FaintFunc();
    }

    /// <summary>
    /// Ultimate and invincibility protect against the loss. fDecRate goes to the status, which
    /// decides how many junk pieces drop; each is spawned as lost-panel junk with this character's
    /// number.
    /// </summary>
    public override void OnLostPanel(float fDecRate)
    {
        if (m_bUltimateFlag)
        {
            return;
        }
        if (m_bInvincibleFlag)
        {
            return;
        }
        Stage.EJUMK_ID[] Types = m_cStatus.DecreaseJunkFunc(fDecRate);
        for (int nLoop = 0; nLoop < Types.Length; nLoop++)
        {
            JunkManager.CreateJunkFormPlayer_LostPanelVer(Types[nLoop], this, m_ePlayerNo);
        }
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_PANEL_LOST);
    }
    /// <summary>
    /// When standing still the character simply jumps. When moving, the running move is redirected
    /// with ChangeEndPos and the sweep start is reset to the arrival point, so OnUpdateMoveAction
    /// does not sweep across the jump. Setting the previous address to the new one means no trail
    /// segment starts for the jump.
    /// </summary>
    public override void OnTeleportPanel(ref Vector3 vPos)
    {
        if (m_cObjectMoveAction.IsMove() == false)
        {
            m_cSelfTransform.localPosition = vPos;
        }
        else
        {
            Vector3 startPos = GlobalParam.vZero;
            Vector3 endPos = GlobalParam.vZero;
            m_cObjectMoveAction.ChangeEndPos(ref vPos, ref endPos, ref startPos);
            m_vPrevCheckMoveHitPosition = vPos;
            m_cSelfTransform.localPosition = vPos;
        }
        
        UpdateFieldAddress();
        m_cPrevAddress = m_cAddress;
    }

    public override void OnAllyTerritory(Territory cTerritory)
    {
    }

    /// <summary>
    /// Hands over as many points as the territory accepts, capped by what the character carries,
    /// and updates the territory, status, scoreboard and results. Example: carrying 3 against a
    /// delivery point of 5 delivers 3. Returns false only when the character carries nothing.
    /// </summary>
    public bool OnDeliveryPoint(Territory cTerritory)
    {
        int nCharPoint = m_cStatus.GetAllJunkPoint();
        if (nCharPoint == 0)
        {
            return false;
        }
        int nTerritoryPoint = cTerritory.GetDeliveryPoint();
        if (nCharPoint < nTerritoryPoint)
        {
            nTerritoryPoint = nCharPoint;
        }
        cTerritory.AddPoint(nTerritoryPoint);
        m_cStatus.DeliveryPoint(nTerritoryPoint);
        UIUtility.SendPointTeamScoreBoard(cTerritory.GetTeamID(), nTerritoryPoint);
        m_cResultParam.m_nDeliveryPoint += nTerritoryPoint;
        return true;
    }

    public override void OnEnemyTerritory(Territory cTerritory)
    {
    }

    /// <summary>
    /// Takes the territory's whole steal amount, uncapped, moves it from the territory to the
    /// status and records it; returns false when the amount is 0.
    /// </summary>
    public bool StealPoint(ref Territory cTerritory)
    {
        int nTerritoryPoint = cTerritory.GetStealPoint();
        if (nTerritoryPoint == 0)
        {
            return false;
        }
        cTerritory.DecreasePoint(nTerritoryPoint);
        m_cStatus.StealPoint(nTerritoryPoint);
        UIUtility.SendPointTeamScoreBoard(cTerritory.GetTeamID(), -nTerritoryPoint);
        m_cResultParam.m_nStealPoint += nTerritoryPoint;
        return true;
    }

    public void ExistEnemyTerritory(Territory cTerritory)
    {
    }

    /// <summary>
    /// Ignored when dead or invincible. Otherwise the move is cancelled, damage and IsStun are set,
    /// the stun state is applied even when an Animator exists, and the character faints.
    /// </summary>
    public void OnHitJunkMeteor()
    {
        if (IsDead())
        {
            return;
        }
        if (m_bInvincibleFlag)
        {
            return;
        }
        m_cObjectMoveAction.ResetSequence();
        if (m_cAnimator != null)
        {
            AnimationManager.SetDamageParam(ref m_cAnimator, m_ePlayerNo, true, "Hit JunkMeteor!!!");
            m_cAnimator.SetBool("IsStun", true);
        }
        m_eState = ECHARA_ANIM_TYPE.eSTUN;
        CheckState();

        FaintFunc();
    }

    /// <summary>
    /// Like OnHitJunkMeteor, but with an Animator only the damage and stun parameters are set; the
    /// state is applied directly only without an Animator.
    /// </summary>
    public void OnHitAudienceBomb()
    {
        if (IsDead())
        {
            return;
        }
        if (m_bInvincibleFlag)
        {
            return;
        }
        m_cObjectMoveAction.ResetSequence();
        if (m_cAnimator != null)
        {
            AnimationManager.SetDamageParam(ref m_cAnimator, m_ePlayerNo, true);
            AnimationManager.SetStunParam(ref m_cAnimator, m_ePlayerNo, true);
        }
        else
        {
            m_eState = ECHARA_ANIM_TYPE.eSTUN;
            CheckState();
        }
        FaintFunc();
    }

    /// <summary>
    /// Reads the current level's row, so the result follows level-ups. A slot that SetTransform
    /// could not fill returns null.
    /// </summary>
    public Transform GetTransform(ECHARA_TRANSFORM eType)
    {        
        int nLevel = (int)GetCurrentLevel() ;
        Transform cTrans = null;
        cTrans = m_cModelTransforms[nLevel, (int)eType];
        if (cTrans == null)
        {
            return null;
        }
        return cTrans;
    }

    /// <summary>
    /// For each direction, tests the point half a tile away. Example: at (4, 0, 2) with direction
    /// (0, 0, 1) it tests (4, 0, 2.5). A point outside the field blocks. Otherwise the direction is
    /// blocked by a normal cube within 0.25, a closed grounded response box, a metal cube on the
    /// rounded tile, or any boss hit area in a boss battle.
    /// </summary>
    public void SetCollisionFlag()
    {
        for (EMOVE_DIRECTION eDir = EMOVE_DIRECTION.eMIN; eDir < EMOVE_DIRECTION.eMAX; eDir++)
        {
            Vector3 vTestPosition;
            Vector3 vDir = GlobalParam.vZero;

            BattleUtility.GetDirectionVector(ref vDir, eDir);
            vTestPosition = m_cSelfTransform.localPosition + vDir * 0.5f;
            bool bIsFieldOut = BattleUtility.IsFieldOutPosition(ref vTestPosition, eDir);
            if (bIsFieldOut)
            {
                m_cCollisionData[(int)eDir].m_bIsCollision = true;
            }
            else
            {
                List<NormalCube> lstCube = TileManager.GetNormalCubes(ref vTestPosition, 0.25f, false);
                ResponseBoxController cResponseBox = TileManager.GetResponseBox(ref vTestPosition, 0.25f);
                bool bRet = lstCube.Count > 0;

                if (cResponseBox != null && cResponseBox.IsOpend() == false && cResponseBox.IsGround() == true)
                {
                    bRet = true;
                }

                int nTestX = BattleUtility.RoundToInt(vTestPosition.x);
                int nTestZ = BattleUtility.RoundToInt(vTestPosition.z);
                if (TileManager.ExistMetalCubeObject(nTestX, nTestZ) == true)
                {
                    bRet = true;
                }

                if (MissionManager.IsBossBattle())
                {
                    BossCharacter cBoss = EnemyManager.GetBossCharcter();
                    if (cBoss.IsLegHitArea(nTestX, nTestZ) ||
                      cBoss.IsBodyHitArea(nTestX, nTestZ) ||
                      cBoss.IsStunHitArea(nTestX, nTestZ) ||
                      cBoss.IsDeadHitArea(nTestX, nTestZ))
                    {
                        bRet = true;
                    }
                }
                m_cCollisionData[(int)eDir].m_bIsCollision = bRet;
            }
        }
    }

    /// <summary>
    /// True when the character is blocked on both sides of one axis (eLEFT with eMIN, or eBOTTOM
    /// with eTOP). Such characters ignore ToBeMoved_ByChara and ToBeMoved_ByArrow, and
    /// UpdateCollisionToMovedCube tests them for a crush.
    /// </summary>
    public bool CheckPair()
    {
        if (m_cCollisionData[(int)EMOVE_DIRECTION.eLEFT].m_bIsCollision &&
           m_cCollisionData[(int)EMOVE_DIRECTION.eMIN].m_bIsCollision)
        {
            return true;
        }
        if (m_cCollisionData[(int)EMOVE_DIRECTION.eBOTTOM].m_bIsCollision &&
           m_cCollisionData[(int)EMOVE_DIRECTION.eTOP].m_bIsCollision)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Decides whether a pinned character is crushed between the moving cube and whatever lies
    /// ahead in eDir, and if so starts the cube's hit stop. It returns false without acting on a
    /// null cube, on a dead or invincible character, or when a hit stop is already running. Point 0
    /// is the cube; point 1 is the blocker found within 0.5625 of the spot half a tile ahead.
    /// </summary>
    public bool UpdateCheckHitStop(ref Vector3 vMoveCubePos, NormalCube cMoveCube, EMOVE_DIRECTION eDir)
    {
        if (cMoveCube == null)
        {
            return false;
        }
        if (m_bIsAliveFlag == false)
        {
            return false;
        }
        if (IsCubeHitStopPlaying())
        {
            return false;
        }
        if (m_bInvincibleFlag)
        {
            return false;
        }

        Vector3[] vPos = new Vector3[2];
        bool[] bCheck = new bool[2];

        Vector3 vPlayerPos  = m_cSelfTransform.localPosition;
        int nX = BattleUtility.RoundToInt(vPlayerPos.x);
        int nZ = BattleUtility.RoundToInt(vPlayerPos.z);

        Vector3 vDir = GlobalParam.vZero;

        BattleUtility.GetDirectionVector(ref vDir, eDir);
        Vector3 vTestPosition = m_cSelfTransform.localPosition + vDir * 0.5f;

        float fCheckDist = 0.5f * 1.125f;

        List<NormalCube> lstCube = TileManager.GetNormalCubes(ref vTestPosition, fCheckDist, false);
        List<MetalObject> lstMetal = TileManager.GetMetalCubes(ref vTestPosition, fCheckDist, false);
        ResponseBoxController cResponseBox = TileManager.GetResponseBox(ref vTestPosition, fCheckDist);
        bool bRet = false;

        // 押すキャラの前方と引っ張るキャラの前方それぞれと押したキューブ基準
        if (eDir == EMOVE_DIRECTION.eBOTTOM || eDir == EMOVE_DIRECTION.eTOP)
        {
            // A vertical push needs the flags in slots 2 and 3 both set and a horizontal push
            // needs slots 0 and 1; otherwise bCheck stays false and the method returns false.
            if (m_cCollisionData[2].m_bIsCollision &&
                m_cCollisionData[3].m_bIsCollision)
            {
                vPos[0] = vMoveCubePos;
                bCheck[0] = true;

                // When several objects are found, each loop overwrites point 1, so the last one
                // wins; metal, box and boss checks run later and replace a normal cube. bRet
                // records that a normal cube was seen, so lstCube[0] can be passed to
                // OnHitStopPrepend.
                for (int nCnt = 0; nCnt < lstCube.Count; nCnt++)
                {
                    bCheck[1] = true;
                    vPos[1] = lstCube[nCnt].GetSelfTrans().localPosition;
                    bRet = true;
                }
                for (int nCnt = 0; nCnt < lstMetal.Count; nCnt++)
                {
                    bCheck[1] = true;
                    vPos[1] = lstMetal[nCnt].GetSelfTrans().localPosition;
                }
                if (cResponseBox != null && cResponseBox.IsOpend() == false)
                {
                    bCheck[1] = true;
                    vPos[1] = cResponseBox.GetSelfTrans().localPosition;
                    vPos[1].y = 0.0f;
                }
                if (MissionManager.IsBossBattle())
                {
                    int nBossX = BattleUtility.RoundToInt(vTestPosition.x);
                    int nBossZ = BattleUtility.RoundToInt(vTestPosition.z);
                    BossCharacter cBoss = EnemyManager.GetBossCharcter();
                    if (cBoss.IsLegHitArea(nBossX, nBossZ) ||
                        cBoss.IsBodyHitArea(nBossX, nBossZ) ||
                        cBoss.IsStunHitArea(nBossX, nBossZ) ||
                        cBoss.IsDeadHitArea(nBossX, nBossZ) )
                    {
                        bCheck[1] = true;
                        vPos[1] = new Vector3((float)nBossX, 0.0f, (float)nBossZ);
                    }
                }

                // Only when nothing solid was found does a test point outside the field become a
                // blocker one tile past the edge: z = s_TileNum_Z for eTOP, z = -1 otherwise, with
                // the player's x kept.
                if (bCheck[1] == false)
                {
                    if (BattleUtility.IsFieldOutPosition(ref vTestPosition, eDir))
                    {
                        if (eDir == EMOVE_DIRECTION.eTOP)
                        {
                            bCheck[1] = true;
                            vPos[1] = new Vector3(vPlayerPos.x, 0.0f, (float)TileManager.s_TileNum_Z);
                        }
                        else
                        {
                            bCheck[1] = true;
                            vPos[1] = new Vector3(vPlayerPos.x, 0.0f, -1.0f);
                        }
                    }
                }
            }
        }
        else if (eDir == EMOVE_DIRECTION.eLEFT || eDir == EMOVE_DIRECTION.eMIN)
        {
            if (m_cCollisionData[0].m_bIsCollision &&
                m_cCollisionData[1].m_bIsCollision)
            {
                vPos[0] = vMoveCubePos;
                bCheck[0] = true;
                for (int nCnt = 0; nCnt < lstCube.Count; nCnt++)
                {
                    bCheck[1] = true;
                    vPos[1] = lstCube[nCnt].transform.localPosition;
                    bRet = true;
                }

                for (int nCnt = 0; nCnt < lstMetal.Count; nCnt++)
                {
                    bCheck[1] = true;
                    vPos[1] = lstMetal[nCnt].GetSelfTrans().localPosition;
                }

                if (cResponseBox != null && cResponseBox.IsOpend() == false && cResponseBox.IsGround() == true)
                {
                    bCheck[1] = true;
                    vPos[1] = cResponseBox.GetSelfTrans().localPosition;
                    vPos[1].y = 0.0f;
                }
                if (MissionManager.IsBossBattle())
                {
                    int nBossX = BattleUtility.RoundToInt(vTestPosition.x);
                    int nBossZ = BattleUtility.RoundToInt(vTestPosition.z);
                    BossCharacter cBoss = EnemyManager.GetBossCharcter();
                    if (cBoss.IsLegHitArea(nBossX, nBossZ) ||
                        cBoss.IsBodyHitArea(nBossX, nBossZ) ||
                        cBoss.IsStunHitArea(nBossX, nBossZ) ||
                        cBoss.IsDeadHitArea(nBossX, nBossZ))
                    {
                        bCheck[1] = true;
                        vPos[1] = new Vector3((float)nBossX, 0.0f, (float)nBossZ);
                    }
                }
                // Horizontal counterpart: x = s_TileNum_X for eMIN, x = -1 for eLEFT, with the
                // player's z kept.
                if (bCheck[1] == false)
                {
                    if (BattleUtility.IsFieldOutPosition(ref vTestPosition, eDir))
                    {
                        if (eDir == EMOVE_DIRECTION.eMIN)
                        {
                            bCheck[1] = true;
                            vPos[1] = new Vector3((float)TileManager.s_TileNum_X, 0.0f, vPlayerPos.z);
                        }
                        else
                        {
                            bCheck[1] = true;
                            vPos[1] = new Vector3(-1.0f, 0.0f, vPlayerPos.z);
                        }
                    }
                }
            }
        }

        // Both points must exist; a missing blocker means no crush.
        for (int nCnt = 0; nCnt < bCheck.Length; nCnt++)
        {
            if (bCheck[nCnt] == false)
            {
                return false;
            }
        }

        // Squared distances are compared to avoid a square root. Example: a cube at (3, 0, 5) and
        // a blocker at (3, 0, 7) are 4 apart squared; with a configured distance of 2.5 the limit
        // is 6.25, so the crush goes ahead.
        float fPosDist = (vPos[0] - vPos[1]).sqrMagnitude;
        float fDist = ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.CHARA_HITSTOP_CHECK_DIST);

        if (fPosDist < fDist * fDist)
        {
            // An arrow panel on the character's tile, or on the neighbour this switch picks for
            // eDir, cancels the crush and the method returns false.
            Item_Arrow cArrowPanelItem = TileManager.GetArrowPanelObject(nX, nZ);
            bool bLastCheck = true;
            switch (eDir)
            {
                case EMOVE_DIRECTION.eBOTTOM:
                    if (cArrowPanelItem == null)
                    {
                        cArrowPanelItem = TileManager.GetArrowPanelObject(nX, nZ + 1);
                    }
                    break;
                case EMOVE_DIRECTION.eTOP:
                    if (cArrowPanelItem == null)
                    {
                        cArrowPanelItem = TileManager.GetArrowPanelObject(nX, nZ - 1);
                    }
                    break;
                case EMOVE_DIRECTION.eLEFT:
                    if (cArrowPanelItem == null)
                    {
                        cArrowPanelItem = TileManager.GetArrowPanelObject(nX + 1, nZ);
                    }
                    break;
                case EMOVE_DIRECTION.eMIN:
                    if (cArrowPanelItem == null)
                    {
                        cArrowPanelItem = TileManager.GetArrowPanelObject(nX - 1, nZ);
                    }
                    break;
            }
            if (cArrowPanelItem != null)
            {
                bLastCheck = false;
            }
            if (bLastCheck)
            {
                // The cube is placed 1.5 tiles back from the blocker along eDir before its hit
                // stop starts. Example: a blocker at z = 7 with direction (0, 0, 1) puts the cube
                // at z = 5.5.
                vMoveCubePos = vPos[1] - vDir * 1.5f;
                NormalCube cNormalHit = null;
                if (bRet)
                {
                    cNormalHit = lstCube[0] as NormalCube;
                }
                cMoveCube.OnHitStopPrepend(ref vMoveCubePos, cNormalHit);
                HitStopController.StartHitStop(cMoveCube);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Locks all rotation and the height, leaving only horizontal movement to physics.
    /// </summary>
    public void ResetConstraints()
    {
        m_cRigidBody.constraints = (RigidbodyConstraints.FreezeRotationY |
                        RigidbodyConstraints.FreezeRotationZ |
                        RigidbodyConstraints.FreezeRotationX |
                        RigidbodyConstraints.FreezePositionY);
    }

    /// <summary>
    /// Ends a move for this character and its chain: each chained character is restored through
    /// DamageFinish, its involved flag is cleared, and the chain is emptied. Stopping on an arrow
    /// panel registers the arrow ID and returns with the trails still running. Otherwise, if cObj's
    /// unique ID maps to a character, OnBeAttack_Callback receives it, and then the trails are
    /// stopped.
    /// </summary>
    public override void OnCompleteMoveAction(BaseObject cObj)
    {
        DamageFinish();
        for (int nCnt = 0; nCnt < m_lstInvolvedMoveCharacters.Count; nCnt++)
        {
            m_lstInvolvedMoveCharacters[nCnt].DamageFinish();
            m_lstInvolvedMoveCharacters[nCnt].m_bAddInvolvedFlag = false;
        }
        m_lstInvolvedMoveCharacters.Clear();

        int nX = m_cAddress.x;
        int nZ = m_cAddress.y;
        Item_Arrow cItem = TileManager.GetArrowPanelObject(nX, nZ);
        if (cItem)
        {
            m_cObjectMoveAction.SetID(EPUSH_OBJECT_TYPE.eARROW, m_nUuID);
            return;
        }
        else
        {
            Character cChara = PlayerManager.GetCharacter_FromID(cObj.m_nUuID);
            if (cChara != null)
            {
                OnBeAttack_Callback(cChara);
            }
        }

        int nHandle;
        for (int nLoop = 0; nLoop < m_lstMoveEffectHandle.Count; nLoop++)
        {
            nHandle = m_lstMoveEffectHandle[nLoop];
            EffectManager.EffectData cData = EffectManager.GetEffectData(ref nHandle);
            if (cData != null)
            {
                cData.m_cTransform.localPosition = GlobalParam.s_vDisablePos3;
            }
            EffectManager.StopEffect(ref nHandle);
        }
        m_eMoveEffectID = Effect.EEFFECTID.eID_NULL;
        m_lstMoveEffectHandle.Clear();
    }

    /// <summary>
    /// Returns the character to normal control after being moved: it clears the involved flag,
    /// restores constraints and the damage parameter, stops pushing and trails, resets the mover
    /// and sets input to default. The address is refreshed first, so the arrow check below uses the
    /// tile the character really stands on.
    /// </summary>
    public void DamageFinish()
    {
        // ダメージ後処理
        m_bAddInvolvedFlag = false;
        ResetConstraints();
        if (m_cAnimator != null)
        {
            AnimationManager.SetDamageParam(ref m_cAnimator, m_ePlayerNo, false, "DamageFinish param false");
        }
        StopPushAction();

        int nHandle;
        for (int nLoop = 0; nLoop < m_lstMoveEffectHandle.Count; nLoop++)
        {
            nHandle = m_lstMoveEffectHandle[nLoop];
            EffectManager.EffectData cData = EffectManager.GetEffectData(ref nHandle);
            if (cData != null)
            {
                cData.m_cTransform.localPosition = GlobalParam.s_vDisablePos3;
            }
            EffectManager.StopEffect(ref nHandle);
        }
        m_eMoveEffectID = Effect.EEFFECTID.eID_NULL;
        m_lstMoveEffectHandle.Clear();


        m_cObjectMoveAction.AllReset();
        m_cInputBehabior.SetState(EINPUT_BEHABIOR.eDEFAULT);
        // アローパネル同士のもみくちゃになる問題対策
        UpdateFieldAddress();
        int nX = m_cAddress.x;
        int nZ = m_cAddress.y;
        Item_Arrow cItemObject = TileManager.GetArrowPanelObject(nX, nZ);
        if (cItemObject)
        {
            // Picks the neighbour in the arrow's direction. Example: an arrow with eTOP at (4, 6)
            // checks (4, 7).
            switch (cItemObject.m_eDirection)
            {
                case EMOVE_DIRECTION.eMIN: nX++; break;
                case EMOVE_DIRECTION.eLEFT: nX--; break;
                case EMOVE_DIRECTION.eTOP: nZ++; break;
                case EMOVE_DIRECTION.eBOTTOM: nZ--; break;
            }

            ESEARCH_OBJECT_ID eObject = TileManager.GetSearchObjectID(nX, nZ);

            // The arrow is fired again for this character only if that neighbour holds no
            // character, cube or respawn box and fewer than two characters share the arrow's tile.
            // Re-arming clears the arrow's invoke ID and the arrow ID on the mover first, so
            // OnCharacterHit accepts the hit.
            bool bCheck = true;
            if (eObject == ESEARCH_OBJECT_ID.ePLAYER     ||
                eObject == ESEARCH_OBJECT_ID.eENEMY      ||
                eObject == ESEARCH_OBJECT_ID.eEVENT_CHARA||
                eObject == ESEARCH_OBJECT_ID.eMETALCUBE  ||
                eObject == ESEARCH_OBJECT_ID.eRESPAWN_BOX||
                eObject == ESEARCH_OBJECT_ID.eNORMALCUBE )
            {
                bCheck = false;
            }
            else
            {
                List<Character> lstChara = PlayerManager.GetCharacter(cItemObject.m_cFieldAddress.x, cItemObject.m_cFieldAddress.y);
                if (lstChara.Count >= 2)
                {
                    bCheck = false;
                }
            }

            if (bCheck)
            {
                cItemObject.ResetInvokeInstanceID();
                m_cObjectMoveAction.ResetID(EPUSH_OBJECT_TYPE.eARROW);
                cItemObject.OnCharacterHit(this);
            }
        }
    }

    /// <summary>
    /// Pinned characters (CheckPair) ignore the push entirely. Otherwise the character enters
    /// damage, takes eDir as its direction and stops charging its push.
    /// </summary>
    public override void ToBeMoved_ByChara(EMOVE_DIRECTION eDir)
    {
        bool bCheckPair = CheckPair();
        if (bCheckPair == false)
        {
            if (m_cAnimator != null)
            {
                AnimationManager.SetDamageParam(ref m_cAnimator, m_ePlayerNo, true, "DamageFinish param true");
            }
            else
            {
                m_eState = ECHARA_ANIM_TYPE.eDAMANGE;
                CheckState();
            }
            m_eDirection = eDir;
            m_cActions[0].Stop(this); // スタン処理を無効化
            StopPushAction();
        }
    }

    /// <summary>
    /// Same as ToBeMoved_ByChara, plus m_bGetJunkFlag, so the damaged character keeps collecting
    /// junk, and a turn to face eDir.
    /// </summary>
    public override void ToBeMoved_ByArrow(EMOVE_DIRECTION eDir)
    {
        bool bCheckPair = CheckPair();
        if (bCheckPair == false)
        {
            m_bGetJunkFlag = true;

            if (m_cAnimator != null)
            {
                AnimationManager.SetDamageParam(ref m_cAnimator, m_ePlayerNo, true, "DamageFinish param true");
            }
            else
            {
                m_eState = ECHARA_ANIM_TYPE.eDAMANGE;
                CheckState();
            }
            SetDirectionRotation(eDir);

            m_eDirection = eDir;
            m_cActions[0].Stop(this); // スタン処理を無効化
            StopPushAction();
        }
    }

    /// <summary>
    /// eNONE leaves the rotation unchanged.
    /// </summary>
    protected void SetDirectionRotation(EMOVE_DIRECTION eDir)
    {
        Quaternion qRot = GlobalParam.qIdentity;
        if (eDir != EMOVE_DIRECTION.eNONE)
        {
            // 進行方向に合わせて回転させる
            CharacterUtil.SetDirection_ToRotation(eDir, ref qRot);
            transform.localRotation = qRot;
        }
    }

    /// <summary>
    /// With an Animator, the IsCrush parameter drives the animation and m_eState is only recorded;
    /// without one, the state is applied through CheckState.
    /// </summary>
    public void Crush()
    {
        if (m_cAnimator != null)
        {
            m_cAnimator.SetBool("IsCrush", true);
            m_eState = ECHARA_ANIM_TYPE.eCRUSH;
        }
        else
        {
            m_eState = ECHARA_ANIM_TYPE.eCRUSH;
            CheckState();
        }
    }

    /// <summary>
    /// Starts a move by releasing any old chain, setting the sweep start and the trail address to
    /// the current spot, and replacing the trails with a fresh segment.
    /// </summary>
    public override void OnPlayMoveAction(EPUSH_OBJECT_TYPE eType, EMOVE_DIRECTION eDir)
    {
        for (int nCnt = 0; nCnt < m_lstInvolvedMoveCharacters.Count; nCnt++)
        {
            m_lstInvolvedMoveCharacters[nCnt].m_bAddInvolvedFlag = false;
        }
        m_lstInvolvedMoveCharacters.Clear();
        m_vPrevCheckMoveHitPosition = m_cSelfTransform.localPosition;
        m_cPrevAddress = m_cAddress;

        int nHandle;
        for (int nLoop = 0; nLoop < m_lstMoveEffectHandle.Count; nLoop++)
        {
            nHandle = m_lstMoveEffectHandle[nLoop];
            EffectManager.EffectData cData = EffectManager.GetEffectData(ref nHandle);
            if (cData != null)
            {
                cData.m_cTransform.localPosition = GlobalParam.s_vDisablePos3;
            }
            EffectManager.StopEffect(ref nHandle);
        }
        m_lstMoveEffectHandle.Clear();
        PlayMoveEffect();
    }
    
    /// <summary>
    /// Called each frame while this character is being moved. It rebuilds the chain ahead, lines
    /// the chain up one tile apart in front, and sweeps from the last checked point to the chain
    /// front, stopping the move at the first obstacle. Boss launches and arrow moves take early
    /// paths. Finally it stops the trail on arrival or starts a segment on each new tile.
    /// </summary>
    public override void OnUpdateMoveAction(EPUSH_OBJECT_TYPE eType, EMOVE_DIRECTION eDir, ref Vector3 vEndPos)
    {
        Vector3 vPos = m_cSelfTransform.localPosition;
        Vector3 v = GlobalParam.vZero;
        BattleUtility.GetDirectionVector(ref v, eDir);

        Vector3 vCheckPos = GlobalParam.vZero;

        RegisterInvolvedMoveCharacters(ref vPos, ref v);
        // Walks backwards so that removing carried characters does not skip entries. Example: self
        // at x = 2 moving +x with two chained characters puts them at x = 3 and x = 4.
        for (int nCnt = m_lstInvolvedMoveCharacters.Count - 1; nCnt >= 0; nCnt--)
        {
            if (m_lstInvolvedMoveCharacters[nCnt].IsMovingCubeAdsorb()
              )
            {
                m_lstInvolvedMoveCharacters.RemoveAt(nCnt);
                continue;
            }
            m_lstInvolvedMoveCharacters[nCnt].GetSelfTrans().localPosition = vPos + (v * (1 + nCnt));
        }

        bool bHit = false;

        // A boss-launched character destroys the normal cubes one tile ahead. Once its own
        // position has to be clamped at the field edge, it ends the move, clears the carried and
        // pause flags, re-enables physics if alive and faints. This path never runs the normal
        // sweep.
        if (m_bBossAttack)
        {
            Vector3 vBossCheckPos = vPos + v;
            CheckCube(ref vPos, eDir, ref vBossCheckPos, ref v, 0.25f);
            if (ClampFieldOutPosition(ref vPos))
            {
                m_bBossAttack = false;
                OnCompleteMoveAction( this );
                m_cObjectMoveAction.AllReset();
                m_bMovingCubeAdsorb = false;
                m_bPause = false;

                if (m_bIsAliveFlag)
                {
                    m_cRigidBody.isKinematic = false;
                    m_cCollider.enabled = true;
                }
                FaintFunc();
            }
            return;
        }

        // For an arrow move, the chain front is tested for a cube, metal cube or closed box one
        // tile along the arrow under it. On a hit, everyone is packed back from the front's tile
        // and the move completes.
        if (eType == EPUSH_OBJECT_TYPE.eARROW)
        {
            vCheckPos = vPos + v * m_lstInvolvedMoveCharacters.Count;
            if (CheckArrowForwardCube(ref vCheckPos))
            {
                for (int lCnt = 0; lCnt < m_lstInvolvedMoveCharacters.Count; lCnt++)
                {
                    m_lstInvolvedMoveCharacters[lCnt].GetSelfTrans().localPosition = (vCheckPos - (v * lCnt));
                }
                vPos = vCheckPos - (v * m_lstInvolvedMoveCharacters.Count);
                m_cSelfTransform.localPosition = vPos;
                OnCompleteMoveAction(this);
                return;
            }
        }

        bool bBreak = false;
        bool bMetal = false;
        Vector3 vEndCheckPos = vPos + v * m_lstInvolvedMoveCharacters.Count;
        vCheckPos = GlobalParam.vZero;
        // The test point moves in 0.1 steps from m_vPrevCheckMoveHitPosition to the chain front,
        // so a move that crosses more than one tile in a frame still meets obstacles in between.
        // An invincible character stops only on bMetal, which includes field edges. bBreak means a
        // teleport or arrow took the front character, and the sweep ends without a hit.
        for (float fWeight = 0.0f; fWeight <= 1.0f; fWeight += 0.1f)
        {
            vCheckPos = Vector3.Lerp(m_vPrevCheckMoveHitPosition, vEndCheckPos, fWeight);
            if (CheckMoveActionHit(ref vPos, eDir, ref vCheckPos, ref v, 0.25f, ref bBreak, ref bMetal))
            {
                if (m_bInvincibleFlag)
                {
                    if (bMetal)
                    {
                        bHit = true;
                        break;
                    }
                }
                else
                {
                    bHit = true;
                    break;
                }
            }
            if (bBreak)
            {
                break;
            }
        }
        // After such a chain change the start point is not advanced, so the next frame sweeps
        // again from the same spot.
        if (bBreak == false)
        {
            m_vPrevCheckMoveHitPosition = vEndCheckPos;
        }

        // CheckMoveActionHit has set vPos to the tile before the obstacle, so the chain is packed
        // back from there with this character behind it. Example: vPos x = 6, direction +x, two
        // chained characters: they go to x = 6 and x = 5, and this character to x = 4.
        if(bHit)
        {
            for (int lCnt = 0; lCnt < m_lstInvolvedMoveCharacters.Count; lCnt++)
            {
                m_lstInvolvedMoveCharacters[lCnt].GetSelfTrans().localPosition = (vPos - (v * lCnt));
            }
            vPos -= v * m_lstInvolvedMoveCharacters.Count;
            m_cSelfTransform.localPosition = vPos;
            OnCompleteMoveAction(this);
        }


        // vEndPos.z is compared with m_cAddress.y because the address keeps z in y. Arriving stops
        // the trail; otherwise entering a new tile starts another segment.
        if (vEndPos.x == m_cAddress.x &&
            vEndPos.z == m_cAddress.y)
        {
            int nHandle;
            for (int nLoop = 0; nLoop < m_lstMoveEffectHandle.Count; nLoop++)
            {
                nHandle = m_lstMoveEffectHandle[nLoop];
                EffectManager.EffectData cData = EffectManager.GetEffectData(ref nHandle);
                if (cData != null)
                {
                    cData.m_cTransform.localPosition = GlobalParam.s_vDisablePos3;
                }
                EffectManager.StopEffect(ref nHandle);
            }
            m_lstMoveEffectHandle.Clear();
        }
        else if (m_cPrevAddress.x != m_cAddress.x ||
                 m_cPrevAddress.y != m_cAddress.y)
        {
            m_cPrevAddress = m_cAddress;
            PlayMoveEffect();
        }
    }

    /// <summary>
    /// Does nothing until StartCharaPush has chosen an effect. The effect is placed half a unit
    /// below the character, rotated to the push direction and parented with its world pose kept, so
    /// it follows the character.
    /// </summary>
    private void PlayMoveEffect()
    {
        if (m_eMoveEffectID == Effect.EEFFECTID.eID_NULL)
        {
            return;
        }

        Vector3 vPos = GlobalParam.vZero;
        if (m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS)
        {
            vPos = m_cSelfTransform.position;
        }
        else
        {
            vPos = m_cSelfTransform.localPosition;
        }


        Vector3 vEffectOffset = vPos + GlobalParam.vUp * -0.5f;

        Quaternion cRot = GlobalParam.qIdentity;
        BattleUtility.GetMoveDirRotatrion(m_eMoveDir, ref cRot);
        int nHandle = EffectManager.PlayEffect(m_eMoveEffectID, ref vEffectOffset, ref cRot, true);
        EffectManager.EffectData cData = EffectManager.GetEffectData(ref nHandle);
        cData.m_cTransform.SetParent(m_cSelfTransform, true);
        m_lstMoveEffectHandle.Add(nHandle);
    }

    /// <summary>
    /// Records the push direction and picks the trail effect from the pusher's skin; PlayMoveEffect
    /// uses both when the move starts.
    /// </summary>
    public void StartCharaPush(Character cChara, EMOVE_DIRECTION eMoveDir, InputAction_Push.ECHARGE_MODE eChargeMode)
    {
        m_eMoveDir           = eMoveDir;
        SelroZa.CharacterSkinInfo cSkinInfo = CharacterSkinManager.GetCharacterSkinInfo(cChara.GetSkinID());
        m_eMoveEffectID      = EffectManager.GetEffectID(cSkinInfo.cube_move_effect);
    }
    
    /// <summary>
    /// Scans up to eight tiles ahead from this character's own tile. The midpoint between the last
    /// registered character (or self) and each tile must be free of normal cubes, metal, response
    /// boxes and arrow panels whose IsForntObject is false, or the scan stops. Characters found are
    /// added once each unless they are this character, dead, carried or invincible. An empty tile
    /// ends the chain, and a boss hit area ends it after adding.
    /// </summary>
    private void RegisterInvolvedMoveCharacters(ref Vector3 vSelfPos, ref Vector3 vCheckMoveHitDir)
    {
        for (int nLoop = 0; nLoop < 8; nLoop++)
        {
            Vector3 vOffset                     = vSelfPos;
            vOffset.x += vCheckMoveHitDir.x * 1.0f * nLoop;
            vOffset.z += vCheckMoveHitDir.z * 1.0f * nLoop;
            vOffset.y = -0.5f ;

            int nRegisteredCharacterNum = m_lstInvolvedMoveCharacters.Count - 1;
            // Example: the last registered character at x = 3 and the tile at x = 4 give a check
            // point at x = 3.5.
            Vector3 vCenterSelfPos = nRegisteredCharacterNum >= 0 ? m_lstInvolvedMoveCharacters[nRegisteredCharacterNum].m_cSelfTransform.localPosition : vSelfPos;
            Vector3 vCenterOffSetPos = Vector3.Lerp(vCenterSelfPos, vOffset, 0.5f);

            List<NormalCube> lstNormalCube = TileManager.GetNormalCubes(ref vCenterOffSetPos, 0.25f, false);
            if (lstNormalCube.Count > 0)
            {
                return;
            }
            int nCheckX = BattleUtility.RoundToInt(vCenterOffSetPos.x);
            int nCheckZ = BattleUtility.RoundToInt(vCenterOffSetPos.z);
            if (TileManager.ExistMetalCubeObject(nCheckX, nCheckZ) == true)
            {
                return;
            }
            ResponseBoxController cResponseBox = TileManager.GetResponseBox(ref vCenterOffSetPos, 0.25f);
            if (cResponseBox != null)
            {
                return;
            }
            int nBeforeCheckX = BattleUtility.RoundToInt(vCenterOffSetPos.x);
            int nBeforeCheckZ = BattleUtility.RoundToInt(vCenterOffSetPos.z);
            Item_Arrow cItem = TileManager.GetArrowPanelObject(nBeforeCheckX, nBeforeCheckZ);
            if (cItem != null
              && cItem.IsForntObject() == false)
            {
                return;
            }

            //  登録可能なキャラクターの取得
            List<Character> lstTargetCharacter = TileManager.GetCharacters(ref vOffset, 0.25f);
            if (lstTargetCharacter.Count == 0)
            {
                //  後続なし
                break;
            }
            for (int nCnt = 0; nCnt < lstTargetCharacter.Count; nCnt++)
            {

                //  自身と同じキャラクターは除き
                if (lstTargetCharacter[nCnt].m_ePlayerNo == m_ePlayerNo)
                {
                    continue;
                }

                //  離脱キャラクターは対象から外す
                if (lstTargetCharacter[nCnt].IsDead())
                {
                    continue;
                }

                if (lstTargetCharacter[nCnt].IsMovingCubeAdsorb())
                {
                    continue;
                }

                if (lstTargetCharacter[nCnt].m_bInvincibleFlag)
                {
                    continue;
                }

                int nX = lstTargetCharacter[nCnt].m_cAddress.x;
                int nZ = lstTargetCharacter[nCnt].m_cAddress.y;
                Item_Arrow cTargetItem = TileManager.GetArrowPanelObject(nX, nZ);
                // A target standing still on an arrow panel whose IsForntObject is set ends this
                // character's move at once.
                if (cTargetItem != null
                  && cTargetItem.IsForntObject()
                  && lstTargetCharacter[nCnt].m_cObjectMoveAction.IsMove() == false)
                {                    
                    OnCompleteMoveAction(this);
                    return;
                }

                if (m_lstInvolvedMoveCharacters.Contains(lstTargetCharacter[nCnt]) == false)
                {
                    // Marking the target as involved and resetting its own sequence stops its
                    // independent move; from now on OnUpdateMoveAction positions it.
                    lstTargetCharacter[nCnt].m_bAddInvolvedFlag = true;

                    m_lstInvolvedMoveCharacters.Add(lstTargetCharacter[nCnt]);
                    lstTargetCharacter[nCnt].m_cObjectMoveAction.ResetSequence();
                }
            }
            if (MissionManager.IsBossBattle())
            {
                int nBossX = BattleUtility.RoundToInt(vOffset.x);
                int nBossZ = BattleUtility.RoundToInt(vOffset.z);
                BossCharacter cBoss = EnemyManager.GetBossCharcter();
                if (cBoss.IsLegHitArea(nBossX, nBossZ) ||
                    cBoss.IsBodyHitArea(nBossX, nBossZ) ||
                    cBoss.IsStunHitArea(nBossX, nBossZ) ||
                    cBoss.IsDeadHitArea(nBossX, nBossZ) )
                {
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Touches the items on the character's rounded tile and returns the gimmick panel that
    /// accepted the hit, or null.
    /// </summary>
    public ItemObject CheckHitItemObject()
    {
        Vector3 vPos = m_cSelfTransform.localPosition;
        int nX = BattleUtility.RoundToInt(vPos.x);
        int nZ = BattleUtility.RoundToInt(vPos.z);
        ItemObject cItemObject = CheckHitItemObject(nX, nZ);
        return cItemObject;
    }

    /// <summary>
    /// Tests one sample point for the chain front. It returns true when the point is blocked and
    /// then rewrites vSelfPos to the tile before the obstacle. Instead, it may set bBreak after
    /// handing the front character to a teleport or arrow. bMetal is set for metal cubes and field
    /// edges, which stop even invincible characters.
    /// </summary>
    private bool CheckMoveActionHit(ref Vector3 vSelfPos, EMOVE_DIRECTION eDir, ref Vector3 vEndCheckPos, ref Vector3 vCheckMoveHitDir, float fCheckDist, ref bool bBreak, ref bool bMetal)
    {        
        bool bHit = false;
        int nX = BattleUtility.RoundToInt(vEndCheckPos.x);
        int nZ = BattleUtility.RoundToInt(vEndCheckPos.z);
        ItemObject cItemObject = null;
        // Items are checked for whoever is at the front: the last chained character, or this one
        // when alone.
        if (m_lstInvolvedMoveCharacters.Count >= 1)
        {
            int lastIndex = m_lstInvolvedMoveCharacters.Count - 1;
            cItemObject = m_lstInvolvedMoveCharacters[lastIndex].CheckHitItemObject(nX, nZ);

        }
        else
        {
            cItemObject = CheckHitItemObject(nX, nZ);
        }
        if (cItemObject != null)
        {
            if (cItemObject.GetItemID() == Item.EITEM_ID.eID_TELEPORT_PANEL)
            {
                Item_Teleport cTeleport = cItemObject as Item_Teleport;
                Item_Teleport cPairTeleport = cTeleport.GetPairTeleport();
                // The front chained character is detached. Its address keeps the move target's
                // coordinate along the axis shifted by two tiles and takes the pair panel's
                // coordinate across it. It starts its own move with the same per-tile time, and
                // its tween is advanced to the carrier's elapsed time plus one tile per chain
                // position. Example: 1.5 s over 5 tiles is 0.3 s per tile, so lastIndex 2 adds 0.6
                // s.
                int lastIndex = m_lstInvolvedMoveCharacters.Count - 1;
                if (lastIndex >= 0)
                {
                    EMOVE_DIRECTION eNowDir = m_cObjectMoveAction.GetDirection();
                    int nMoveDist = m_cObjectMoveAction.GetDistance();
                    float fMoveTime = (m_cObjectMoveAction.GetMoveTime() / (float)nMoveDist);
                    Object_Move_Action.SeqData cData = m_cObjectMoveAction.GetApplySeqData();

                    FieldAddress vTeleportPos = cData.m_cAddress;
                    switch (eNowDir)
                    {
                        case EMOVE_DIRECTION.eLEFT:
                            vTeleportPos.y = cPairTeleport.m_cFieldAddress.y;
                            vTeleportPos.x -= 2;
                            break;
                        case EMOVE_DIRECTION.eMIN:
                            vTeleportPos.y = cPairTeleport.m_cFieldAddress.y;
                            vTeleportPos.x += 2;
                            break;
                        case EMOVE_DIRECTION.eTOP:
                            vTeleportPos.x = cPairTeleport.m_cFieldAddress.x;
                            vTeleportPos.y += 2;
                            break;
                        case EMOVE_DIRECTION.eBOTTOM:
                            vTeleportPos.x = cPairTeleport.m_cFieldAddress.x;
                            vTeleportPos.y -= 2;
                            break;
                    }
                    m_lstInvolvedMoveCharacters[lastIndex].m_cAddress = vTeleportPos;

                    Vector3 vPlayerPos = m_lstInvolvedMoveCharacters[lastIndex].m_cSelfTransform.localPosition;
                    vPlayerPos.x = vTeleportPos.x;
                    vPlayerPos.z = vTeleportPos.y;
                    m_lstInvolvedMoveCharacters[lastIndex].m_cSelfTransform.localPosition = vPlayerPos;
                    m_lstInvolvedMoveCharacters[lastIndex].m_cObjectMoveAction._Test_ArrowToObject(nMoveDist, eNowDir, m_nUuID, fMoveTime, ref vTeleportPos);

                    float elapsedTime = DOTweenManager.GetElapsedTweenTime(cData.m_nMoveHandle);
                    elapsedTime += ( fMoveTime * lastIndex );

                    Object_Move_Action.SeqData cNextData = m_lstInvolvedMoveCharacters[lastIndex].m_cObjectMoveAction.GetApplySeqData();

                    DOTweenManager.SetElapsedTweenTime(cNextData.m_nMoveHandle, elapsedTime);

                    bBreak = true;
                    m_lstInvolvedMoveCharacters[lastIndex].m_bAddInvolvedFlag = true;

                    m_lstInvolvedMoveCharacters.RemoveAt(lastIndex);

                    // Both panels are re-armed so they can fire again.
                    cTeleport.ResetInvokeInstanceID();
                    cPairTeleport.ResetInvokeInstanceID();
                    return false;
                }
                else
                {
                    // This character alone reached a teleport: the sweep stops at its current
                    // position and no hit is reported.
                    vEndCheckPos = m_cSelfTransform.localPosition;
                    vSelfPos = m_cSelfTransform.localPosition;
                    bBreak = true;
                    return false;
                }
            }
        }

        Item_Arrow cArrow = TileManager.GetArrowPanelObject(nX, nZ);
        if (cArrow)
        {
            int nChaIndex = m_lstInvolvedMoveCharacters.Count - 1;
            // An arrow pointing another way than the push, with IsForntObject false, takes over
            // the front chained character through ApplyBehabior, and that character leaves the
            // chain.
            if (cArrow.m_eDirection != eDir &&
               nChaIndex >= 0 && cArrow.IsForntObject() == false)
            {
                m_lstInvolvedMoveCharacters[nChaIndex].m_bAddInvolvedFlag = true;
                cArrow.ApplyBehabior(m_lstInvolvedMoveCharacters[nChaIndex]);
                m_lstInvolvedMoveCharacters.RemoveAt(nChaIndex);

                bBreak = true;
                return false;
            }
        }
        
        // Normal cubes block unless one of them is moving; a moving cube under deceleration that
        // moves in the push direction blocks again and ends the scan.
        List<NormalCube> lstNormalCube = TileManager.GetNormalCubes(ref vEndCheckPos, fCheckDist, false);
        if (lstNormalCube.Count > 0)
        {
            bool bCheck = false;
            for (int nCnt = 0; nCnt < lstNormalCube.Count; nCnt++)
            {
                if (lstNormalCube[nCnt].m_cMoveAction.IsMove())
                {
                    bCheck = true;
                    if (ItemManager.IsInvokeDeceleration(lstNormalCube[nCnt].m_cMoveAction))
                    {
                        EMOVE_DIRECTION eDirection = lstNormalCube[nCnt].m_cMoveAction.GetDirection();
                        if (eDirection == eDir)
                        {
                            bCheck = false;
                            break;
                        }
                    }
                }
            }
            if (!bCheck)
            {
                bHit = true;
            }
        }

        int nBeforeCheckX = BattleUtility.RoundToInt(vEndCheckPos.x);
        int nBeforeCheckZ = BattleUtility.RoundToInt(vEndCheckPos.z);

        if (TileManager.ExistMetalCubeObject(nBeforeCheckX, nBeforeCheckZ) == true)
        {
            MetalObject cCube = TileManager.GetMetalCube(nBeforeCheckX, nBeforeCheckZ);
            if (cCube && cCube.IsFall() == false)
            {
                bMetal = true;
                bHit = true;
            }
        }
        // A response box blocks only when it holds another player's character, is grounded and is
        // closed.
        ResponseBoxController cResponseBox = TileManager.GetResponseBox(ref vEndCheckPos, fCheckDist);

        if (cResponseBox != null)
        {
            Character cChara = cResponseBox.GetCharacter() ;
            if( cChara != null )
            {
                if( cChara.m_ePlayerNo != m_ePlayerNo
                && cResponseBox.IsGround() == true
                && cResponseBox.IsOpend() == false )
                {
                    bHit = true;
                }
            }
        }

        if (MissionManager.IsBossBattle())
        {
            BossCharacter cBoss = EnemyManager.GetBossCharcter();
            if (cBoss.IsLegHitArea(nBeforeCheckX, nBeforeCheckZ) ||
                cBoss.IsBodyHitArea(nBeforeCheckX, nBeforeCheckZ) ||
                cBoss.IsStunHitArea(nBeforeCheckX, nBeforeCheckZ) ||
                cBoss.IsDeadHitArea(nBeforeCheckX, nBeforeCheckZ))
            {
                bHit = true;
            }
        }

        // A sample outside the field is clamped, counts as a metal hit, and later places this
        // character at the clamped point.
        bool bClamp = false;
        if (ClampFieldOutPosition(ref vEndCheckPos))
        {
            bClamp = true;
            bHit = true;
            bMetal = true;
        }

        // An arrow panel on the sample tile cancels the hit, but a clamped position is still
        // applied below.
        if (bHit || bClamp)
        {
            if (TileManager.GetArrowPanelObject(nBeforeCheckX, nBeforeCheckZ) != null)
            {
                bHit = false;
            }
        }

        // Example: obstacle tile (7, 4) with direction (1, 0, 0) sets vSelfPos to x 6, z 4; y is
        // kept.
        if (bHit)
        {
            vSelfPos.x = nBeforeCheckX - vCheckMoveHitDir.x;
            vSelfPos.z = nBeforeCheckZ - vCheckMoveHitDir.z;
        }

        if (bClamp)
        {
            vSelfPos = vEndCheckPos;
        }

        return bHit;
    }

    /// <summary>
    /// Destroys every normal cube within fCheckDist of the point; vSelfPos, eDir and
    /// vCheckMoveHitDir are not read.
    /// </summary>
    private void CheckCube(ref Vector3 vSelfPos, EMOVE_DIRECTION eDir, ref Vector3 vEndCheckPos, ref Vector3 vCheckMoveHitDir, float fCheckDist)
    {
        List<NormalCube> lstNormalCube = TileManager.GetNormalCubes(ref vEndCheckPos, fCheckDist, false);
        if (lstNormalCube.Count > 0)
        {
            for (int nCnt = 0; nCnt < lstNormalCube.Count; nCnt++)
            {
                lstNormalCube[nCnt].DestroyCube(true);
            }
        }

    }

    /// <summary>
    /// Looks one tile along the direction of the arrow under vSelfPos. A resting, non-falling
    /// normal cube, a non-falling metal cube, or a grounded closed response box there snaps
    /// vSelfPos to the arrow's tile and returns true. Without an arrow it returns false.
    /// </summary>
    private bool CheckArrowForwardCube(ref Vector3 vSelfPos)
    {
        bool bHit = false;
        int nChaX = BattleUtility.RoundToInt(vSelfPos.x);
        int nChaZ = BattleUtility.RoundToInt(vSelfPos.z);
        Item_Arrow cArrow = null;
        cArrow = TileManager.GetArrowPanelObject(nChaX, nChaZ);
        if (cArrow)
        {
            Vector3 v = GlobalParam.vZero;
            BattleUtility.GetDirectionVector(ref v, cArrow.m_eDirection);
            int nX = (int)v.x;
            int nZ = (int)v.z;
            NormalCube cCube = TileManager.GetNormalCube(nChaX + nX, nChaZ + nZ);
            if (cCube && cCube.m_bFallFlag == false && cCube.m_cMoveAction.IsMove() == false)
            {
                if (m_bInvincibleFlag)
                {
                    if (cCube.m_cMoveAction.IsMove() == false)
                    {
                        bHit = true;
                    }
                }
                else
                {
                    bHit = true;
                }
            }
            MetalObject cMetalCube = TileManager.GetMetalCube(nChaX + nX, nChaZ + nZ);
            if (cMetalCube && cMetalCube.IsFall() == false)
            {
                bHit = true;
            }
            ResponseBoxController cResponseBox = TileManager.GetResponseBox(nChaX + nX, nChaZ + nZ);
            if (cResponseBox != null && cResponseBox.IsGround() == true && cResponseBox.IsOpend() == false)
            {
                bHit = true;
            }
            if (bHit)
            {
                vSelfPos.x = nChaX;
                vSelfPos.z = nChaZ;
                return true;
            }
            return false;
        }
        return false;
    }
    
    /// <summary>
    /// Cancels the move sequence, clears the damage parameter and empties the chain list.
    /// </summary>
    private void OnArrowReset()
    {
        m_cObjectMoveAction.ResetSequence();
        AnimationManager.SetDamageParam(ref m_cAnimator, m_ePlayerNo, false, "OnArrowReset is false");
        m_lstInvolvedMoveCharacters.Clear();
    }

    /// <summary>
    /// Fires the push (slot 4) and clears the charge and attack parameters; the Animator must
    /// exist.
    /// </summary>
    public void PushAction()
    {
        m_cInputActions[4].Action(this);

        m_cAnimator.SetBool("IsCharge", false);
        m_cAnimator.SetBool("IsAttack", false);
    }

    public void PetitPushAction()
    {
        m_cInputActions[5].Action(this);
    }

    public virtual void ThrowJunk()
    {
    }

    /// <summary>
    /// Runs once per life; a dead character returns at once. It clamps, plays a voice, disables
    /// physics, marks death, drops junk and sets the death animation and effect. It then spends a
    /// life or starts the death action, records results, releases the chain, drops power-ups,
    /// notifies the audience, vibrates a human's pad and stops trails.
    /// </summary>
    public virtual void DeathFunc()
    {
        if (m_bIsAliveFlag == false)
        {
            return;
        }

        ClampFieldOutPosition() ;

        PlayRandomVoice();

        m_cRigidBody.isKinematic = true;
        m_cCollider.enabled = false;
        m_bIsAliveFlag = false;
        LoseJunkFunc();
        if (m_cAnimator != null)
        {
            m_cAnimator.SetBool("IsDeath", true);
            m_eState = ECHARA_ANIM_TYPE.eDEATH;
        }
        else
        {
            m_eState = ECHARA_ANIM_TYPE.eDEATH;
            CheckState();
        }

        Transform cTransform = transform;
        Vector3 vOffset = GlobalParam.vZero;
        m_lstInbincibleDatas.Clear();
        EffectManager.PlayEffect(Effect.EEFFECTID.eID_BREAK_DOLL, ref cTransform, ref vOffset, true, true);

        // In survival and boss modes a life is spent, and the death action starts only while lives
        // remain. Example: stock 1 becomes 0, IsNotHpStock is true, and the death action is not
        // started.
        if (BattleManager.GetBattleMode() == EBATTLE_MODE.eSURVIVAL 
            || BattleManager.GetBattleMode() == EBATTLE_MODE.eBOSS )
        {
            // The death that qualifies for the survival last hit stop starts it; otherwise the
            // camera shakes unless that hit stop is already running.
            if (BattleManager.CheckSurvivalLastHitStop(this))
            {
                BattleManager.StartSurvivalLastHitStop(this);
            }
            else if (BattleManager.IsSurvivalLastHitStop() == false)
            {
                CameraManager.PlayBattleCameraShake();
            }
            m_nHpStockCount--;
            if (IsNotHpStock() == false)
            {
                m_cActions[1].Start(this);
            }
        }
        else
        {
            m_cActions[1].Start(this);
            CameraManager.PlayBattleCameraShake();
        }

        m_cActions[0].Finish(this);
        StopPushAction();

        m_cInputBehabior.SetState(EINPUT_BEHABIOR.eEND);
        //  ゲームリザルト用処理
        m_cResultParam.m_nSelfDestroyCount++;
        // The last crusher gets a kill credit, then is forgotten so a later death is not credited
        // again.
        if (m_ePushCharacterIndex != ECHARACTER_NO.eNONE)
        {
            Character cTargetChara = PlayerManager.GetCharacter(m_ePushCharacterIndex);
            cTargetChara.m_cResultParam.m_nEnemyDestoryCount++;
        }
        m_ePushCharacterIndex = ECHARACTER_NO.eNONE;
        m_cRigidBody.velocity = GlobalParam.vZero;

        for (int nCnt = 0; nCnt < m_lstInvolvedMoveCharacters.Count; nCnt++)
        {
            m_lstInvolvedMoveCharacters[nCnt].m_bAddInvolvedFlag = false;
        }
        m_lstInvolvedMoveCharacters.Clear();

        LostPowerupItem();
        Character cChara = this;
        AudienceManager.Character_Destroy(ref cChara);

        if (!PlayerManager.IsCpuMode(m_ePlayerNo))
        {
            VibrationManager.EasyPlayVibration(InputVib.EVIBRATION_ID.eID_DOLL_DESTROY_SELF_CHARA, m_eGamePadIndex);
        }

        int nHandle;
        for (int nLoop = 0; nLoop < m_lstMoveEffectHandle.Count; nLoop++)
        {
            nHandle = m_lstMoveEffectHandle[nLoop];
            EffectManager.EffectData cData = EffectManager.GetEffectData(ref nHandle);
            if (cData != null)
            {
                cData.m_cTransform.localPosition = GlobalParam.s_vDisablePos3;
            }
            EffectManager.StopEffect(ref nHandle);
        }
        m_lstMoveEffectHandle.Clear();
    }
    
    /// <summary>
    /// Invincible characters never faint. Otherwise the faint action (slot 0) starts and pushing
    /// stops; without an Animator the stun state is applied directly, and with one the parameters
    /// set by the callers drive it.
    /// </summary>
    public override void FaintFunc()
    {
        if (m_bInvincibleFlag)
        {
            return;
        }

        m_cActions[0].Start(this);
        StopPushAction();
        if (m_cAnimator == null)
        {
            m_eState = ECHARA_ANIM_TYPE.eSTUN;
            CheckState();
        }
    }

    /// <summary>
    /// True at zero or below, so a stock that went negative still counts as empty.
    /// </summary>
    public bool IsNotHpStock()
    {
        if (m_nHpStockCount <= 0)
        {
            return true;
        }

        return false;
    }
    
    /// <summary>
    /// Freezes this character against a moving cube. It records the cube's direction and the death
    /// address, moves 0.7 tiles past the cube centre along that direction at its own height, faces
    /// that way, cancels its move and plays the crush.
    /// </summary>
    public virtual void PlayCubeHitStop(float fSlowSpeed, NormalCube cCube, FieldAddress cAddress)
    {
        m_bCubeHitStopPlaying = true;

        m_eSkiped_Direction = cCube.GetMoveDir();
        Vector3 vCubePosition = cCube.GetSelfTrans().localPosition;
        m_cDeathAddress = cAddress;

        // For a rush hissatsu block, the forward position nearest to this character replaces the
        // cube centre, starting from a squared distance of 1000. Example: forward points at
        // squared distances 5 and 2 select the second, and its rounded tile becomes the death
        // address.
        if (cCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_RUSH_HISSATSU)
        {
            HissatsuBlock cHissatsuBlock = cCube as HissatsuBlock;
            Vector3[] vForwardPositons = null;
            cHissatsuBlock.GetForwardPositions(ref vForwardPositons);
            float fTempDist = 1000.0f;
            for (int nLoop = 0; nLoop < vForwardPositons.Length; nLoop++)
            {
                float fDist = (vForwardPositons[nLoop] - m_cSelfTransform.localPosition).sqrMagnitude;
                if (fTempDist > fDist)
                {
                    fTempDist = fDist;
                    vCubePosition = vForwardPositons[nLoop];
                }
            }
            m_cDeathAddress.x = BattleUtility.RoundToInt(vCubePosition.x);
            m_cDeathAddress.y = BattleUtility.RoundToInt(vCubePosition.z);
        }

        Vector3 vDir = GlobalParam.vZero;
        BattleUtility.GetDirectionVector(ref vDir, m_eSkiped_Direction);

        Vector3 vTargetPos = vCubePosition + vDir * 0.7f;
        vTargetPos.y = m_cSelfTransform.localPosition.y;
        m_cSelfTransform.localPosition = vTargetPos;

        Quaternion qRot = GlobalParam.qIdentity;
        BattleUtility.GetMoveDirRotatrion(m_eSkiped_Direction, ref qRot);
        m_cSelfTransform.localRotation = qRot;

        m_cObjectMoveAction.ResetSequence();
        Crush();
    }


    public bool IsCubeHitStopPlaying()
    {
        return m_bCubeHitStopPlaying;
    }
    
    /// <summary>
    /// Ends the hit stop, restores animation speed and records ePlayerNo as the crusher, so that
    /// DeathFunc, run by default, credits that player and drops junk with their number.
    /// </summary>
    public void StopCubeHitStop(ECHARACTER_NO ePlayerNo, NormalCube cCube, bool bDeath = true)
    {
        m_bCubeHitStopPlaying = false;
        if (m_cAnimator != null)
        {
            m_cAnimator.speed = 1.0f;
        }
        m_ePushCharacterIndex = ePlayerNo;
        
        if( bDeath )
        {
            DeathFunc();
        }
    }
    
    public bool IsPause()
    {
        return m_bPause;
    }
    
    public void ResetDecID()
    {
        m_nDecEffectID = -1;
    }

    public bool IsDead()
    {
        return (m_bIsAliveFlag == false);
    }

    /// <summary>
    /// Called while a moving cube carries this character. It turns the character along the push,
    /// then checks items on its tile. An item ends the call without snapping; otherwise the
    /// character snaps to the clamped vAdsorbPos, its blocked flags are rebuilt with the cube's
    /// side marked, and it is tested for a crush when pinned.
    /// </summary>
    public void UpdateCollisionToMovedCube(ref Vector3 vMoveCubePos, NormalCube cCube, EMOVE_DIRECTION eDir, ref Vector3 vAdsorbPos, ref Item.EITEM_ID eInvokeItem, int nInvolvedCharacterIndex )
    {
        if (IsCubeHitStopPlaying())
        {
            return;
        }
        Quaternion qRot = GlobalParam.qIdentity;
        CharacterUtil.SetDirection_ToRotation(eDir, ref qRot);
        m_cSelfTransform.localRotation = qRot;
        ClampFieldOutPosition(ref vAdsorbPos);

        bool bIgnoreArrowPanel = false;
        // An index above 0 passes true as bInvokeTeleportPanel, so only index 0 skips teleport
        // panels; a max-charge cube also skips arrow panels.
        if (nInvolvedCharacterIndex >= 1)
        {
            bIgnoreArrowPanel = true;
        }

        Vector3 vPos  = m_cSelfTransform.localPosition;
        int nX = BattleUtility.RoundToInt(vPos.x);
        int nZ = BattleUtility.RoundToInt(vPos.z);
        ItemObject cItem = CheckHitItemObject(nX, nZ, cCube.IsMaxChargePushState(), bIgnoreArrowPanel);
        if (cItem != null)
        {
            eInvokeItem = cItem.GetItemID();

            // On a teleport, the character keeps the cube's target coordinate along the move,
            // takes the pair's coordinate across it and starts its own move with the cube's
            // per-tile time. Its tween is then advanced by one tile per chain index. Any other
            // item only reports its ID through eInvokeItem.
            if (eInvokeItem == Item.EITEM_ID.eID_TELEPORT_PANEL)
            {
                if (m_cObjectMoveAction.IsMove())
                {
                    m_cObjectMoveAction.AllReset();
                }

                Item_Teleport cTeleport = cItem as Item_Teleport;
                Item_Teleport cPairTeleport = cTeleport.GetPairTeleport();
                EMOVE_DIRECTION eNowDir = cCube.m_cMoveAction.GetDirection();
                int nMoveDist = cCube.m_cMoveAction.GetDistance();
                float fMoveTime = (cCube.m_cMoveAction.GetMoveTime() / (float)nMoveDist);
                Object_Move_Action.SeqData cData = cCube.m_cMoveAction.GetApplySeqData();
                FieldAddress vTeleportPos = cData.m_cAddress;

                switch (eNowDir)
                {
                    case EMOVE_DIRECTION.eMIN:
                    case EMOVE_DIRECTION.eLEFT:
                        vTeleportPos.y = cPairTeleport.m_cFieldAddress.y;
                        break;
                    case EMOVE_DIRECTION.eTOP:
                    case EMOVE_DIRECTION.eBOTTOM:
                        vTeleportPos.x = cPairTeleport.m_cFieldAddress.x;
                        break;
                }

                m_cObjectMoveAction._Test_ArrowToObject(nMoveDist, eNowDir, m_nUuID, fMoveTime, ref vTeleportPos);

                float elapsedTime = DOTweenManager.GetElapsedTweenTime(cData.m_nMoveHandle);
                elapsedTime += (fMoveTime * nInvolvedCharacterIndex);

                Object_Move_Action.SeqData cNextData = m_cObjectMoveAction.GetApplySeqData();

                DOTweenManager.SetElapsedTweenTime(cNextData.m_nMoveHandle, elapsedTime);
            }                    
            return;
        }

        m_cSelfTransform.localPosition = vAdsorbPos;

        SetMoveCubeCollisionFlag(cCube);

        if (CheckPair())
        {
            UpdateCheckHitStop(ref vMoveCubePos, cCube, eDir);
        }
    }

    /// <summary>
    /// Rebuilds the blocked flags and, except for rush hissatsu cubes, marks the side facing the
    /// cube as blocked. Example: a cube moving eBOTTOM marks eTOP.
    /// </summary>
    public void SetMoveCubeCollisionFlag(NormalCube cMoveCube)
    {
        SetCollisionFlag();
        if (cMoveCube.GetCreateCubeID() == Stage.ECUBE_ID.eID_RUSH_HISSATSU)
        {
            return;
        }
        switch (cMoveCube.GetMoveDir())
        {
            case EMOVE_DIRECTION.eBOTTOM: m_cCollisionData[(int)EMOVE_DIRECTION.eTOP].m_bIsCollision = true; break;
            case EMOVE_DIRECTION.eTOP: m_cCollisionData[(int)EMOVE_DIRECTION.eBOTTOM].m_bIsCollision = true; break;
            case EMOVE_DIRECTION.eLEFT: m_cCollisionData[(int)EMOVE_DIRECTION.eMIN].m_bIsCollision = true; break;
            case EMOVE_DIRECTION.eMIN: m_cCollisionData[(int)EMOVE_DIRECTION.eLEFT].m_bIsCollision = true; break;
        }
    }

    /// <summary>
    /// Makes the cube carry this character. It cancels the character's own move, disables physics
    /// and the collider, pauses Update, marks it carried and snaps it to the clamped adsorb point
    /// at its own height. A cube without a direction uses the character's facing. It then applies
    /// ToBeMoved_ByChara and vibrates the pads of this human player and of the cube's human pusher.
    /// </summary>
    public void StartCollisionToMovedCube(NormalCube cCube, ref Vector3 vAdsorbPos)
    {
        m_cObjectMoveAction.AllReset();
        m_cRigidBody.isKinematic = true;
        m_cCollider.enabled = false;
        m_bPause = true;
        m_bMovingCubeAdsorb = true;
        Vector3 vPos = vAdsorbPos;
        vPos.y = m_cSelfTransform.localPosition.y;
        ClampFieldOutPosition(ref vPos);
        m_cSelfTransform.localPosition = vPos;

        EMOVE_DIRECTION eDir = cCube.GetMoveDir();
        if (eDir == EMOVE_DIRECTION.eNONE)
        {
            eDir = m_eDirection ;
            SetDirectionRotation(eDir);
        }
        ToBeMoved_ByChara(eDir);

        if (!PlayerManager.IsCpuMode(m_ePlayerNo))
        {
            VibrationManager.EasyPlayVibration(InputVib.EVIBRATION_ID.eID_MOVE_CUBE_HIT_SELF_CHARA, m_eGamePadIndex);
        }

        Character cPushChara = cCube.GetPushCharacter();
        if (cPushChara != null && !PlayerManager.IsCpuMode(cPushChara.m_ePlayerNo))
        {
            VibrationManager.EasyPlayVibration(InputVib.EVIBRATION_ID.eID_MOVE_CUBE_HIT_PUSH_CHARA, cPushChara.m_eGamePadIndex);
        }
    }

    /// <summary>
    /// Like StartCollisionToMovedCube but always facing eBOTTOM; it sets m_bBossAttack so
    /// OnUpdateMoveAction runs the cube-destroying path.
    /// </summary>
    public void StartCollisionToMovedBoss()
    {
        m_cRigidBody.isKinematic = true;
        m_cCollider.enabled = false;
        m_bPause = true;
        m_bMovingCubeAdsorb = true;

        m_bBossAttack = true;

        SetDirectionRotation(EMOVE_DIRECTION.eBOTTOM);
        ToBeMoved_ByChara(EMOVE_DIRECTION.eBOTTOM);
        if (!PlayerManager.IsCpuMode(m_ePlayerNo))
        {
            VibrationManager.EasyPlayVibration(InputVib.EVIBRATION_ID.eID_MOVE_CUBE_HIT_SELF_CHARA, m_eGamePadIndex);
        }
    }

    /// <summary>
    /// Clears the carried and pause flags. Physics is re-enabled only for a living character
    /// outside a hit stop.
    /// </summary>
    public void EndCollisionToMovedCube()
    {
        m_bMovingCubeAdsorb = false;
        m_bPause = false;
        if (IsCubeHitStopPlaying())
        {
            return;
        }
        if (m_bIsAliveFlag)
        {
            m_cRigidBody.isKinematic = false;
            m_cCollider.enabled = true;
        }
    }
    
    /// <summary>
    /// Plays the lost effect only when something is lost; in rush mode only a speed power-up
    /// counts. It then zeroes all three power-ups and resets the radius, and in mission mode clears
    /// the saved counts for players so SetDataParam does not rebuild them.
    /// </summary>
    public void LostPowerupItem()
    {
        if (ScrapRushManager.IsRushMode())
        {
            if (m_cStatus.m_fMoveSpeedPowerUp > 0)
            {
                Vector3 vOffset = m_cSelfTransform.localPosition;
                EffectManager.PlayEffect(Effect.EEFFECTID.eID_ITEM_LOST, ref vOffset, true, true);
            }
        }
        else if (m_cStatus.m_nCubePushPowerUp > 0 ||
                 m_cStatus.m_fJunkSuctionPowerUp > 0 ||
                 m_cStatus.m_fMoveSpeedPowerUp > 0)
        {
            Vector3 vOffset = m_cSelfTransform.localPosition;
            EffectManager.PlayEffect(Effect.EEFFECTID.eID_ITEM_LOST, ref vOffset, true, true);
        }
        m_cStatus.m_nCubePushPowerUp = 0;
        m_cStatus.m_fJunkSuctionPowerUp = 0;
        m_cStatus.m_fMoveSpeedPowerUp = 0;
        m_cJunk_Around.radius = m_fDefaultJunkAroundRadius;

        if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
        {
            if (GetIsEnemy() == false)
            {
                GameParamUtil.InitPlayerPowerupItemData(m_ePlayerNo);
            }
        }
    }

    /// <summary>
    /// Decides whether this character pulls the junk toward itself. It requires a default state, or
    /// damage with m_bGetJunkFlag; it also requires being alive, not invincible and not paused,
    /// except the small boss may be paused. The small boss measures from its world position.
    /// </summary>
    public bool UpdateSuctionJunk(JunkObject cJunk, ref Vector3 vJunkPos)
    {
        bool bAction = false;
        if (IsDefaultState())
        {
            bAction = true;
        }
        else if (m_eState == ECHARA_ANIM_TYPE.eDAMANGE && m_bGetJunkFlag == true)
        {
            bAction = true;
        }
        if (m_bPause && m_ePlayerNo != ECHARACTER_NO.eSMALL_BOSS)
        {
            bAction = false;
        }
        if (m_bIsAliveFlag == false)
        {
            bAction = false;
        }
        if (m_bInvincibleFlag)
        {
            bAction = false;
        }
        if (bAction)
        {
            Vector3 vPos = m_cSelfTransform.localPosition;
            if (m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS)
            {
                vPos = m_cSelfTransform.position;
            }
            float fDist = (vJunkPos - vPos).sqrMagnitude;
            // Rare junk is pulled from a squared distance of 2 or less, about 1.41 units,
            // regardless of the suction radius.
            if (cJunk.IsRareJunk())
            {
                // 希少ジャンクを吸い寄せ
                if (fDist <= (2.0f))
                {
                    cJunk.SetSuctionCharacter(this, true);
                    return true;
                }
            }
            else
            {
                // 通常のジャンク吸い寄せ
                float fJunkAroundDist = m_cJunk_Around.radius * m_cJunk_Around.radius;

                if (IsBottomJunkPointRank())
                {
                    fJunkAroundDist += ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.CHARA_BOTTOM_RANK_SUCTION_RADIUS);
                }

                if (fDist <= fJunkAroundDist)
                {
                    cJunk.SetSuctionCharacter(this, false);
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Picks up junk within one unit (squared distance 1 or less). Pickup needs a living,
    /// non-invincible character and, except for the small boss, no pause. The junk must not ignore
    /// this player, and head junk goes only to its acquiring player. A rare piece already acquired
    /// is refused.
    /// </summary>
    public bool UpdateAcquireJunkObject(JunkObject cJunk, ref Vector3 vJunkPos)
    {
        if (m_bPause && m_ePlayerNo != ECHARACTER_NO.eSMALL_BOSS)
        {
            return false;
        }
        if (m_bIsAliveFlag == false)
        {
            return false;
        }
        if (m_bInvincibleFlag)
        {
            return false;
        }
        if (cJunk.IsIgnoreCharaNo(m_ePlayerNo))
        {
            return false;
        }
        if (cJunk.IsHeadJunk())
        {
            if (m_ePlayerNo != cJunk.GetAcquirePlayerNo())
            {
                return false;
            }
        }
        Vector3 vPos = m_cSelfTransform.localPosition;
        if (m_ePlayerNo == ECHARACTER_NO.eSMALL_BOSS)
        {
            vPos = m_cSelfTransform.position;
        }

        //  取得距離を縮めて傍取得
        float fDist = (vJunkPos - vPos).sqrMagnitude;
        if (fDist <= 1.0f)
        {
            if (IsDefaultState())
            {
                if (cJunk.IsRareJunk())
                {
                    if (cJunk.IsAcquireRareJunk())
                    {
                        return false;
                    }
                    m_cStatus.GetRareJunk(cJunk);
                }
                else
                {
                    m_cStatus.GetJunkFunc(cJunk);
                }
                cJunk.AcquireJunkObject(this);
                return true;
            }
            else if (m_eState == ECHARA_ANIM_TYPE.eDAMANGE && m_bGetJunkFlag == true)
            {
                if (cJunk.IsRareJunk())
                {
                    if (cJunk.IsAcquireRareJunk())
                    {
                        return false;
                    }
                    m_cStatus.GetRareJunk(cJunk);
                }
                else
                {
                    m_cStatus.GetJunkFunc(cJunk);
                }
                
                cJunk.AcquireJunkObject(this);
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// True only in idle or run.
    /// </summary>
    public bool IsAudienceThrow()
    {
        if (m_eState == ECHARA_ANIM_TYPE.eIDLE ||
            m_eState == ECHARA_ANIM_TYPE.eRUN)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// False while fainting (slot 0), during the damage action (slot 6), when dead, or in any state
    /// other than idle, run and the four attack states.
    /// </summary>
    public bool IsMove()
    {
        if (m_cActions[0].IsPlayAction())
        {
            return false;
        }
        if (m_cActions[6].IsPlayAction())
        {
            return false;
        }
        if (m_eState == ECHARA_ANIM_TYPE.eIDLE ||
            m_eState == ECHARA_ANIM_TYPE.eRUN ||
            m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE ||
            m_eState == ECHARA_ANIM_TYPE.eATTACK ||
            m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE_RUN ||
            m_eState == ECHARA_ANIM_TYPE.eATTACK_RUN
            )
        {
            if (IsDead() == false)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Only tile collisions are ignored here; StartInvincible also ignores player collisions.
    /// </summary>
    public void AddInvincible()
    {
        TileManager.IgnoreCollision(m_cCollider);
    }

    /// <summary>
    /// Raises the status level only; unlike AcquireLevelupItem, it swaps no model and loads no
    /// data.
    /// </summary>
    public void LevelUp()
    {
        m_cStatus.LevelUp();
    }

    /// <summary>
    /// Outside point mode no one is bottom-ranked.
    /// </summary>
    public bool IsBottomJunkPointRank()
    {
        if (BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT)
        {
            return m_nJunkPointRank == 3;
        }
        return false;
    }

    /// <summary>
    /// Idle, run and the two charge states; plain attacks are excluded. IsSetSpeedParam checks the
    /// same set.
    /// </summary>
    public bool IsDefaultState()
    {
        return (m_eState == ECHARA_ANIM_TYPE.eIDLE ||
          m_eState == ECHARA_ANIM_TYPE.eRUN ||
          m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE ||
          m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE_RUN
          );
    }

    public bool IsSetSpeedParam()
    {
        return (m_eState == ECHARA_ANIM_TYPE.eIDLE ||
          m_eState == ECHARA_ANIM_TYPE.eRUN ||
          m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE ||
          m_eState == ECHARA_ANIM_TYPE.eATTACK_CHARGE_RUN
          );
    }
    
    /// <summary>
    /// The cap is checked before adding, so the total can pass it by one step. Example: cap 3, held
    /// 2 and value 2 give 4. A capped character still hears the sound but gets no power or effect.
    /// </summary>
    public void CubePushPowerUp(int nValue)
    {
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_ITEM_POWER);
        SelroZa.CharacterInfo cCharacterInfo = GetPlayerCharacterInfo();
        if (cCharacterInfo.max_cube_push_power_up <= m_cStatus.m_nCubePushPowerUp)
        {
            return;
        }
        m_cStatus.m_nCubePushPowerUp += nValue;

        if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
        {
            if (GetIsEnemy() == false)
            {
                GameParamUtil.AddPlayerPowerupItem(m_ePlayerNo, Item.EITEM_ID.eID_OIL_POWER_UP);
            }
        }

        Transform cTrans = transform;
        Vector3 vOffset = GlobalParam.vZero;
        Quaternion qRot = GlobalParam.qIdentity;
        EffectManager.PlayEffect(Effect.EEFFECTID.eID_ITEM_OIL, ref cTrans, ref vOffset, ref qRot, Effect.EEFFECTATTACH.eID_FULL, true, true);
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_ITEM_POWER);
    }

    /// <summary>
    /// Same cap rule as CubePushPowerUp. The new radius also scales the suction effect, so its size
    /// shows the reach. bInit suppresses only the sound.
    /// </summary>
    public void JunkSuctionPowerUp(float fValue, bool bInit = false)
    {
        if (bInit == false)
        {
            SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_ITEM_SUCTION);
        }
        SelroZa.CharacterInfo cCharacterInfo = GetPlayerCharacterInfo();
        if (cCharacterInfo.max_junk_suction_radius <= m_cStatus.m_fJunkSuctionPowerUp)
        {
            return;
        }
        m_cStatus.m_fJunkSuctionPowerUp += fValue;

        m_cJunk_Around.radius = m_fDefaultJunkAroundRadius + m_cStatus.m_fJunkSuctionPowerUp;

        if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
        {
            if (GetIsEnemy() == false)
            {
                GameParamUtil.AddPlayerPowerupItem(m_ePlayerNo, Item.EITEM_ID.eID_HAND_CLEANER_POWER_UP);
            }
        }

        Vector3 vOffset = GlobalParam.vUp * 0.1f;
        Quaternion qRot = GlobalParam.qIdentity;
        SelroZa.CharacterSkinInfo cInfo = CharacterSkinManager.GetCharacterSkinInfo(GetSkinID());
        Effect.EEFFECTID eEffectID = EffectManager.GetEffectID(cInfo.suction_powerup_effect);
        int nHandle = EffectManager.PlayEffect(eEffectID, ref m_cSelfTransform, ref vOffset, ref qRot, Effect.EEFFECTATTACH.eID_FULL, true, true);
        EffectManager.EffectData cData = EffectManager.GetEffectData(ref nHandle);
        if (cData != null)
        {
            cData.m_cTransform.localScale = m_cJunk_Around.radius * (GlobalParam.vOne * 1.0f);
        }
    }

    /// <summary>
    /// Raises the level by one, up to level 3. bInit marks setup-time level-ups: no sound, popup,
    /// evolution event or vibration. The active model is swapped, the crown moves to the new head,
    /// the animator is rebound and the new level's data is loaded, which recomputes stats, charge
    /// stages and suction radius.
    /// </summary>
    public void AcquireLevelupItem(bool bInit = false)
    {
        // レベルを1上げます
        if (m_cStatus.GetCurrentLevel() == Chara_Status.ELEVEL.eLEVEL_3)
        {
            return;
        }

        if (bInit == false)
        {
            SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_ITEM_POWER);
        }
        m_cStatus.LevelUp();

        if(bInit == false)
        {
            // Reaching level 3 outside setup starts the evolution UI and the level checker action
            // (slot 3).
            if (m_cStatus.GetCurrentLevel() == Chara_Status.ELEVEL.eLEVEL_3)
            {
                // レベルアップしたのがレベル3の場合ギミックが発生するのでその時の処理
                UIUtility.StartCharaEvolution( this );
                m_cActions[3].Action(this);
            }
            // 進化ポップアップの表示
            UIUtility.OpenEvolutionPopup( this );
        }
        int nLevelIndex = (int)(m_cStatus.GetCurrentLevel());
        GameObject cBefore = GetActiveModel();
        GameObject cAfter = m_aModelData[nLevelIndex].m_cSelf;
        cBefore.SetActive(false);
        cAfter.SetActive(true);
        UpdateCrownParent();
        SetAnimator();

        Chara.ECHARACTER_ID eID = PlayerManager.GetCharacterID(m_ePlayerID, m_cStatus.GetCurrentLevel());
        SetDataParam(eID);

        Vector3 vOffset = GlobalParam.vZero;
        Chara_Status.ELEVEL eLevel = m_cStatus.GetCurrentLevel();
        switch (eLevel)
        {
            case Chara_Status.ELEVEL.eLEVEL_3:
                EffectManager.PlayEffect(Effect.EEFFECTID.eID_LVUP_3, ref m_cSelfTransform, ref vOffset, true, true);
                break;
            default:
                break;
        }
        
        if (bInit == false)
        {
            if (!PlayerManager.IsCpuMode(m_ePlayerNo))
            {
                VibrationManager.EasyPlayVibration(InputVib.EVIBRATION_ID.eID_EVOLUTION, m_eGamePadIndex);
            }
        }
    }

    /// <summary>
    /// Same cap-before-add rule as CubePushPowerUp; in mission mode the item is also saved for
    /// players.
    /// </summary>
    public void MoveSpeedPowerup(float fValue)
    {
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_ITEM_POWER);
        SelroZa.CharacterInfo cCharacterInfo = GetPlayerCharacterInfo();
        if (cCharacterInfo.max_move_speed_power_up <= m_cStatus.m_fMoveSpeedPowerUp)
        {
            return;
        }
        m_cStatus.m_fMoveSpeedPowerUp += fValue;

        if (GameParam.GetGameMode() == GameDefine.EGAME_MODE.eMISSION)
        {
            if (GetIsEnemy() == false)
            {
                GameParamUtil.AddPlayerPowerupItem(m_ePlayerNo, Item.EITEM_ID.eID_MOVE_SPEED_UP);
            }
        }
        Vector3 vOffset = GlobalParam.vZero;
        Quaternion qRot = GlobalParam.qIdentity;
        EffectManager.PlayEffect(Effect.EEFFECTID.eID_ITEM_SPEED, ref m_cSelfTransform, ref vOffset, ref qRot, Effect.EEFFECTATTACH.eID_FULL, true, true);
    }

    /// <summary>
    /// StartUltimate runs before the flag is set, so the first ultimate item saves the charge
    /// stages; the power is added on top of any existing cube power-up.
    /// </summary>
    public void OnUltimateItem(float fTime, int nPower)
    {
        m_cStatus.m_nCubePushPowerUp += nPower;
        StartUltimate(fTime);
        m_bUltimateFlag = true;
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_ITEM_ULTIMATE);
    }

    /// <summary>
    /// Returns when the stock equals the cap from data; otherwise adds nAddHp.
    /// </summary>
    public virtual void AcquireLifeUp(int nAddHp)
    {
        SelroZa.CharacterInfo cCharacterInfo = GetPlayerCharacterInfo();
        if (cCharacterInfo.max_hpstock_up == m_nHpStockCount)
        {
            return;
        }
        Vector3 vOffset = GlobalParam.vZero;
        EffectManager.PlayEffect(Effect.EEFFECTID.eID_ITEM_LIFE, ref m_cSelfTransform, ref vOffset, true, true);
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_ITEM_LIFE);
        m_nHpStockCount += nAddHp;
    }

    /// <summary>
    /// Forwards to the current level's AnimRootPosition, so charging follows level-ups.
    /// </summary>
    public void StartCharge()
    {
        AnimRootPosition cAnimRoot = m_aModelData[(int)GetCurrentLevel()].m_cARP;
        cAnimRoot.StartCharge();
    }

    public void FinishCharge()
    {
        AnimRootPosition cAnimRoot = m_aModelData[(int)GetCurrentLevel()].m_cARP;
        cAnimRoot.FinishCharge();
    }

    public virtual void StopPushAction()
    {
        m_cInputActions[4].Finish(this);
    }
    
    /// <summary>
    /// Sets the flag, ignores collisions with tiles and with other players, and starts the
    /// invincible action (slot 2); FinishInvincible undoes each of these.
    /// </summary>
    public virtual void StartInvincible()
    {
        m_bInvincibleFlag = true;
        TileManager.IgnoreCollision( m_cCollider );
        PlayerManager.IngorePlayerCollision( m_cCollider , m_nUuID ) ;
        m_cActions[2].Start(this);
    }
    
    /// <summary>
    /// Also forgets tracked cubes and returns input to default.
    /// </summary>
    public void FinishInvincible()
    {
        m_bInvincibleFlag = false;
        m_cRigidBody.isKinematic = false;
        m_cCollider.enabled = true;
        TileManager.ResetIgnoreCollision( m_cCollider );
        PlayerManager.ResetIgnorePlayerCollision( m_cCollider , m_nUuID ) ;
        m_lstInbincibleDatas.Clear();
        m_cInputBehabior.SetState(EINPUT_BEHABIOR.eDEFAULT);
    }

    /// <summary>
    /// Only the first call saves the charge stages and zeroes every stage's wait; a repeated call
    /// only refreshes the duration. The ultimate action and the push action then reread the
    /// parameters.
    /// </summary>
    public void StartUltimate(float fTime)
    {
        if (m_bUltimateFlag == false)
        {
            for (int nLoop = 0; nLoop < m_aBeforeChargeParam.Length; nLoop++)
            {
                m_aBeforeChargeParam[nLoop].SetParam(m_cChargeParam[nLoop]);
            }
            for (int nLoop = 0; nLoop < m_cChargeParam.Length; nLoop++)
            {
                m_cChargeParam[nLoop].m_fNextChargeTime = 0.0f;
            }
        }
        m_fUltimateTime = fTime;
        m_cActions[5].SetParam(this);
        m_cActions[5].Start(this);
        m_cInputActions[4].SetParam(this);
    }
    
    /// <summary>
    /// Clears the whole cube push power-up, including any from oil items, restores the saved charge
    /// stages and refreshes the push action.
    /// </summary>
    public void FinishUltimate()
    {
        m_bUltimateFlag = false;
        m_cStatus.m_nCubePushPowerUp = 0;
        for (int nLoop = 0; nLoop < m_aBeforeChargeParam.Length; nLoop++)
        {
            m_cChargeParam[nLoop].SetParam(m_aBeforeChargeParam[nLoop]);
        }
        m_cInputActions[4].SetParam(this);
    }

    /// <summary>
    /// Ignored during ultimate. Otherwise the previous deceleration effect is stopped, the new
    /// duration and handle are stored, the deceleration action (slot 4) restarts and the
    /// AnimRootPosition scale is set.
    /// </summary>
    public virtual void StartDecAction(float fScale, float fTime, int nEffectID)
    {
        if (m_bUltimateFlag)
        {
            return;
        }

        EffectManager.StopEffect(ref m_nDecEffectID);
        m_fDecTime = fTime;
        m_nDecEffectID = nEffectID;
        m_cActions[4].SetParam(this);
        m_cActions[4].Start(this);
        SetMoveSpeedScale(fScale);
    }

    public virtual bool IsDecActionPlaying()
    {
        return m_cActions[4].IsPlayAction();
    }

    //　スーパーヒーローが破壊したときに影響を及ぼすキャラ達が行う処理
    public void DamageActionFinish()
    {
        // Same clean-up as DamageFinish, without the arrow re-check; the chain is finished and the
        // mover reset only when this character is not moving.
        m_bAddInvolvedFlag = false;
        ResetConstraints();
        if (m_cAnimator != null)
        {
            AnimationManager.SetDamageParam(ref m_cAnimator, m_ePlayerNo, false, "DamageFinish param false");
        }
        StopPushAction();

        int nHandle;
        for (int nLoop = 0; nLoop < m_lstMoveEffectHandle.Count; nLoop++)
        {
            nHandle = m_lstMoveEffectHandle[nLoop];
            EffectManager.EffectData cData = EffectManager.GetEffectData(ref nHandle);
            if (cData != null)
            {
                cData.m_cTransform.localPosition = GlobalParam.s_vDisablePos3;
            }
            EffectManager.StopEffect(ref nHandle);
        }
        m_eMoveEffectID = Effect.EEFFECTID.eID_NULL;
        m_lstMoveEffectHandle.Clear();

        if (m_cObjectMoveAction.IsMove() == false)
        {
            for (int nCnt = 0; nCnt < m_lstInvolvedMoveCharacters.Count; nCnt++)
            {
                m_lstInvolvedMoveCharacters[nCnt].DamageFinish();
            }
            m_lstInvolvedMoveCharacters.Clear();
            m_cObjectMoveAction.AllReset();
        }
    }

    /// <summary>
    /// Hook for subclasses, called by OnCompleteMoveAction with the character that ended the move.
    /// </summary>
    public virtual void OnBeAttack_Callback(Character cChara)
    {
        return;
    }

    /// <summary>
    /// Hook for subclasses, called by CheckPlayerCollision for each other player sharing this tile.
    /// </summary>
    public virtual void OnHitChara_Callback(Character cChara)
    {
        return;
    }

    public void StartKillPlayerHeadSuction(Character cKillChara)
    {
        JunkManager.CreateCharacterHead(this, cKillChara);
    }

    /// <summary>
    /// Each level has its own model, so the crown is re-parented to the current head, set to local
    /// zero, tilted 90 degrees about Z and scaled to 0.8; Update later applies the leader offset.
    /// </summary>
    public void UpdateCrownParent()
    {
        if (BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT)
        {
            if (m_cCrownTrans == null)
            {
                return;
            }
            m_cCrownTrans.SetParent( GetTransform(ECHARA_TRANSFORM.eHEAD) );
            m_cCrownTrans.localPosition = GlobalParam.vZero;
            m_cCrownTrans.localRotation = Quaternion.Euler(0,0,90);
            m_cCrownTrans.localScale = GlobalParam.vOne * 0.8f;
        }
    }

    /// <summary>
    /// In point mode the crown must exist.
    /// </summary>
    public void HiddenCrown()
    {
        if (BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT)
        {
            m_cCrownTrans.localPosition = GlobalParam.s_vDisablePos3;
        }
    }

    public void PlayRandomVoice()
    {
        // Integer Random.Range excludes 7, so each of the seven voices has an equal chance.
        int nRandom = UnityEngine.Random.Range(0, 7);
        switch (nRandom)
        {
            case 0: SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_VOICE_DEATH_PLAYER_00 ) ; break;
            case 1: SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_VOICE_DEATH_PLAYER_01 ) ; break;
            case 2: SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_VOICE_DEATH_PLAYER_02 ) ; break;
            case 3: SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_VOICE_DEATH_PLAYER_03 ) ; break;
            case 4: SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_VOICE_DEATH_PLAYER_04 ) ; break;
            case 5: SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_VOICE_DEATH_PLAYER_05 ) ; break;
            case 6: SoundManager.PlaySE( SoundLabel.ESEID.eID_SND_VOICE_DEATH_PLAYER_06 ) ; break;
        }
    }

    /// <summary>
    /// Decrements the stock; UndoHpStock below reverses one call.
    /// </summary>
    public void RedoHpStock()
    {
        m_nHpStockCount--;
    }

    public void UndoHpStock()
    {
        m_nHpStockCount++;
    }

    public bool IsPlayer()
    {
        return m_bPlayer;
    }

    /// <summary>
    /// The Animator must exist.
    /// </summary>
    public void PlayIdleAnimation()
    {
        AnimationManager.DefaultAnimatorParameter(m_cAnimator);
        CheckState();
    }
    
    public bool IsMovingCubeAdsorb()
    {
        return m_bMovingCubeAdsorb;
    }

    /// <summary>
    /// Scans every living player and enemy other than this one for this character's player number
    /// in its chain; the enemy list may be null. The cost grows with the number of characters times
    /// chain length, and Update can run this twice per frame.
    /// </summary>
    public bool IsMovingCharaAdsorb()
    {
        PlayerManager.PlayerCharacterData[] cData = PlayerManager.GetCharacters();
        for (int nCnt = 0; nCnt < cData.Length; nCnt++)
        {
            if (cData[nCnt].m_bNullCharacter)
            {
                continue;
            }
            if (!cData[nCnt].m_bIsAlive)
            {
                continue;
            }
            if (cData[nCnt].m_ePlayerNo == m_ePlayerNo)
            {
                continue;
            }
            Character cChara = cData[nCnt].m_cCharacter;
            for (int nLoop = 0; nLoop < cChara.m_lstInvolvedMoveCharacters.Count; nLoop++)
            {
                if (cChara.m_lstInvolvedMoveCharacters[nLoop].m_ePlayerNo == m_ePlayerNo)
                {
                    return true;
                }
            }
        }

        EnemyManager.EnemyCharacterData[] cEnemyData = EnemyManager.GetCharacters();
        if (cEnemyData != null)
        {
            for (int nCnt = 0; nCnt < cEnemyData.Length; nCnt++)
            {
                if (cEnemyData[nCnt].m_bNullCharacter)
                {
                    continue ;
                }
                if (!cEnemyData[nCnt].m_bIsAlive)
                {
                    continue ;
                }
                if (cEnemyData[nCnt].m_ePlayerNo == m_ePlayerNo)
                {
                    continue;
                }
                
                Character cChara = cEnemyData[nCnt].m_cCharacter;
                for (int nLoop = 0; nLoop < cChara.m_lstInvolvedMoveCharacters.Count; nLoop++)
                {
                    if (cChara.m_lstInvolvedMoveCharacters[nLoop].m_ePlayerNo == m_ePlayerNo)
                    {
                        return true;
                    }
                }
            }
        }

        return false;
    }

    // Get 
    public Chara_Status.ELEVEL GetCurrentLevel()
    {
        return m_cStatus.m_eCurrentLevel;
    }
    
    /// <summary>
    /// Returns the first active child of the model list, or null; AcquireLevelupItem relies on
    /// exactly one model being active.
    /// </summary>
    public GameObject GetActiveModel()
    {
        Transform trans = m_cModelList.transform ;
        for (int Index = 0; Index < trans.childCount; Index++)
        {
            if (trans.GetChild(Index).gameObject.activeSelf == true)
            {
                return trans.GetChild(Index).gameObject;
            }
        }
        return null;
    }

    /// <summary>
    /// Data for the current level's character ID, used for power-up and life caps.
    /// </summary>
    public SelroZa.CharacterInfo GetPlayerCharacterInfo()
    {
        Chara.ECHARACTER_ID eID = GetCharaID();
        SelroZa.CharacterInfo cChara_Param = PlayerManager.GetCharacterInfo(eID);
        return cChara_Param;
    }
    /// <summary>
    /// Maps the player character and current level to a character ID through the hashed database
    /// entry.
    /// </summary>
    public Chara.ECHARACTER_ID GetCharaID()
    {
        SelroZa.PlayerCharacterInfo cChara = PlayerManager.GetPlayerCharacterInfo(m_ePlayerID);
        Chara_Status.ELEVEL eLevel = GetCurrentLevel();
        int nLv = DatabaseFile.GetDatabaseInfoForHash<SelroZa.CharacterInfo>(DatabaseManager.s_cCharacter.data, cChara.characters[(int)eLevel]).id;
        return (Chara.ECHARACTER_ID)(nLv);
    }

    public int GetPlayerHpStock()
    {
        return m_nHpStockCount;
    }

    public float GetMoveSpeedScale()
    {
        return m_fMoveSpeedScale;
    }

    public GameDefine.ETEAM_TYPE GetTeamID()
    {
        return m_eTeamID;
    }

    public Chara.ECHARACTER_SKIN_ID GetSkinID()
    {
        return m_eSkinID;
    }

    /// <summary>
    /// Converts the zero-based rank to a one-based one.
    /// </summary>
    public int GetJunkPointRank()
    {
        return m_nJunkPointRank + 1;
    }

    public ResponseBoxController GetResponseBoxController()
    {
        return m_cResponseBoxController ;
    }

    public  ECHARACTER_NO GetPushCharacterNo()
    {
        return m_ePushCharacterIndex;
    }

    public Collider GetCollider()
    {
        return m_cCollider;
    }

    /// <summary>
    /// Squared distance moved since the current sweep start.
    /// </summary>
    public override float GetDistanceDifference()
    {
        Vector3 vPos = m_cSelfTransform.localPosition;
        return (vPos - m_vPrevCheckMoveHitPosition).sqrMagnitude;
    }

    public void GetPrevHitPosition(ref Vector3 vPos)
    {
        vPos = m_vPrevCheckMoveHitPosition;
    }

    public bool GetIsEnemy()
    {
        return m_bIsEnemyFlag ;
    }

    /// <summary>
    /// Junk points needed to create the current block type.
    /// </summary>
    public int GetCreateCubePoint()
    {
        SelroZa.CubeInfo cCreateCubeData = StageManager.GetCubeData(m_eCreateBlockID);
        return cCreateCubeData.create_used_junk_point;
    }

    // Set
    public void SetPause(bool bPause)
    {
        m_bPause = bPause;
    }

    public void SetPlayerHpStock(int nStock)
    {
        m_nHpStockCount = nStock;
    }

    /// <summary>
    /// The pickup point is half a unit above the character.
    /// </summary>
    public void SetAcuireJunkPosition(ref Vector3 vPos)
    {
        vPos = m_cSelfTransform.localPosition ;
        vPos.y += 0.5f ;
    }

    /// <summary>
    /// eNONE when slot 4 is not an InputAction_Push.
    /// </summary>
    public InputAction_Push.ECHARGE_MODE GetChargeState()
    {
        InputAction_Push cAction = m_cInputActions[4] as InputAction_Push;
        if (cAction != null)
        {
            return cAction.GetChargeState();
        }
        return InputAction_Push.ECHARGE_MODE.eNONE;
    }

    public void SetIsEnemyFlag(bool bFlag)
    {
        m_bIsEnemyFlag = bFlag;
    }
    
    public void SetDefaultHpStockCount(int nLife)
    {
        m_nHpStockCount = nLife;
    }

    public void SetTeamID(GameDefine.ETEAM_TYPE eTeamID)
    {
        m_eTeamID = eTeamID;
    }

    /// <summary>
    /// Turns the character and sets its direction, zeroes the stick axis, sets the input state
    /// (default unless given) and starts the rotation action (slot 3).
    /// </summary>
    public virtual void SetDirection(EMOVE_DIRECTION eDir, EINPUT_BEHABIOR eBehabior = EINPUT_BEHABIOR.eDEFAULT)
    {
        //  方向だけを設定する処理
        Quaternion qRot = GlobalParam.qIdentity;
        BattleUtility.GetMoveDirRotatrion(eDir, ref qRot);
        m_cSelfTransform.localRotation = qRot;

        m_eDirection = eDir;
        m_vAxis.x = 0;
        m_vAxis.y = 0;

        m_cInputBehabior.SetState(eBehabior);
        m_cInputActions[3].Start();
    }

    /// <summary>
    /// Forwards the scale to the current level's AnimRootPosition.
    /// </summary>
    public void SetMoveSpeedScale(float fScale)
    {
        AnimRootPosition cAnimRoot = m_aModelData[(int)GetCurrentLevel()].m_cARP;
        cAnimRoot.OnDecPanel( fScale );
    }

    /// <summary>
    /// Hands control to the PlayerCharacter or NPC_Character on the same GameObject: state is
    /// copied, the animation callback rebound, the target enabled and this component disabled.
    /// Switching to player disables the behaviour tree and removes it from AIManager; switching to
    /// CPU enables it and registers it for the player number. Returns the component now in control.
    /// </summary>
    public Character ChangeCharaMode(PlayerGameParam.EMODE_TYPE eType)
    {
        Character cChara = null;
        switch (eType)
        {
            case PlayerGameParam.EMODE_TYPE.ePLAYER:
                cChara = GetComponent<PlayerCharacter>();
                SetChangeParam(ref cChara, PlayerGameParam.EMODE_TYPE.ePLAYER );
                SetAnimation(ref cChara);
                cChara.enabled = true;
                this.enabled = false;
                NPC_BT cPlayerBT = GetComponent<NPC_BT>() ;
                cPlayerBT.enabled = false ;
                AIManager.RemoveAI( cPlayerBT );
                break;
            case PlayerGameParam.EMODE_TYPE.eCPU:
                cChara = GetComponent<NPC_Character>();
                SetChangeParam(ref cChara, PlayerGameParam.EMODE_TYPE.eCPU);
                SetAnimation(ref cChara);
                cChara.enabled = true;
                NPC_BT cBT = GetComponent<NPC_BT>() ;
                cBT.enabled = true ;
                AIManager.SetBehabiorAI( cChara.m_ePlayerNo , ref cBT ) ;
                this.enabled = false;
                break;
        }
        return cChara;
    }

    /// <summary>
    /// Copies flags and values and shares references: the status (re-initialized for the target),
    /// model data, model transforms, charge arrays and the action objects. SetAnimator runs after
    /// the model data is shared, then SetDataParam reloads stats for the current level. The action
    /// slots are copied after that call, so the target ends with this component's action objects;
    /// finally PlayerManager's CPU flag is updated for this player number.
    /// </summary>
    private void SetChangeParam(ref Character cChara, PlayerGameParam.EMODE_TYPE eType )
    {
        if (BattleManager.GetBattleMode() == EBATTLE_MODE.ePOINT)
        {
            cChara.m_cCrownTrans = m_cCrownTrans;
        }
        cChara.m_bIsAliveFlag = m_bIsAliveFlag;
        cChara.m_bInvincibleFlag = m_bInvincibleFlag;
        cChara.m_bUltimateFlag = m_bUltimateFlag;
        cChara.m_bPause = m_bPause;
        cChara.m_bPlayer = (eType == PlayerGameParam.EMODE_TYPE.ePLAYER);
        cChara.m_bMovingCubeAdsorb = m_bMovingCubeAdsorb;
        cChara.m_cStatus = m_cStatus;
        cChara.m_cStatus.Initialize(cChara);
        cChara.m_aModelData = m_aModelData;
        cChara.SetAnimator();
        cChara.m_cResponseBoxController = m_cResponseBoxController;
        cChara.m_ePlayerNo = m_ePlayerNo;
        cChara.m_eGamePadIndex = m_eGamePadIndex;
        cChara.m_cInputBehabior.SetCharaMode(eType);
        cChara.m_cAnimationCallback = m_cAnimationCallback;
        cChara.m_eCreateBlockID = m_eCreateBlockID;
        cChara.m_eSkinID = m_eSkinID;
        cChara.m_ePlayerID = m_ePlayerID;
        cChara.m_nHpStockCount = m_nHpStockCount;
        cChara.m_cModelTransforms = m_cModelTransforms;
        cChara.m_aBeforeChargeParam = m_aBeforeChargeParam;
        cChara.m_cChargeParam = m_cChargeParam;
        cChara.m_cObjectMoveAction.SetBaseObject(cChara);

        bool bCpu = (eType == PlayerGameParam.EMODE_TYPE.eCPU);

        Chara.ECHARACTER_ID eID = PlayerManager.GetCharacterID( cChara.m_ePlayerID, cChara.GetCurrentLevel() );
        
        cChara.SetDataParam(eID);


        
        for (int nLoop = 0; nLoop < m_cInputActions.Length; nLoop++)
        {
            cChara.m_cInputActions[nLoop] = m_cInputActions[nLoop];
        }
        for (int nLoop = 0; nLoop < m_cActions.Length; nLoop++)
        {
            cChara.m_cActions[nLoop] = m_cActions[nLoop];
        }
        cChara.m_cInputActions[4].SetParam(this);
        PlayerManager.PlayerCharacterData[] cData = PlayerManager.GetCharacters();
        for (int nLoop = 0; nLoop < cData.Length; nLoop++)
        {
            if(cData[nLoop].m_bNullCharacter)
            {
                continue;
            }

            if (cData[nLoop].m_ePlayerNo == cChara.m_ePlayerNo)
            {
                if (bCpu)
                {
                    cData[nLoop].m_bCpu = true;
                }
                else
                {
                    cData[nLoop].m_bCpu = false;
                }
                break;
            }
        }
    }

    /// <summary>
    /// Points the shared animation callback at the component now in control.
    /// </summary>
    private void SetAnimation(ref Character cChara)
    {
        cChara.m_cAnimationCallback.SetCharacter(ref cChara);
    }

    public TimelineEventCharaActor GetTimelineActor()
    {
        return m_cTimelineEventActor;
    }

    /// <summary>
    /// Touches the items on a tile according to its search ID. On tiles holding a cube, character,
    /// respawn box, metal cube or item, every status item in reach is hit and the result ignored,
    /// except for enemies in rush mode. On every listed tile type the gimmick panel is returned if
    /// IsItemObjectHit accepts it; with bInvokeTeleportPanel false a teleport panel is skipped, and
    /// null is returned.
    /// </summary>
    private ItemObject CheckHitItemObject(int nAddressX, int nAddressZ, bool bInvokeTeleportPanel = true)
    {
        bool bCheckFlag = true;
        ItemObject cItemObject = null;
        if (ScrapRushManager.IsRushMode() && GetIsEnemy())
        {
            bCheckFlag = false;
        }
        switch (TileManager.GetSearchObjectID(nAddressX, nAddressZ))
        {
            case ESEARCH_OBJECT_ID.eNORMALCUBE:
            case ESEARCH_OBJECT_ID.ePLAYER:
            case ESEARCH_OBJECT_ID.eENEMY:
            case ESEARCH_OBJECT_ID.eRESPAWN_BOX:
                if (bCheckFlag)
                {
                    List<ItemObject> lstItemStatus = TileManager.GetItemStatusObject(nAddressX, nAddressZ);
                    for (int nLoop = 0; nLoop < lstItemStatus.Count; nLoop++)
                    {
                        IsItemObjectHit(lstItemStatus[nLoop]);
                    }
                }

                cItemObject = TileManager.GetGimmickPanelObject(nAddressX, nAddressZ);
                if (cItemObject != null)
                {
                    if (bInvokeTeleportPanel == false)
                    {
                        if (cItemObject.GetItemID() == Item.EITEM_ID.eID_TELEPORT_PANEL)
                        {
                            break;
                        }
                    }
                    if (IsItemObjectHit(cItemObject))
                    {
                        return cItemObject;
                    }
                }
                break;
            case ESEARCH_OBJECT_ID.eMETALCUBE:
                if (bCheckFlag)
                {
                    List<ItemObject> lstItemStatus = TileManager.GetItemStatusObject(nAddressX, nAddressZ);
                    for (int nLoop = 0; nLoop < lstItemStatus.Count; nLoop++)
                    {
                        IsItemObjectHit(lstItemStatus[nLoop]);
                    }
                }

                cItemObject = TileManager.GetGimmickPanelObject(nAddressX, nAddressZ);
                if (cItemObject != null)
                {
                    if (bInvokeTeleportPanel == false)
                    {
                        if (cItemObject.GetItemID() == Item.EITEM_ID.eID_TELEPORT_PANEL)
                        {
                            break;
                        }
                    }
                    if (IsItemObjectHit(cItemObject))
                    {
                        return cItemObject;
                    }
                }
                break;
            case ESEARCH_OBJECT_ID.eLOST_PANEL:
            case ESEARCH_OBJECT_ID.eARROW_PANEL:
            case ESEARCH_OBJECT_ID.eTELEPORT_PANEL:
            case ESEARCH_OBJECT_ID.eDEC_PANEL:
                cItemObject = TileManager.GetGimmickPanelObject(nAddressX, nAddressZ);
                if (cItemObject != null)
                {
                    if (bInvokeTeleportPanel == false)
                    {
                        if (cItemObject.GetItemID() == Item.EITEM_ID.eID_TELEPORT_PANEL)
                        {
                            break;
                        }
                    }
                    if (IsItemObjectHit(cItemObject))
                    {
                        return cItemObject;
                    }
                }
                break;
            case ESEARCH_OBJECT_ID.eBOMB_PANEL:
                cItemObject = TileManager.GetGimmickPanelObject(nAddressX, nAddressZ);
                if (cItemObject != null)
                {
                    if (bInvokeTeleportPanel == false)
                    {
                        if (cItemObject.GetItemID() == Item.EITEM_ID.eID_TELEPORT_PANEL)
                        {
                            break;
                        }
                    }
                    if (IsItemObjectHit(cItemObject))
                    {
                        return cItemObject;
                    }
                }
                break;
            case ESEARCH_OBJECT_ID.eITEM:
                if (bCheckFlag)
                {
                    List<ItemObject> lstItemStatus = TileManager.GetItemStatusObject(nAddressX, nAddressZ);
                    for (int nLoop = 0; nLoop < lstItemStatus.Count; nLoop++)
                    {
                        IsItemObjectHit(lstItemStatus[nLoop]);
                    }
                }

                cItemObject = TileManager.GetGimmickPanelObject(nAddressX, nAddressZ);
                if (cItemObject != null)
                {
                    if (bInvokeTeleportPanel == false)
                    {
                        if (cItemObject.GetItemID() == Item.EITEM_ID.eID_TELEPORT_PANEL)
                        {
                            break;
                        }
                    }
                    if (IsItemObjectHit(cItemObject))
                    {
                        return cItemObject;
                    }
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// Same as the three-argument overload, except that when bBlockMaxCharge is set any of the four
    /// arrow panels is skipped and null is returned.
    /// </summary>
    private ItemObject CheckHitItemObject(int nAddressX, int nAddressZ, bool bBlockMaxCharge , bool bInvokeTeleportPanel = true)
    {
        bool bCheckFlag = true;
        ItemObject cItemObject = null;
        if (ScrapRushManager.IsRushMode() && GetIsEnemy())
        {
            bCheckFlag = false;
        }
        switch (TileManager.GetSearchObjectID(nAddressX, nAddressZ))
        {
            case ESEARCH_OBJECT_ID.eNORMALCUBE:
            case ESEARCH_OBJECT_ID.eMETALCUBE:
            case ESEARCH_OBJECT_ID.ePLAYER:
            case ESEARCH_OBJECT_ID.eENEMY:
            case ESEARCH_OBJECT_ID.eRESPAWN_BOX:
                if (bCheckFlag)
                {
                    List<ItemObject> lstItemStatus = TileManager.GetItemStatusObject(nAddressX, nAddressZ);
                    for (int nLoop = 0; nLoop < lstItemStatus.Count; nLoop++)
                    {
                        IsItemObjectHit(lstItemStatus[nLoop]);
                    }
                }

                cItemObject = TileManager.GetGimmickPanelObject(nAddressX, nAddressZ);
                if (cItemObject != null)
                {
                    if (bInvokeTeleportPanel == false)
                    {
                        if (cItemObject.GetItemID() == Item.EITEM_ID.eID_TELEPORT_PANEL)
                        {
                            break;
                        }
                    }
                    if (bBlockMaxCharge)
                    {
                        Item.EITEM_ID eItemID = cItemObject.GetItemID();
                        if (eItemID == Item.EITEM_ID.eID_ARROW_PANEL_DOWN ||
                            eItemID == Item.EITEM_ID.eID_ARROW_PANEL_LEFT ||
                            eItemID == Item.EITEM_ID.eID_ARROW_PANEL_RIGHT ||
                            eItemID == Item.EITEM_ID.eID_ARROW_PANEL_UP)
                        {
                            break;
                        }
                    }
                    if (IsItemObjectHit(cItemObject))
                    {
                        return cItemObject;
                    }
                }
                break;
            case ESEARCH_OBJECT_ID.eLOST_PANEL:
            case ESEARCH_OBJECT_ID.eARROW_PANEL:
            case ESEARCH_OBJECT_ID.eTELEPORT_PANEL:
            case ESEARCH_OBJECT_ID.eDEC_PANEL:
                cItemObject = TileManager.GetGimmickPanelObject(nAddressX, nAddressZ);
                if (cItemObject != null)
                {
                    if (bInvokeTeleportPanel == false)
                    {
                        if (cItemObject.GetItemID() == Item.EITEM_ID.eID_TELEPORT_PANEL)
                        {
                            break;
                        }
                    }
                    if (bBlockMaxCharge)
                    {
                        Item.EITEM_ID eItemID = cItemObject.GetItemID();
                        if (eItemID == Item.EITEM_ID.eID_ARROW_PANEL_DOWN ||
                            eItemID == Item.EITEM_ID.eID_ARROW_PANEL_LEFT ||
                            eItemID == Item.EITEM_ID.eID_ARROW_PANEL_RIGHT ||
                            eItemID == Item.EITEM_ID.eID_ARROW_PANEL_UP)
                        {
                            break;
                        }
                    }
                    if (IsItemObjectHit(cItemObject))
                    {
                        return cItemObject;
                    }
                }
                break;
            case ESEARCH_OBJECT_ID.eBOMB_PANEL:
                cItemObject = TileManager.GetGimmickPanelObject(nAddressX, nAddressZ);
                if (cItemObject != null)
                {
                    if (bInvokeTeleportPanel == false)
                    {
                        if (cItemObject.GetItemID() == Item.EITEM_ID.eID_TELEPORT_PANEL)
                        {
                            break;
                        }
                    }
                    if (bBlockMaxCharge)
                    {
                        Item.EITEM_ID eItemID = cItemObject.GetItemID();
                        if (eItemID == Item.EITEM_ID.eID_ARROW_PANEL_DOWN ||
                            eItemID == Item.EITEM_ID.eID_ARROW_PANEL_LEFT ||
                            eItemID == Item.EITEM_ID.eID_ARROW_PANEL_RIGHT ||
                            eItemID == Item.EITEM_ID.eID_ARROW_PANEL_UP)
                        {
                            break;
                        }
                    }
                    if (IsItemObjectHit(cItemObject))
                    {
                        return cItemObject;
                    }
                }
                break;
            case ESEARCH_OBJECT_ID.eITEM:
                if (bCheckFlag)
                {
                    List<ItemObject> lstItemStatus = TileManager.GetItemStatusObject(nAddressX, nAddressZ);
                    for (int nLoop = 0; nLoop < lstItemStatus.Count; nLoop++)
                    {
                        IsItemObjectHit(lstItemStatus[nLoop]);
                    }
                }

                cItemObject = TileManager.GetGimmickPanelObject(nAddressX, nAddressZ);
                if (cItemObject != null)
                {
                    if (bInvokeTeleportPanel == false)
                    {
                        if (cItemObject.GetItemID() == Item.EITEM_ID.eID_TELEPORT_PANEL)
                        {
                            break;
                        }
                    }
                    if (bBlockMaxCharge)
                    {
                        Item.EITEM_ID eItemID = cItemObject.GetItemID();
                        if (eItemID == Item.EITEM_ID.eID_ARROW_PANEL_DOWN ||
                            eItemID == Item.EITEM_ID.eID_ARROW_PANEL_LEFT ||
                            eItemID == Item.EITEM_ID.eID_ARROW_PANEL_RIGHT ||
                            eItemID == Item.EITEM_ID.eID_ARROW_PANEL_UP)
                        {
                            break;
                        }
                    }
                    if (IsItemObjectHit(cItemObject))
                    {
                        return cItemObject;
                    }
                }
                break;
        }
        return null;
    }

    /// <summary>
    /// Horizontal distance must be 0.5 or less (squared 0.25), then the item's OnCharacterHit
    /// decides. Example: an item at (3, 0, 4) and the character at (3.4, 0, 4.2) give 0.16 + 0.04 =
    /// 0.2, a hit.
    /// </summary>
    private bool IsItemObjectHit(ItemObject cItemObject)
    {
        if (cItemObject != null)
        {
            Vector3 vCubePos = cItemObject.GetSelfTrans().localPosition;
            vCubePos.y = 0.0f;
            Vector3 vCharaPos = m_cSelfTransform.localPosition;
            vCharaPos.y = 0.0f;
            float fDist = (vCubePos - vCharaPos).sqrMagnitude;
            if (fDist <= 0.25f)
            {
                return cItemObject.OnCharacterHit(this);
            }
        }
        return false;
    }

    public virtual void OnEnemyDestroyCombo(int nDestroyListCount, ref Vector3 vDestroyPos, EMOVE_DIRECTION eDir)
    {
    }

    public virtual void UpdateRush()
    {
    }

    public virtual void FinishRush()
    {
    }

    /// <summary>
    /// Other item IDs keep the current block but still play the sound.
    /// </summary>
    public virtual void OnItemChangeBlock(Item.EITEM_ID eItemID)
    {
        switch(eItemID)
        {
            case Item.EITEM_ID.eID_CHANGE_BLOCK_BOMB:
                m_eCreateBlockID = Stage.ECUBE_ID.eID_SPECIAL_BOMB;
                break;

            case Item.EITEM_ID.eID_CHANGE_BLOCK_COUNT:
                m_eCreateBlockID = Stage.ECUBE_ID.eID_SPECIAL_COUNT;
                break;

            case Item.EITEM_ID.eID_CHANGE_BLOCK_SLOW:
                m_eCreateBlockID = Stage.ECUBE_ID.eID_SPECIAL_DEC;
                break;

            case Item.EITEM_ID.eID_CHANGE_BLOCK_MY:
                m_eCreateBlockID = Stage.ECUBE_ID.eID_SPECIAL_ENDURANCE;
                break;
        }
        SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_ITEM_SUCTION);
    }

    public virtual void OnCubeDestroy()
    {
    }
    
    public virtual float GetRushHissatsuGaugeValue()
    {
        return 0.0f;
    }

    public virtual float GetAttackGaugeValue()
    {
        return 0.0f;
    }

    public virtual void StartRushHissatsu()
    {
    }

    public virtual void UpdateRushHissatsu()
    {
    }

    public virtual bool IsRushHissatsu()
    {
        return false;
    }

    public virtual void SetRushAutoMode(bool bFlag)
    {
    }

    /// <summary>
    /// Caches the components of one instantiated level model. An Animator without a controller is
    /// treated as none, so callers check m_cAnimator for null. m_cMeshObject is the last descendant
    /// whose tag hash matches the constant, or null.
    /// </summary>
    public class ModelData
    {
        public GameObject m_cSelf;
        public Transform m_cTransform;
        public GameObject m_cMeshObject;

        public Animator m_cAnimator;
        public RuntimeAnimatorController m_cRuntimeController;
        public StateManager m_cStateManager;
        public AnimRootPosition m_cARP;
        public Chara_Animation m_cAnimationCallback;

        public ModelData(Character cSelf, ref GameObject cInstanceObject, int nIndex)
        {
            m_cSelf = cInstanceObject;
            m_cTransform = cInstanceObject.transform;
            m_cAnimator = cInstanceObject.GetComponent<Animator>();
            m_cARP = cInstanceObject.GetComponent<AnimRootPosition>();
            m_cAnimationCallback = cInstanceObject.GetComponent<Chara_Animation>();
            // m_cAnimator is read here before any null check, so each model prefab must carry an
            // Animator.
            if (m_cAnimator.runtimeAnimatorController == null)
            {
                m_cAnimator = null;
            }
            if (m_cAnimator != null)
            {
                m_cRuntimeController = m_cAnimator.runtimeAnimatorController;
                m_cStateManager = m_cAnimator.GetBehaviour<StateManager>();
            }

            List<GameObject> lstObjects = GameDefine.GetAllObject(cInstanceObject);
            int nHash = -442590257;
            for (int nLoop = 0; nLoop < lstObjects.Count; nLoop++)
            {
                int nTag = UtilHash.GetStringHash(lstObjects[nLoop].tag); 
                if (nTag == nHash)
                {
                    m_cMeshObject = lstObjects[nLoop];
                }

            }

        }
    }

    /// <summary>
    /// Tracks one cube for the invincibility logic in Update; m_bExist is the per-frame presence
    /// mark.
    /// </summary>
    public class InvincibleData
    {
        public NormalCube m_cCube;
        public bool m_bExist;
        public bool m_bAddNew;

        public InvincibleData(NormalCube  cCube)
        {
            m_cCube = cCube;
            m_bAddNew = true;
        }

        /// <summary>
        /// The first call after creation reports true and clears m_bAddNew, so a record survives
        /// the prune in the frame it was added; later calls return the presence mark.
        /// </summary>
        public bool IsExist()
        {
            if (m_bAddNew)
            {
                m_bAddNew = false;
                return true;
            }
            return m_bExist;
        }
    };
}
