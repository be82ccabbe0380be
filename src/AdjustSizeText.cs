/*
 * Resizes a UI Text's RectTransform to fit its current text, with width and height handled by
 * separate calls. An axis collapses to 0 when the text is null or empty. Callers also use the
 * position getter and setter to place the text next to other elements.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdjustSizeText : MonoBehaviour
{
    [SerializeField]
    private Text m_cText;

    /// <summary>
    /// Padding added to the preferred height, so the rect ends up slightly taller than the measured
    /// text.
    /// </summary>
    private const float BUFFER_HEIGHT = 5.0f;

    public void AdjustWidth()
    {
        if (m_cText == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(m_cText.text))
        {
            m_cText.rectTransform.sizeDelta = new Vector2(0, m_cText.rectTransform.sizeDelta.y);
        }
        else
        {
            m_cText.rectTransform.sizeDelta = new Vector2(m_cText.preferredWidth, m_cText.rectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// Text.preferredHeight is measured at the rect's current width, so calling AdjustWidth first
    /// changes the result for wrapping text.
    /// </summary>
    public void AdjustHeight()
    {
        if (m_cText == null)
        {
            return;
        }

        if (string.IsNullOrEmpty(m_cText.text))
        {
            m_cText.rectTransform.sizeDelta = new Vector2(m_cText.rectTransform.sizeDelta.x, 0);
        }
        else
        {
            m_cText.rectTransform.sizeDelta = new Vector2(m_cText.rectTransform.sizeDelta.x, m_cText.preferredHeight + BUFFER_HEIGHT);
        }
    }

    public Vector2 GetSizeDelta()
    {
        return m_cText.rectTransform.sizeDelta;
    }

    public Vector2 GetPosition()
    {
        return m_cText.rectTransform.anchoredPosition;
    }

    public void SetPosition(ref Vector2 vPos)
    {
        m_cText.rectTransform.anchoredPosition = vPos;
    }
}
