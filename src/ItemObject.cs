/*
 * Base for panels and items placed on the field that fire when a character or cube comes onto
 * them. A subclass supplies Invoke and may supply effect IDs. OnItemCreate loads the item data and
 * resets the counters, but Update does nothing until SetState sets eOPARATE. From then on it plays
 * the placement effect once, counts down the reuse interval, expires timed items and watches the
 * last object that triggered it. HitObject and UsedItem keep the trigger rules: no firing during
 * the interval, no refiring by the same object until it moves away, and removal once the use limit
 * is reached.
 */
using UnityEngine;

/// <summary>
/// フィールドに置かれるアイテム(パネル・ステータスアイテム)の基底
/// </summary>
public abstract class ItemObject : BaseObject
{
	/// <summary>
	/// アイテムの種類
	/// </summary>
	public enum EITEM_TYPE
	{
		eNONE = -1,
		eARROW,			// 矢印パネル
		eDECELERATION,	// 減速パネル
		eTELEPORT,		// テレポートパネル
	}

	/// <summary>
	/// アイテムの状態
	/// </summary>
	public enum EITEM_STATE
	{
		eNONE = -1,		// 未使用
		/// <summary>
		/// Only this state lets the item update and trigger.
		/// </summary>
		eOPARATE,		// 稼働中
	}

	/// <summary>
	/// 使用間隔中のマテリアル色の倍率
	/// </summary>
	private const float INTERVAL_COLOR_RATE = 0.5f;

	/// <summary>
	/// 当たったとみなすXZ距離の2乗
	/// </summary>
	private const float LEAVE_DIST_SQR = 0.5f * 0.5f;

	// アイテムID(プレハブ毎に設定)
	[SerializeField]
	protected Item.EITEM_ID m_eItemID = Item.EITEM_ID.eID_NULL;

	// アイテムのマスター情報
	protected SelroZa.ItemInfo m_cItemInfo = null;

	// 置かれているマス
	public FieldAddress m_cFieldAddress = new FieldAddress();

	// アイテムの種類
	public EITEM_TYPE m_eType = EITEM_TYPE.eNONE;

	// 状態
	protected EITEM_STATE m_eState = EITEM_STATE.eNONE;

	// エフェクト再生位置の補正
	protected Vector3 m_vEffectFixPos = GlobalParam.vZero;

	// 次に使えるまでの残り時間
	protected float m_fNextUseIntervalTime = 0.0f;

	// 使用間隔中か
	protected bool m_bNextUseIntervalEnable = false;

	// 見た目のマテリアル
	protected Material m_cMaterial = null;

	// マテリアルの元の色
	protected Color m_cDefaultColor = Color.white;

	// 発動させたオブジェクトのユニークID
	protected int m_nInvokeInstanceID = UNDEFINE_INSTANCE_ID;

	// 何かが乗って発動したか
	protected bool m_bHitItem = false;

	// 発動させたオブジェクト
	private BaseObject m_cInvokeObject = null;

	// 使用回数
	private int m_nUseCount = 0;

	// 生成からの経過時間
	private float m_fElapsedTime = 0.0f;

	// 配置エフェクトの再生待ち
	private bool m_bRequestSetEffect = false;

	/// <summary>
	/// パネルにオブジェクトが来た時の処理(発動したらtrue)
	/// </summary>
	public abstract bool Invoke(ref BaseObject cObj);

	/// <summary>
	/// 生成(マテリアルを保持する)
	/// </summary>
	protected override void Create()
	{
		base.Create();

		Renderer cRenderer = GetComponentInChildren<Renderer>();
		if (cRenderer != null)
		{
			// Kept so the interval tint and later resets can restore the original color.
			m_cMaterial = cRenderer.material;
			m_cDefaultColor = m_cMaterial.color;
		}
	}

	/// <summary>
	/// 更新
	/// </summary>
	protected virtual void Update()
	{
		if (m_eState != EITEM_STATE.eOPARATE)
		{
			return;
		}

		// Deferred from OnItemCreate, so the effect plays after the item's position has been set.
		if (m_bRequestSetEffect)
		{
			m_bRequestSetEffect = false;
			PlayEffect(GetSetEffectType());
		}

		if (m_bNextUseIntervalEnable)
		{
			UpdateNextUseIntervalTime();
		}

		// 破壊するアイテムは時間で消える
		if (m_cItemInfo != null && m_cItemInfo.destroy && 0.0f < m_cItemInfo.destroy_time)
		{
			// Only items marked destroy with a positive time count up; for example, a destroy_time
			// of 10 removes the item after 10 seconds of GlobalParam.s_DeltaTime.
			m_fElapsedTime += GlobalParam.s_DeltaTime;
			if (m_cItemInfo.destroy_time <= m_fElapsedTime)
			{
				Death();
				return;
			}
		}

		CheckState();
	}

