/*
 * Runs a shop tile that picks one item from a fixed table by weighted lottery, shows it with its
 * price, and sells it when a pushed cube hits the shop and the pushing character has enough junk
 * points. Initialize loads the stage's shop info and tries to open at once. After a sale or a
 * missed draw the shop stays empty for open_interval_time, which Update counts down before drawing
 * again. Each sale multiplies the price by point_up_rate, and a falling metal cube ends the shop
 * through Death_Mine.
 */
using UnityEngine;

/// <summary>
/// アイテムショップ
/// 押したキューブを当てると、押したキャラクターのジャンクポイントで並んでいるアイテムを買う
/// </summary>
public class ItemShop : ItemObject
{
	/// <summary>
	/// 並ぶアイテム(ItemShopInfoの出現率と同じ並び)
	/// </summary>
	private static readonly Item.EITEM_ID[] SHOP_ITEM_TABLE =
	{
		Item.EITEM_ID.eID_OIL_POWER_UP,
		Item.EITEM_ID.eID_HAND_CLEANER_POWER_UP,
		Item.EITEM_ID.eID_MOVE_SPEED_UP,
		Item.EITEM_ID.eID_EVOLUTION,
		Item.EITEM_ID.eID_ULTIMATE_DISK,
		Item.EITEM_ID.eID_LIFE_UP,
	};

	// ショップのマスター情報
	private SelroZa.ItemShopInfo m_cShopInfo = null;

	// 並んでいるアイテム(閉店中はeID_NULL)
	private Item.EITEM_ID m_eCurrentItemID = Item.EITEM_ID.eID_NULL;

	// 現在の値段
	private int m_nCurrentPoint = 0;

	// 次に開店するまでの残り時間
	private float m_fOpenWaitTime = 0.0f;

	// 抽選用の出現率
	private int[] m_aLotteryRates = new int[SHOP_ITEM_TABLE.Length];

	/// <summary>
	/// 初期化(ステージのショップ情報で開店する)
	/// </summary>
	public override void Initialize()
	{
		// With no shop data the price stays 0 and OpenShop returns early, so the shop never shows
		// an item.
		m_cShopInfo = ItemManager.GetItemShopData(StageManager.GetCurrentStageItemShopID());
		m_nCurrentPoint = (m_cShopInfo != null) ? m_cShopInfo.default_point : 0;
		m_bIsAliveFlag = true;
		SetState(EITEM_STATE.eOPARATE);
		OpenShop();
	}

	/// <summary>
	/// ショップはパネルとして発動しない
	/// </summary>
	public override bool Invoke(ref BaseObject cObj)
	{
		return false;
	}

	/// <summary>
	/// 更新(閉店中は時間で再開店)
	/// </summary>
	protected override void Update()
	{
		base.Update();

		// Update only counts down while operating and empty, so an item on display is never
		// swapped out by time.
		if (m_eState != EITEM_STATE.eOPARATE || m_eCurrentItemID != Item.EITEM_ID.eID_NULL)
		{
			return;
		}

		m_fOpenWaitTime -= GlobalParam.s_DeltaTime;
		if (m_fOpenWaitTime <= 0.0f)
		{
			OpenShop();
		}
	}

	/// <summary>
	/// 開店(並べるアイテムを抽選して表示)
	/// </summary>
	private void OpenShop()
	{
		if (m_cShopInfo == null)
		{
			return;
		}

		// Slot i weights SHOP_ITEM_TABLE[i], so these six assignments and the table must keep the
		// same order.
		m_aLotteryRates[0] = m_cShopInfo.power_up_appear_random_rate;
		m_aLotteryRates[1] = m_cShopInfo.suction_up_appear_random_rate;
		m_aLotteryRates[2] = m_cShopInfo.move_speed_appear_random_rate;
		m_aLotteryRates[3] = m_cShopInfo.evolution_appear_random_rate;
		m_aLotteryRates[4] = m_cShopInfo.ultimate_appear_random_rate;
		m_aLotteryRates[5] = m_cShopInfo.lifeup_appear_random_rate;

		int nIndex = GameParamUtil.Lottery(ref m_aLotteryRates);
		// A negative index is a miss: nothing is shown and the wait restarts.
		if (nIndex < 0)
		{
			// 外れたら次の開店まで待つ
			m_fOpenWaitTime = m_cShopInfo.open_interval_time;
			return;
		}

		m_eCurrentItemID = SHOP_ITEM_TABLE[nIndex];
		// The UI gets the current price, which includes every earlier increase.
		UIUtility.ShowShopBuyItem(this, m_eCurrentItemID, m_nCurrentPoint);
	}

	/// <summary>
	/// 閉店
	/// </summary>
	private void CloseShop()
	{
		m_eCurrentItemID = Item.EITEM_ID.eID_NULL;
		// Without shop info the wait is 0, so Update calls OpenShop again on the next frame.
		m_fOpenWaitTime = (m_cShopInfo != null) ? m_cShopInfo.open_interval_time : 0.0f;
		UIUtility.HideShopBuyItem(this);
	}

	/// <summary>
	/// 並んでいるアイテム
	/// </summary>
	public Item.EITEM_ID GetCurrentItemID()
	{
		return m_eCurrentItemID;
	}

	/// <summary>
	/// 現在の値段
	/// </summary>
	public int GetCurrentPoint()
	{
		return m_nCurrentPoint;
	}

	/// <summary>
	/// 押されたキューブが当たった(押したキャラクターが買う)
	/// </summary>
	public void OnHitMoveCube(NormalCube cCube)
	{
		if (m_eState != EITEM_STATE.eOPARATE || m_eCurrentItemID == Item.EITEM_ID.eID_NULL)
		{
			return;
		}

		Character cChara = cCube.GetPushCharacter();
		// The character needs total junk points at least equal to the price; with price 100, 99
		// points buys nothing.
		if (cChara == null || cChara.m_cStatus.GetAllJunkPoint() < m_nCurrentPoint)
		{
			return;
		}

		cChara.m_cStatus.UsedJunkPoint(m_nCurrentPoint);
		ItemManager.GetShopItem(this, m_eCurrentItemID);
		// The item ID is only set in OpenShop after its null check, so m_cShopInfo is non-null
		// here; the price multiply that follows truncates, e.g. 100 * 1.25 gives 125 and 125 *
		// 1.25 gives 156.
		SoundManager.PlaySE(SoundLabel.ESEID.eID_SND_SE_SHOP, 0.0f);

		// 買うたびに値段が上がる
		m_nCurrentPoint = (int)(m_nCurrentPoint * m_cShopInfo.point_up_rate);

		// Closing sets the wait timer so Update reopens the shop after the interval.
		CloseShop();
	}

	/// <summary>
	/// 隕石(メタルキューブ)が落ちてきた
	/// </summary>
	public void OnHitMetalCube(MetalObject cMetal)
	{
		Death_Mine();
	}

	/// <summary>
	/// 消滅
	/// </summary>
	protected override void Death()
	{
		base.Death();
		// Clearing the item makes OnHitMoveCube reject any later hit.
		m_eCurrentItemID = Item.EITEM_ID.eID_NULL;
		UIUtility.HideShopBuyItem(this);
		TileManager.RemoveItemShop(this);
	}

	/// <summary>
	/// リセット
	/// </summary>
	public override void Reset()
	{
		base.Reset();
		// The price is not restored here, so increases from earlier purchases carry over.
		m_eCurrentItemID = Item.EITEM_ID.eID_NULL;
		m_fOpenWaitTime = 0.0f;
		UIUtility.HideShopBuyItem(this);
	}
}
