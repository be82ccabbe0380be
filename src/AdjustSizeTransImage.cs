/*
 * Sizes this object's RectTransform to enclose an AdjustSizeImage. UpdateSize resets the image to
 * its preferred size, reads its sizeDelta back and adds a fixed margin per axis. Nothing happens
 * while the image's GameObject is inactive.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 画像のサイズに合わせてカスタム可能なトランスフォームのサイズを調整
/// </summary>
public class AdjustSizeTransImage : MonoBehaviour 
{
    [SerializeField]
    private AdjustSizeImage m_cAdjImage;

    private RectTransform   m_cRectTransform;

    [SerializeField]
    private float m_fAjustOffsetX = 1.0f;
    [SerializeField]
    private float m_fAjustOffsetY = 1.0f;
    
    void Awake()
    {
        m_cRectTransform = GetComponent<RectTransform>();
    }
    
    public void UpdateSize()
    {
        if(!m_cAdjImage.gameObject.activeSelf)
        {
            return;
        }

		// The RectTransform is fetched again here if UpdateSize is called before Awake has cached
		// it.
		if(m_cRectTransform == null)
		{
			m_cRectTransform = GetComponent<RectTransform>();
		}

        if(m_cRectTransform == null)
        {
            return;
        }

        // Called without limits, so the image takes its full preferred size before it is measured.
        m_cAdjImage.UpdateSize();
        AdjustSize(ref m_cRectTransform);
    }

    /// <summary>
    /// Each offset is added once to the axis total, not once per side. Example: an image of 64x32
    /// with offsets 1 and 1 gives 65x33.
    /// </summary>
    private void AdjustSize(ref RectTransform cRectTransform)
    {
        Vector2 vecImgSizeDelta = m_cAdjImage.GetSizeDelta();

        // 上下左右共通で余白をプラス加算
        cRectTransform.sizeDelta = new Vector2(vecImgSizeDelta.x + m_fAjustOffsetX, vecImgSizeDelta.y + m_fAjustOffsetY);
    }

    private void AdjustHeight(ref RectTransform cRectTransform)
    {
        Vector2 vecImgSizeDelta = m_cAdjImage.GetSizeDelta();

        // 上下左右共通で余白をプラス加算
        cRectTransform.sizeDelta = new Vector2(cRectTransform.sizeDelta.x, vecImgSizeDelta.y + m_fAjustOffsetY);
    }
}
