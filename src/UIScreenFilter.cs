/*
 * Full-screen flash and fade layer, plus a pool of dimming backgrounds. StartFlash, StartFadeOut
 * and StartFadeIn set the colour, play an animation, record a fade state that callers poll through
 * the Is methods, and move the layer to the overlay or camera-space canvas. AttachFilterParent
 * lends a pooled background image to a given parent and returns its index as a handle.
 * DetachFilterParent or AllDetachFilterParent return images to this object.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UIScreenFilter : UIPartsBase
{
	private enum EFADESTATE
	{
		eNONE,
		eFADE_STOP,
		eFADE_IN,
		eFADE_OUT,
		eFADE_FLASH
	}

	private class FilterBGData
	{
		public bool m_bActive;

		public UnityEngine.UI.Image m_cImage;
	}

	[SerializeField]
	private GameObject m_cFlashRootObj;

	[SerializeField]
	private GameObject m_cFadeRootObj;

	[SerializeField]
	private Transform m_cOverlayCanvasRoot;

	[SerializeField]
	private Transform m_cCameraSpaceCanvasRoot;

	[SerializeField]
	private UnityEngine.UI.Image[] m_acFilterBG;

	private UnityEngine.UI.Image m_cFlashImage;

	private UnityEngine.UI.Image m_cFadeImage;

	private RectTransform m_cRectTrans;

	private int m_nFlashAnimHandle = -1;

	private int m_nFadeInAnimHandle = -1;

	private int m_nFadeOutAnimHandle = -1;

	private EFADESTATE m_eFadeState;

	/// <summary>
	/// The position among siblings recorded at Start. It is restored whenever the layer goes back
	/// to the camera-space canvas.
	/// </summary>
	private int m_nDefaultSiblingIndex;

	private List<FilterBGData> m_lstFilterBGList = new List<FilterBGData>();

	private void Start()
	{
		RegisterUI(UI.EUI_PARTS_ID.eID_SCREENFILTER);
		m_cFlashImage = UIUtility.GetComponent<UnityEngine.UI.Image>(m_cFlashRootObj.transform, "Image_Screen00");
		m_cFadeImage = UIUtility.GetComponent<UnityEngine.UI.Image>(m_cFadeRootObj.transform, "Image_Screen00");
		m_cRectTrans = base.transform as RectTransform;
		for (int i = 0; i < m_acFilterBG.Length; i++)
		{
			m_lstFilterBGList.Add(new FilterBGData
			{
				m_cImage = m_acFilterBG[i]
			});
		}
		m_nDefaultSiblingIndex = m_cRectTrans.GetSiblingIndex();
		SetActive(false);
	}

	protected override void UpdateOpenUI(bool bChange)
	{
		if (bChange)
		{
			// When bChange is set, the fade state becomes eFADE_STOP, which IsFadeStop reports to
			// callers.
			m_eFadeState = EFADESTATE.eFADE_STOP;
		}
	}

	protected override void UpdateCloseUI(bool bChange)
	{
		if (bChange)
		{
			m_eFadeState = EFADESTATE.eFADE_STOP;
		}
	}

	public bool IsFadeStop()
	{
		return m_eFadeState == EFADESTATE.eFADE_STOP;
	}

	public bool IsFadeInPlayAnim()
	{
		return m_eFadeState == EFADESTATE.eFADE_IN;
	}

	public bool IsFadeOutPlayAnim()
	{
		return m_eFadeState == EFADESTATE.eFADE_OUT;
	}

	public void StartFlash(ref Color color, bool bOverlay = false)
	{
		StartOpenUI();
		SetActive(true);
		m_cFlashImage.color = color;
		PlayAnimation("uianim_screenflash_00");
		m_eFadeState = EFADESTATE.eFADE_FLASH;
		ChangeParent(bOverlay);
	}

	public bool StartFadeOut(ref Color color, bool bOverlay = false)
	{
		// Goes through the close path and sets eFADE_OUT. A set fade-in handle is stopped first.
		StartCloseUI();
		SetActive(true);
		if (m_nFadeInAnimHandle != -1)
		{
			StopAnimation(ref m_nFadeInAnimHandle);
			m_nFadeInAnimHandle = -1;
		}
		m_cFadeImage.color = color;
		PlayAnimation("uianim_screenfilter_00_in");
		m_eFadeState = EFADESTATE.eFADE_OUT;
		ChangeParent(bOverlay);
		return true;
	}

	public bool StartFadeIn(ref Color color, bool bOverlay = false)
	{
		StartOpenUI();
		SetActive(true);
		if (m_nFadeOutAnimHandle != -1)
		{
			StopAnimation(ref m_nFadeOutAnimHandle);
			m_nFadeOutAnimHandle = -1;
		}
		m_cFadeImage.color = color;
		PlayAnimation("uianim_screenfilter_00_out");
		m_eFadeState = EFADESTATE.eFADE_IN;
		ChangeParent(bOverlay);
		return true;
	}

	private void ChangeParent(bool bOverlay)
	{
		// Reparenting resets scale and position, so the layer sits at its new parent's origin at
		// unit scale.
		m_cRectTrans.SetParent((!bOverlay) ? m_cCameraSpaceCanvasRoot : m_cOverlayCanvasRoot);
		m_cRectTrans.localScale = GlobalParam.vOne;
		m_cRectTrans.anchoredPosition3D = GlobalParam.vZero;
		if (bOverlay)
		{
			// On the overlay canvas it goes first among its siblings, so later siblings draw over
			// it.
			m_cRectTrans.SetAsFirstSibling();
		}
		else
		{
			m_cRectTrans.SetSiblingIndex(m_nDefaultSiblingIndex);
		}
	}

	public void AllDetachFilterParent()
	{
		for (int i = 0; i < m_lstFilterBGList.Count; i++)
		{
			if (m_lstFilterBGList[i].m_bActive)
			{
				UnityEngine.UI.Image cImage = m_lstFilterBGList[i].m_cImage;
				// Returned images go back under this object, last among siblings, disabled and
				// moved to the disable position.
				cImage.rectTransform.SetParent(base.transform);
				cImage.rectTransform.SetAsLastSibling();
				cImage.enabled = false;
				cImage.rectTransform.anchoredPosition = GlobalParam.s_vDisablePos3;
				m_lstFilterBGList[i].m_bActive = false;
			}
		}
	}

	public void DetachFilterParent(ref int nHandle)
	{
		// Handles outside 0 to Count-1 are ignored and left unchanged. Valid handles are reset to
		// -1 even if the image was already free.
		if (m_lstFilterBGList.Count <= nHandle)
		{
			return;
		}
		if (0 > nHandle)
		{
			return;
		}
		if (m_lstFilterBGList[nHandle].m_bActive)
		{
			UnityEngine.UI.Image cImage = m_lstFilterBGList[nHandle].m_cImage;
			cImage.rectTransform.SetParent(base.transform);
			cImage.rectTransform.SetAsLastSibling();
			cImage.enabled = false;
			cImage.rectTransform.anchoredPosition = GlobalParam.s_vDisablePos3;
			m_lstFilterBGList[nHandle].m_bActive = false;
		}
		nHandle = -1;
	}

	public int AttachFilterParent(Transform cParent, bool bAlpha = true)
	{
		// A parent that already holds an active image gets the same handle back, so attaching
		// twice shares one image.
		for (int i = 0; i < m_lstFilterBGList.Count; i++)
		{
			if (m_lstFilterBGList[i].m_bActive && m_lstFilterBGList[i].m_cImage.transform.parent == cParent)
			{
				return i;
			}
		}
		// Otherwise the first free image is lent out. -1 is returned when every pooled image is in
		// use.
		for (int j = 0; j < m_lstFilterBGList.Count; j++)
		{
			if (!m_lstFilterBGList[j].m_bActive)
			{
				UnityEngine.UI.Image cImage = m_lstFilterBGList[j].m_cImage;
				cImage.rectTransform.SetParent(cParent);
				// The image goes first among the parent's children, so the parent's other contents
				// draw on top of it.
				cImage.rectTransform.SetAsFirstSibling();
				// bAlpha true gives fully transparent black; false gives black at half opacity.
				cImage.color = ((!bAlpha) ? new Color(0f, 0f, 0f, 0.5f) : new Color(0f, 0f, 0f, 0f));
				cImage.rectTransform.localPosition = GlobalParam.vZero;
				cImage.rectTransform.localScale = GlobalParam.vOne;
				cImage.enabled = true;
				m_lstFilterBGList[j].m_bActive = true;
				return j;
			}
		}
		return -1;
	}
}
