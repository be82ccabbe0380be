/*
 * Groups a Canvas with its CanvasGroup and GraphicRaycaster references plus two boolean flags, all
 * public.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

/// <summary>
/// UIのキャンバスのデータ.
/// </summary>
public class UICanvasData {

	public Canvas m_cCanvas = null;
	public CanvasGroup m_cCanvasGroup = null;
	public GraphicRaycaster m_cRaycaster = null;

	public bool m_bIsRaycaster = false;
	public bool m_bIsCanvasGroup = false;
}
