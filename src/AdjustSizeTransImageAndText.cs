/*
 * Places a text below an image and sizes this object's RectTransform to enclose both, within
 * configurable minimum and maximum sizes. UpdateSize refreshes the image to its preferred size and
 * fits the text's width, then its height. AdjustSize then moves the text under the image and
 * computes the enclosing size. Nothing happens while the text's GameObject is inactive.
 */
using UnityEngine;
using UnityEngine.UI;
/*********************************************************
// 自動調整のための動的サイズ調整スクリプト
// 参照前提
// ・AdjustSizeImage
// ・AdjustSizeText
**********************************************************/


/// <summary>
/// 画像・テキストのサイズに合わせてカスタム可能なトランスフォームのサイズを調整
/// </summary>
public class AdjustSizeTransImageAndText : MonoBehaviour
{
    [SerializeField] AdjustSizeText m_cAdjText;
    [SerializeField]
    private AdjustSizeImage m_cAdjImage;

    private RectTransform   m_cRectTransform;

    [SerializeField]
    private float m_fMaxSizeX = 1000.0f;        // 横の最大サイズ
    [SerializeField]
    private float m_fMaxSizeY = 1000.0f;        // 縦の最大サイズ
    [SerializeField]
    private float m_fMinimumX;
    [SerializeField]
    private float m_fMinimumY;

    [SerializeField]
    private float m_cAjustOffsetX = 1.0f;
    [SerializeField]
    private float m_cAjustOffsetY = 1.0f;

    /// <summary>
    /// Vertical gap between the bottom of the image and the text.
    /// </summary>
    [SerializeField]
    private float m_cTextSpaceY = 1.0f;

    
    void Awake()
    {
        m_cRectTransform = GetComponent<RectTransform>();
    }
    
    /// <summary>
    /// 子オブジェクトに対して行うため、直接コールさせる
    /// </summary>
    public void UpdateSize()
    {
        if(!m_cAdjText.gameObject.activeSelf)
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

        m_cAdjImage.UpdateSize();

        // Width is fitted before height because the text's preferred height depends on its width.
        m_cAdjText.AdjustWidth();
        m_cAdjText.AdjustHeight();

        AdjustSize(ref m_cRectTransform);
    }

    private void AdjustSize(ref RectTransform cRectTrans)
    {
        Vector2 vecTextSizeDelta = m_cAdjText.GetSizeDelta();
        // The text position is GlobalParam.vUp scaled by the image's y minus its height minus the
        // gap. Example: image y -10, height 50 and gap 1 give -61.
        Vector2 vecImgSizeDelta = m_cAdjImage.GetSizeDelta();

        // 画像の下にテキストを配置
        Vector2 vecTempPos = GlobalParam.vUp * (m_cAdjImage.GetPosition().y - vecImgSizeDelta.y - m_cTextSpaceY);

        // テキストの位置再設定
        m_cAdjText.SetPosition(ref vecTempPos);

        // 横は大きいほうに設定。上下左右共通で余白をプラス加算
        float fWidthMax = Mathf.Max(vecImgSizeDelta.x, vecTextSizeDelta.x);
        // Example: an image 80 wide, a text 120 wide and an offset of 1 give 121, which is then
        // clamped to the range m_fMinimumX to m_fMaxSizeX.
        float fSizeX = Mathf.Clamp(fWidthMax + m_cAjustOffsetX, m_fMinimumX, m_fMaxSizeX);
        // The absolute y of the text's new position counts as the space above it. The text height
        // and the margin are added to it before clamping.
        float fSizeY = Mathf.Clamp(Mathf.Abs(vecTempPos.y)+ vecTextSizeDelta.y + m_cAjustOffsetY, m_fMinimumY, m_fMaxSizeY);

        cRectTrans.sizeDelta = new Vector2(fSizeX,fSizeY);
    }
}