	/// <summary>
	/// 通過判定(毎フレーム)。発動させたオブジェクトが離れたら再発動できるようにする
	/// </summary>
	protected virtual void CheckState()
	{
		// There is nothing to watch until some object has triggered the item.
		if (m_nInvokeInstanceID == UNDEFINE_INSTANCE_ID)
		{
			return;
		}

		if (CheckLeave())
		{
			ResetInvokeInstanceID();
		}
	}

	/// <summary>
	/// 発動させたオブジェクトがパネルから離れたか
	/// </summary>
	public virtual bool CheckLeave()
	{
		// A triggering object that is gone or inactive counts as having left.
		if (m_cInvokeObject == null || !m_cInvokeObject.gameObject.activeInHierarchy)
		{
			m_cInvokeObject = null;
			return true;
		}

		Vector3 vPos = GetSelfTrans().localPosition;
		vPos.y = 0.0f;
		Vector3 vObjPos = m_cInvokeObject.GetSelfTrans().localPosition;
		vObjPos.y = 0.0f;

		// Height is ignored; leaving means a flat distance of 0.5 or more from the item's
		// position.
		if (LEAVE_DIST_SQR <= (vPos - vObjPos).sqrMagnitude)
		{
			m_cInvokeObject = null;
			return true;
		}

		return false;
	}

	/// <summary>
	/// 使用間隔の更新
	/// </summary>
	protected virtual void UpdateNextUseIntervalTime()
	{
		m_fNextUseIntervalTime -= GlobalParam.s_DeltaTime;
		// Any overshoot is clamped to zero, and the tint is lifted as the interval ends.
		if (m_fNextUseIntervalTime <= 0.0f)
		{
			m_fNextUseIntervalTime = 0.0f;
			m_bNextUseIntervalEnable = false;
			if (m_cMaterial != null)
			{
				m_cMaterial.color = m_cDefaultColor;
			}
		}
	}

	/// <summary>
	/// 使用可能になるまでの時間を設定
	/// </summary>
	public void SetCanUseIntervalTime(float fTime)
	{
		m_fNextUseIntervalTime = fTime;
		m_bNextUseIntervalEnable = true;
		if (m_cMaterial != null)
		{
			// Example: white becomes (0.5, 0.5, 0.5) with its alpha kept, so the item looks dimmed
			// while it waits.
			Color cColor = m_cDefaultColor * INTERVAL_COLOR_RATE;
			cColor.a = m_cDefaultColor.a;
			m_cMaterial.color = cColor;
		}
	}

	/// <summary>
	/// 生成時(cObjectは元になったオブジェクト、配置パネルはnull)
	/// </summary>
	public virtual void OnItemCreate(BaseObject cObject)
	{
		// The state is not set here, so the item stays idle until SetState(eOPARATE) is called.
		m_bIsAliveFlag = true;
		m_cItemInfo = ItemManager.GetItemData(m_eItemID);
		m_nUseCount = 0;
		m_fElapsedTime = 0.0f;
		m_fNextUseIntervalTime = 0.0f;
		m_bNextUseIntervalEnable = false;
		if (m_cMaterial != null)
		{
			m_cMaterial.color = m_cDefaultColor;
		}
		ResetInvokeInstanceID();

		// 位置が決まってから配置エフェクトを出す
		m_bRequestSetEffect = true;
	}

	/// <summary>
	/// キャラクターが乗った
	/// </summary>
	public bool OnCharacterHit(Character cChara)
	{
		BaseObject cObj = cChara;
		return HitObject(ref cObj);
	}

	/// <summary>
	/// キューブが乗った
	/// </summary>
	public bool OnCubeHit(NormalCube cCube)
	{
		BaseObject cObj = cCube;
		return HitObject(ref cObj);
	}

	/// <summary>
	/// 効果をキャラクターに直接与える
	/// </summary>
	public void ApplyBehabior(Character cChara)
	{
		// Direct application skips the state, interval and same-object checks, but it still counts
		// a use and starts the interval.
		BaseObject cObj = cChara;
		if (Invoke(ref cObj))
		{
			PlayInvokeEffect();
			UsedItem();
		}
	}

	/// <summary>
	/// 乗ったオブジェクトで発動させる
	/// </summary>
	private bool HitObject(ref BaseObject cObj)
	{
		if (m_eState != EITEM_STATE.eOPARATE || m_bNextUseIntervalEnable)
		{
			return false;
		}

		// 同じオブジェクトでは離れるまで発動しない
		if (m_nInvokeInstanceID == cObj.GetUniqueID())
		{
			return false;
		}

		// The trigger is recorded before Invoke, so even a failed Invoke blocks this object until
		// it leaves.
		m_nInvokeInstanceID = cObj.GetUniqueID();
		m_bHitItem = true;
		m_cInvokeObject = cObj;

		if (!Invoke(ref cObj))
		{
			return false;
		}

		PlayInvokeEffect();
		UsedItem();

		return true;
	}

