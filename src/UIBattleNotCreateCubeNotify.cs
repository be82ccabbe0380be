/*
 * Shows a short notice beside a character that cannot create a cube, with one slot per player
 * number across four slots. OpenNotCreateCubeNotify arms a slot with the character, a type that
 * picks the point icon or the layout icon, and a reset timer. UpdateUI places the chosen icon next
 * to the character each frame and hides it once the time from UI_NOT_CREATE_CUBE_OPEN_TIME has
 * passed. Close hides every slot.
 */
using UnityEngine;

public class UIBattleNotCreateCubeNotify : UIPartsBase
{
    /// <summary>
    /// eNONE marks an idle slot; ePOINT and eLAYOUT pick which icon UpdateUI moves.
    /// </summary>
    public enum ENG_TYPE
    { 
        eNONE,
        ePOINT,
        eLAYOUT,
    }

    public class UINotCreateCubeData
    {
        public RectTransform m_cPointIconTrans;
        public RectTransform m_cLayoutIconTrans;
        public Character m_cChara;
        public bool m_bActive;
        public float m_fTime;
        public ENG_TYPE m_eType;
    }

    /// <summary>
    /// Screen offset added after conversion; the Vector2 widens to a Vector3 with z = 0.
    /// </summary>
    private readonly Vector3 OFFSET_POS = new Vector2(10.0f,20.0f);
	private UINotCreateCubeData[] m_aNotifyList = new UINotCreateCubeData[4];
	
	private void Start()
	{
		// パーツ登録
		this.RegisterUI(UI.EUI_PARTS_ID.eBATTLE_NOT_CREATE_CUBE, true);

        m_cTransform.anchoredPosition = GlobalParam.s_vDisablePos3;

		for(int i = 0; i < m_aNotifyList.Length; i++)
		{
			m_aNotifyList[i] = new UINotCreateCubeData();
			m_aNotifyList[i].m_cPointIconTrans = UIUtility.GetComponent<RectTransform>(this.transform, "Obj_NotCreateCube_Point" + i.ToString("00"));
            m_aNotifyList[i].m_cLayoutIconTrans = UIUtility.GetComponent<RectTransform>(this.transform, "Obj_NotCreateCube" + i.ToString("00"));
		}
		
		// 開くプロセスに入させる
		this.StartOpenUI();
	}
	
    // -------------------------------------------------------- 
    // Summary   : UIの更新処理
    // -------------------------------------------------------- 
    protected override void UpdateUI()
	{
		for(int i = 0; i < m_aNotifyList.Length; i++)
		{
			if(m_aNotifyList[i].m_bActive == false)
			{
				continue;
			}

			Vector3 vPos = m_aNotifyList[i].m_cChara.GetSelfTrans().localPosition;
			// 端に行きすぎると描画外になってしまうので、補正を加える
			vPos.x = Mathf.Clamp(vPos.x,0.0f,TileManager.s_TileNum_X - 1);
			// Keeps the anchor on the tile grid, e.g. with 10 tiles along x, x = 11.4 becomes 9
			// and x = -2 becomes 0.
			vPos.z = Mathf.Clamp(vPos.z,0.0f,TileManager.s_TileNum_Z - 1);

			Vector3 vResult = UIUtility.ToScreenPositionCaseScreenSpaceOverlay(ref vPos, CameraManager.GetUICamera());
			vResult += OFFSET_POS;
            if (m_aNotifyList[i].m_eType == ENG_TYPE.ePOINT)
            {
                m_aNotifyList[i].m_cPointIconTrans.position = vResult;
            }
            else if (m_aNotifyList[i].m_eType == ENG_TYPE.eLAYOUT)
            {
                m_aNotifyList[i].m_cLayoutIconTrans.position = vResult;
            }
           

			// The timer grows by GlobalParam.s_DeltaTime each frame; a repeated open sets it back
			// to 0 and extends the display.
			m_aNotifyList[i].m_fTime += GlobalParam.s_DeltaTime;
			if(m_aNotifyList[i].m_fTime >= ValueDefineManager.GetParamValue_Float(ValueDefine.EVALUE_DEFINE_ID.UI_NOT_CREATE_CUBE_OPEN_TIME))
			{
				m_aNotifyList[i].m_bActive = false;
				m_aNotifyList[i].m_cChara = null;
                m_aNotifyList[i].m_eType = ENG_TYPE.eNONE;
                m_aNotifyList[i].m_cPointIconTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
                m_aNotifyList[i].m_cLayoutIconTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
                
			}
		}
	}

    public void OpenNotCreateCubeNotify(Character cChara,ENG_TYPE eType)
	{
        if (eType == ENG_TYPE.eNONE)
        {
            return;
        }

        int nCharaIndex = (int)cChara.m_ePlayerNo;
		// Both icons are parked only when the slot was idle or its type changes, so switching type
		// does not leave the other icon behind; repeating the same type leaves the icon in place.
		if(m_aNotifyList[nCharaIndex].m_bActive == false || 
			m_aNotifyList[nCharaIndex].m_eType != eType)
		{
			m_aNotifyList[nCharaIndex].m_cLayoutIconTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
			m_aNotifyList[nCharaIndex].m_cPointIconTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
		}
		m_aNotifyList[nCharaIndex].m_bActive = true;
		m_aNotifyList[nCharaIndex].m_cChara = cChara;
		m_aNotifyList[nCharaIndex].m_fTime = 0.0f;
        m_aNotifyList[nCharaIndex].m_eType = eType;
	}
	
	// 表示設定
	protected override void Open()
	{
		this.SetActive(true);
	}
	
	// 非表示設定
	protected override void Close()
	{
		for(int i = 0; i < m_aNotifyList.Length; i++)
		{
			m_aNotifyList[i].m_bActive = false;
			m_aNotifyList[i].m_cChara = null;
            m_aNotifyList[i].m_eType = ENG_TYPE.eNONE;
            m_aNotifyList[i].m_cPointIconTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
            m_aNotifyList[i].m_cLayoutIconTrans.anchoredPosition = GlobalParam.s_vDisablePos3;
		}
		this.SetActive(false);
	}
}
