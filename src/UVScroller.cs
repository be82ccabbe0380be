/*
 * Scrolls a texture offset on an Image material, a Renderer material, or both, every frame. Start
 * first clones each material, so the scrolling leaves the original material assets untouched.
 */
using UnityEngine;
using UnityEngine.UI;

public class UVScroller : MonoBehaviour
{
	[SerializeField] private Renderer m_cRenderer;
	[SerializeField] private Image m_cImage;
	[SerializeField] private float m_fScrollSpeedX = 0.2f;
	[SerializeField] private float m_fScrollSpeedY = 0.2f;
	[SerializeField] private string m_strTextureName = "_MainTex";

	private void Start()
	{
		if (m_cImage != null) m_cImage.material = Instantiate(m_cImage.material);
		if (m_cRenderer != null) m_cRenderer.sharedMaterial = Instantiate(m_cRenderer.sharedMaterial);
	}
	
    private void Update()
	{
		// x uses Time.time and y uses GlobalParam.s_Time, and each result wraps into the range 0
		// to 1. For example, speed 0.2 at 7 seconds gives 1.4, which wraps to 0.4.
		float x = Mathf.Repeat(Time.time * m_fScrollSpeedX, 1f);
        float y = Mathf.Repeat(GlobalParam.s_Time * m_fScrollSpeedY, 1f);
        Vector2 offset = new Vector2(x, y);

		if (m_cImage != null) m_cImage.material.SetTextureOffset(m_strTextureName, offset);
		if (m_cRenderer != null) m_cRenderer.sharedMaterial.SetTextureOffset(m_strTextureName, offset);
	}
}