	/// <summary>
	/// 使用後の処理(使用間隔・使用回数)
	/// </summary>
	protected virtual void UsedItem()
	{
		++m_nUseCount;

		if (m_cItemInfo == null)
		{
			return;
		}

		// A max_use_count of zero or less means unlimited; a limit of 3 removes the item on its
		// third use and skips the interval.
		if (0 < m_cItemInfo.max_use_count && m_cItemInfo.max_use_count <= m_nUseCount)
		{
			Death();
			return;
		}

		// Without a positive interval, the item can fire again at once for a different object.
		if (0.0f < m_cItemInfo.use_interval)
		{
			SetCanUseIntervalTime(m_cItemInfo.use_interval);
		}
	}

	/// <summary>
	/// 乗ったオブジェクトで発動中か(離れるまで)
	/// </summary>
	public bool IsInvokeGimmickPanel()
	{
		// Stays true until the triggering object leaves or the item is reset.
		return m_eState == EITEM_STATE.eOPARATE && m_bHitItem;
	}

	/// <summary>
	/// 発動させた情報をリセット(同じオブジェクトでも再発動できる)
	/// </summary>
	public void ResetInvokeInstanceID()
	{
		m_nInvokeInstanceID = UNDEFINE_INSTANCE_ID;
		m_bHitItem = false;
		m_cInvokeObject = null;
	}

	/// <summary>
	/// 発動エフェクト再生
	/// </summary>
	protected void PlayInvokeEffect()
	{
		PlayEffect(GetInvokeEffectType());
	}

	/// <summary>
	/// 自身の位置にエフェクト再生
	/// </summary>
	private void PlayEffect(Effect.EEFFECTID eEffectID)
	{
		// eID_NULL, which both effect getters return by default, plays nothing.
		if (eEffectID == Effect.EEFFECTID.eID_NULL)
		{
			return;
		}

		Vector3 vPos = GetSelfTrans().localPosition + m_vEffectFixPos;
		EffectManager.PlayEffect(eEffectID, ref vPos, true, true);
	}

	/// <summary>
	/// 発動エフェクト
	/// </summary>
	protected virtual Effect.EEFFECTID GetInvokeEffectType()
	{
		return Effect.EEFFECTID.eID_NULL;
	}

	/// <summary>
	/// 配置エフェクト
	/// </summary>
	protected virtual Effect.EEFFECTID GetSetEffectType()
	{
		return Effect.EEFFECTID.eID_NULL;
	}

	/// <summary>
	/// 状態設定
	/// </summary>
	public void SetState(EITEM_STATE eState)
	{
		m_eState = eState;
	}

	/// <summary>
	/// マス設定
	/// </summary>
	public void SetFieldAddress(int nX, int nZ)
	{
		m_cFieldAddress.Set(nX, nZ);
	}

	/// <summary>
	/// マス取得
	/// </summary>
	public void GetFieldAddress(ref FieldAddress cAddress)
	{
		cAddress = m_cFieldAddress;
	}

	/// <summary>
	/// アイテムID取得
	/// </summary>
	public Item.EITEM_ID GetItemID()
	{
		return m_eItemID;
	}

	/// <summary>
	/// 表示切替
	/// </summary>
	public virtual void SetVisible(bool bVisible)
	{
		Renderer[] aRenderers = GetComponentsInChildren<Renderer>();
		for (int i = 0; i < aRenderers.Length; ++i)
		{
			aRenderers[i].enabled = bVisible;
		}
	}

	/// <summary>
	/// 消滅
	/// </summary>
	protected virtual void Death()
	{
		// Only flags and state change here; the game object itself is not touched.
		m_bIsAliveFlag = false;
		m_eState = EITEM_STATE.eNONE;
		m_bRequestSetEffect = false;
		ResetInvokeInstanceID();
	}

	/// <summary>
	/// 死亡通知(爆発などで壊された)
	/// </summary>
	public override void Death_Mine()
	{
		Death();
	}

	/// <summary>
	/// リセット
	/// </summary>
	public override void Reset()
	{
		// Restores the untinted color and drops the trigger record, so a reused item starts with
		// no pending effect or interval.
		base.Reset();
		m_eState = EITEM_STATE.eNONE;
		m_bRequestSetEffect = false;
		m_fNextUseIntervalTime = 0.0f;
		m_bNextUseIntervalEnable = false;
		if (m_cMaterial != null)
		{
			m_cMaterial.color = m_cDefaultColor;
		}
		ResetInvokeInstanceID();
	}
}
