/*
 * Fits this object's RectTransform to an AdjustSizeText after pinning the text a fixed distance
 * below the top. UpdateSize first moves the text. Then, for each axis enabled by bIsWidth and
 * bIsHeight, it fits the text on that axis and sets this rect to the text size plus a margin,
 * clamped between a minimum and a maximum. With the default flags only the height is adjusted.
 * Nothing happens while the text's GameObject is inactive.
 */
using UnityEngine;
using UnityEngine.UI;
/*********************************************************
// 自動調整のための動的サイズ調整スクリプト
// 参照前提
// ・AdjustSizeText
**********************************************************/


/// <summary>
/// テキストのサイズに合わせてカスタム可能なトランスフォームのサイズを調整
/// </summary>
public class AdjustSizeTransText : MonoBehaviour 
{
    [SerializeField]
    private bool bIsWidth;
    [SerializeField]
    private bool bIsHeight = true;
    [SerializeField] AdjustSizeText m_cAdjText;
    private RectTransform m_cRectTransform;

    #region サイズ調整用パラメータ
    [SerializeField]
    private float m_fMaxSizeX = 1000.0f;        // 横の最大サイズ
    [SerializeField]
    private float m_fMaxSizeY = 1000.0f;        // 縦の最大サイズ
    [SerializeField]
    private float m_fMinimumX;                  // 最小横サイズ
    [SerializeField]
    private float m_fMinimumY;                  // 最小縦サイズ

    [SerializeField]
    private float m_cAjustOffsetX = 1.0f;       // 補正量
    [SerializeField]
    private float m_cAjustOffsetY = 1.0f;       // 補正量

    [SerializeField]
    private float m_fTitleOffsetSpace;          // 上端から下げる量
    #endregion
    void Awake()
    {
        m_cRectTransform = GetComponent<RectTransform>();
    }
    
    /// <summary>
    /// 子オブジェクトに対して行うため、直接コールさせる
    /// </summary>
    public void UpdateSize()
    {
        if (!m_cAdjText.gameObject.activeSelf)
        {
            return;
        }

		if(m_cRectTransform == null)
		{
			m_cRectTransform = GetComponent<RectTransform>();
		}
        
        if(m_cRectTransform == null)
        {
            return;
        }
        // Keeps the text's x position and places it m_fTitleOffsetSpace below y 0.
        Vector2 vecPos = new Vector2(m_cAdjText.GetPosition().x, -m_fTitleOffsetSpace);
        m_cAdjText.SetPosition(ref vecPos);
        
        // Width runs before height because the text's preferred height depends on its width.
        if (bIsWidth)
        {
            m_cAdjText.AdjustWidth();
            AdjustWidth(ref m_cRectTransform);
        }
        if(bIsHeight)
        {
            m_cAdjText.AdjustHeight();
            AdjustHeight(ref m_cRectTransform);
        }
    }

    private void AdjustWidth(ref RectTransform cRectTrans)
    {
        Vector2 vecTextSizeDelta = m_cAdjText.GetSizeDelta();

        float fSizeX = Mathf.Clamp(vecTextSizeDelta.x + m_cAjustOffsetX, m_fMinimumX, m_fMaxSizeX);
        // An empty text, which AdjustSizeText gives a width of 0, yields exactly the minimum
        // without the margin. Example: with a minimum of 0 and an offset of 1, this gives 0, where
        // the clamp alone would give 1.
        if(vecTextSizeDelta.x <= 0.0f)
        {
            fSizeX = m_fMinimumX;
        }
        cRectTrans.sizeDelta = new Vector2(fSizeX, cRectTrans.sizeDelta.y);
    }
    private void AdjustHeight(ref RectTransform cRectTrans)
    {
        Vector2 vecTextSizeDelta = m_cAdjText.GetSizeDelta();

        float fSizeY = Mathf.Clamp(vecTextSizeDelta.y + m_cAjustOffsetY, m_fMinimumY, m_fMaxSizeY);
        // The height follows the same rule as the width: with no text the height is exactly
        // m_fMinimumY.
        if (vecTextSizeDelta.y <= 0)
        {
            fSizeY = m_fMinimumY;
        }
        cRectTrans.sizeDelta = new Vector2(cRectTrans.sizeDelta.x, fSizeY);
    }
}
