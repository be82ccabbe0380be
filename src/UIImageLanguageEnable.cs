/*
 * Shows its Image only while the game language equals the configured one. Awake caches the Image
 * and applies this once, and Refresh can be called again after a language change.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 言語ごとの画像表示切り替え
/// 設定した言語のときだけ画像を表示する
/// </summary>
[RequireComponent( typeof( Image ) )]
public class UIImageLanguageEnable : MonoBehaviour
{
	[SerializeField]
	private SystemLanguage	m_eLanguage		= SystemLanguage.Japanese;	// 表示する言語

	private Image			m_cImage		= null;

	/// <summary>
	/// アウェイク
	/// </summary>
	private void Awake()
	{
		m_cImage = GetComponent<Image>();
		Refresh();
	}

	/// <summary>
	/// 現在の言語で表示を更新
	/// </summary>
	public void Refresh()
	{
		if( m_cImage == null )
		{
			// Refresh is public and may run before Awake, so the Image is fetched here if it has
			// not been cached yet.
			m_cImage = GetComponent<Image>();
		}
		m_cImage.enabled = ( GameParam.GetLanguage() == m_eLanguage );
	}
}
