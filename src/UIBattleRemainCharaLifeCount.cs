/*
 * Shows a remaining-life label over each player's character for as long as its open animation
 * plays. Start builds nine label slots from children named Obj_RemainLifeCount_00 to _08, parks
 * them off screen, and opens the part right away. OpenRemainCharaLifeCount picks the slot by
 * player number, writes the HP stock and restarts the animation. UpdateUI keeps each active label
 * on its character's screen position and frees the slot once the animation has stopped. Close
 * frees every slot.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBattleRemainCharaLifeCount : UIPartsBase
{
	private class UIRemainLifeCountData
	{
		/// <summary>
		/// Per-player slot; m_bActive and m_cTargetChara are set together and cleared together.
		/// </summary>
		public RectTransform m_cTrans = null;
		public Text m_cLifeCount = null;
		public Character m_cTargetChara = null;
		public bool m_bActive = false;
		
		public int m_nAnimHandle = -1;
	}
	
	/// <summary>
	/// Indexed by the player number cast to int, so player numbers must fall in 0..8.
	/// </summary>
	private UIRemainLifeCountData[] m_aRemainLifeCountList = new UIRemainLifeCountData[9];

	private void Start()
	{
		this.RegisterUI(UI.EUI_PARTS_ID.eBATTLE_REMAIN_CHARA_LIFE_COUNT, true);
		
		for(int i = 0; i < this.m_aRemainLifeCountList.Length; i++)
		{
			UIRemainLifeCountData cRemainLifeCount = new UIRemainLifeCountData();
			cRemainLifeCount.m_cTrans = UIUtility.GetComponent<RectTransform>
				(this.transform, "Obj_RemainLifeCount_" + i.ToString("00"));
			cRemainLifeCount.m_cLifeCount = UIUtility.GetComponent<Text>(cRemainLifeCount.m_cTrans, "Text_Count");
            cRemainLifeCount.m_cTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
			this.m_aRemainLifeCountList[i] = cRemainLifeCount;
		}

		// Unlike parts that wait to be opened, this one opens itself at start.
		this.StartOpenUI();
	}
	
	/// <summary>
	/// 画面描画用の更新.
	/// </summary>
    protected override void UpdateUI()
    {
		Camera cUICamera = CameraManager.GetUICamera();
		for(int i = 0; i < this.m_aRemainLifeCountList.Length; i++)
		{
			if(this.m_aRemainLifeCountList[i].m_bActive == true)
			{
				// The character's localPosition, not its world position, is what gets converted to
				// the screen.
				Vector3 vHeightOffset = this.m_aRemainLifeCountList[i].m_cTargetChara.GetSelfTrans().localPosition;
                this.m_aRemainLifeCountList[i].m_cTrans.position =  UIUtility.ToScreenPositionCaseScreenSpaceOverlay(ref vHeightOffset, cUICamera);
                // A slot lives only as long as its open animation; when the animation stops, the
                // slot is parked and can be reused.
                if (this.IsStopAnimation(this.m_aRemainLifeCountList[i].m_nAnimHandle) == true)
				{
					this.StopAnimation(ref this.m_aRemainLifeCountList[i].m_nAnimHandle);
					this.m_aRemainLifeCountList[i].m_cTargetChara = null;
					this.m_aRemainLifeCountList[i].m_bActive = false;
                    this.m_aRemainLifeCountList[i].m_cTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
				}
			}
		}
    }
	
	/// <summary>
	/// 残りのプレイヤーの命の数表示を生成する.
	/// </summary>
	public void OpenRemainCharaLifeCount(Character cChara)
	{
		int nPlayerIndex = (int)cChara.m_ePlayerNo;
		this.m_aRemainLifeCountList[nPlayerIndex].m_bActive = true;
		this.m_aRemainLifeCountList[nPlayerIndex].m_cTargetChara = cChara;
		this.m_aRemainLifeCountList[nPlayerIndex].m_cLifeCount.text = cChara.GetPlayerHpStock().ToString();
		
		// アニメーション開始.
		if(this.m_aRemainLifeCountList[nPlayerIndex].m_nAnimHandle >= 0)
		{
			this.StopAnimation(ref this.m_aRemainLifeCountList[nPlayerIndex].m_nAnimHandle);
		}
		
		this.m_aRemainLifeCountList[nPlayerIndex].m_nAnimHandle = this.PlayAnimation
			(this.m_aRemainLifeCountList[nPlayerIndex].m_cTrans, "uianim_battle_remain_life_count_open");
	}
	
	/// <summary>
	/// 開く.
	/// </summary>
    protected override void Open()
    {
        this.SetActive(true);	// 表示.
    }
	
	/// <summary>
	/// 閉じる.
	/// </summary>
    protected override void Close()
    {
		for(int i = 0; i < this.m_aRemainLifeCountList.Length; i++)
		{
			// Every slot is stopped and parked, whether active or not, before the part is hidden.
			this.StopAnimation(ref this.m_aRemainLifeCountList[i].m_nAnimHandle);
			this.m_aRemainLifeCountList[i].m_cTargetChara = null;
			this.m_aRemainLifeCountList[i].m_bActive = false;
            this.m_aRemainLifeCountList[i].m_cTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
		}
		
		this.SetActive(false);	// 非表示.
    }

	/// <summary>
	/// 開いているのかどうか.
	/// </summary>
	public bool IsOpening(Character cChara)
	{
		// True from OpenRemainCharaLifeCount until the slot's animation ends or Close runs.
		int nPlayerIndex = (int)cChara.m_ePlayerNo;
		return this.m_aRemainLifeCountList[nPlayerIndex].m_bActive;
	}
}
