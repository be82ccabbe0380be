/*
 * Base class for field objects. On Awake it caches its transform, takes the Unity instance ID as
 * its unique ID through the overridable Create, and then calls the DoAwake hook, in that order.
 * Its other members are empty virtual hooks for movement, panel, territory and death events that
 * subclasses override.
 */
using UnityEngine;

public abstract class BaseObject : MonoBehaviour
{
    /*
        未設定を表すUniqueIDとして-1を使用する
    */
    public const int UNDEFINE_INSTANCE_ID = -1;

    [HideInInspector]
    public EMOVE_DIRECTION  m_eDirection = EMOVE_DIRECTION.eNONE;

    [HideInInspector]
    public int m_nUuID = UNDEFINE_INSTANCE_ID;  // unique id

    public abstract void Initialize();

    public Rigidbody m_cRigidBody;        // リジッドボディ
    public bool m_bIsAliveFlag = default; // 生きているか

    /// <summary>
    /// Cached in Awake before Create and DoAwake, so subclasses can use GetSelfTrans from DoAwake.
    /// </summary>
    protected Transform m_cSelfTransform;       // トランスフォーム

    Vector3 m_vDeletePos = new Vector3(-100.0f, -100.0f, -100.0f);

    void Awake()
    {
        m_cSelfTransform = transform;
        Create();
        DoAwake();
    }
    protected virtual void Create()
    {
        m_nUuID = GetInstanceID();
    }
    protected virtual void DoAwake()
    {}

    // スケールが小さくなる演出
    public virtual void FaintFunc(){}
    public virtual void FaintFinishFunc(){}

    // キャラからタックルされる
    public virtual void ToBeMoved_ByChara(EMOVE_DIRECTION eDir = EMOVE_DIRECTION.eNONE){}

    // 矢印キーで押された
    public virtual void ToBeMoved_ByArrow(EMOVE_DIRECTION eDir = EMOVE_DIRECTION.eNONE){}

    /// <summary>
    /// 自身のユニークIDを取得する
    /// </summary>
    public int GetUniqueID()
    {
        return m_nUuID;
    }
    /// <summary>
    /// 死亡通知(自身)
    /// </summary>
    public virtual void Death_Mine() { }

    /// <summary>
    /// ロストパネル通知
    /// </summary>
    public virtual void OnLostPanel(float fDecRate) { }

    /// <summary>
    /// テレポートパネル通知
    /// </summary>
    public virtual void OnTeleportPanel(ref Vector3 vPos) { }

    /// <summary>
    /// 自分特殊宣言
    /// </summary>
    public virtual void OnAllyTerritory(Territory cTerritory) { }

    /// <summary>
    /// 敵特殊宣言
    /// </summary>
    public virtual void OnEnemyTerritory(Territory cTerritory) { }

    /// <summary>
    /// Moves the object to local (-100, -100, -100) with identity rotation rather than disabling
    /// it.
    /// </summary>
    public virtual void Reset()
    {
        var vPos = GlobalParam.vZero;
        var qRot = GlobalParam.qIdentity;
        transform.localPosition = m_vDeletePos;
        transform.rotation = qRot;
    }

    public virtual void OnCompleteMoveAction( BaseObject cObj ){}

    public virtual void OnPlayMoveAction( EPUSH_OBJECT_TYPE eType,EMOVE_DIRECTION eDir ){}

    public virtual void OnUpdateMoveAction( EPUSH_OBJECT_TYPE eType, EMOVE_DIRECTION eDir, ref Vector3 vEndPos ){}

    public Transform GetSelfTrans()
    {
        return m_cSelfTransform;
    }

    public virtual float GetDistanceDifference()
    {
        return 0.0f;
    }
}
