/*
 * Sizes a UI Image's RectTransform to the image's preferred size. When given a maximum width and
 * height, it also shrinks the image through localScale so that it fits within them. UpdateSize is
 * the public entry point, and OnValidate calls it with no limits. The AdjustSizeTrans* components
 * read the result back through GetSizeDelta.
 */
using UnityEngine;
using UnityEngine.UI;

public class AdjustSizeImage : MonoBehaviour
{
    [SerializeField]
    private Image m_cImage;

    /// <summary>
    /// Runs in the editor when inspector values change, and resets the size to the preferred size
    /// with no limit.
    /// </summary>
    void OnValidate()
    {
        UpdateSize();
    }

    /// <summary>
    /// サイズ更新処理
    /// </summary>
    public void UpdateSize(float fx = 0.0f, float fy = 0.0f)
    {
        if(m_cImage == null)
        {
            return;
        }

        AdjustSize(fx, fy);
    }

    private void AdjustSize(float fx, float fy)
    {
        if (m_cImage == null)
        {
            return;
        }

        m_cImage.rectTransform.sizeDelta = new Vector2(m_cImage.preferredWidth, m_cImage.preferredHeight);

        // 最大サイズ指定がなければ処理を終了
        if(fx == 0.0f && fy == 0.0f)
        {
            // localScale is not reset here, so a scale set by an earlier call with limits stays in
            // effect.
            return;
        }

        // Each axis is scaled on its own and capped at 1, so the image only ever shrinks and its
        // aspect ratio can change. Example: preferred 200x100 with limits 100x200 gives ratios 0.5
        // and 2, so the scale becomes (0.5, 1).
        Vector2 vec = new Vector2(fx / m_cImage.preferredWidth, fy / m_cImage.preferredHeight);

        // 横幅が上回っていた場合は横幅に合わせて変更
        if(vec.x >= 1.0f)
        {
            vec = new Vector3(1.0f, vec.y, 1.0f);
        }

        // 高さが上回っていた場合は高さに合わせて変更
        if (vec.y >= 1.0f)
        {
            vec = new Vector3(vec.x, 1.0f, 1.0f);
        }

        m_cImage.rectTransform.localScale = vec;
    }

    private void AdjustHeight(float fx)
    {
        if (m_cImage == null)
        {
            return;
        }

        if(fx != 0.0f)
        {
            m_cImage.rectTransform.sizeDelta = new Vector2(fx / m_cImage.preferredWidth, m_cImage.preferredHeight);
        }
        else
        {
            m_cImage.rectTransform.sizeDelta = new Vector2(m_cImage.preferredWidth, m_cImage.preferredHeight);
        }
    }

    /// <summary>
    /// Returns the size before localScale is applied, so a shrunk image still reports its full
    /// preferred size.
    /// </summary>
    public Vector2 GetSizeDelta()
    {
        return m_cImage.rectTransform.sizeDelta;
    }

    public Vector2 GetPosition()
    {
        return m_cImage.rectTransform.anchoredPosition;
    }
}
