/*
 * Draws an integer as a row of digit images. Render formats the number and returns early when the
 * text is unchanged. Otherwise it grows a pool of cloned digit Images and places them right to
 * left from the template's anchored position. Init hides every pooled image and clears the cached
 * text, so the next Render redraws.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 数字を画像で表示する
/// 1桁分の画像を桁数だけ複製し、一の位から左へ並べる
/// </summary>
public class UINumberImageRenderer : MonoBehaviour
{
	[SerializeField]
	private Image		m_cNumberImage		= null;		// 1桁分の画像（一の位、複製元）
	[SerializeField]
	private Sprite[]	m_aNumberSprite		= null;		// 0～9の画像
	[SerializeField]
	private float		m_fSpace			= 0.0f;		// 桁の間隔（画像の幅に足す）

	private List<Image>	m_lstDigitImage		= new List<Image>();	// 桁の画像（一の位から）
	private string		m_strValue			= null;					// 表示中の文字列

	/// <summary>
	/// 初期化（全桁を非表示）
	/// </summary>
	public void Init()
	{
		for( int i = 0; i < m_lstDigitImage.Count; ++i )
		{
			m_lstDigitImage[i].gameObject.SetActive( false );
		}
		m_strValue = null;
	}

	/// <summary>
	/// 数字を表示
	/// </summary>
	public void Render( int nValue, string strFormat = null )
	{
		string strValue = string.IsNullOrEmpty( strFormat ) ? nValue.ToString() : nValue.ToString( strFormat );
		if( strValue == m_strValue )
		{
			return;
		}
		m_strValue = strValue;

		// 桁数分の画像を用意
		if( m_lstDigitImage.Count == 0 )
		{
			m_lstDigitImage.Add( m_cNumberImage );
		}
		while( m_lstDigitImage.Count < strValue.Length )
		{
			// Clones share the template's parent. The pool only grows, and surplus entries are
			// hidden in the loop below.
			m_lstDigitImage.Add( Instantiate( m_cNumberImage, m_cNumberImage.transform.parent ) );
		}

		// 一の位から左へ並べる
		Vector2 vBasePos	= m_cNumberImage.rectTransform.anchoredPosition;
		float fWidth		= m_cNumberImage.rectTransform.sizeDelta.x + m_fSpace;
		for( int i = 0; i < m_lstDigitImage.Count; ++i )
		{
			Image cImage = m_lstDigitImage[i];
			// Non-digit characters give numbers outside 0..9, and their slot stays hidden. For
			// example, -42 shows 2 and 4 and hides the third slot, where '-' gives -3.
			int nNumber = ( i < strValue.Length ) ? strValue[strValue.Length - 1 - i] - '0' : -1;
			if( nNumber < 0 || nNumber > 9 )
			{
				cImage.gameObject.SetActive( false );
				continue;
			}

			cImage.gameObject.SetActive( true );
			if( nNumber < m_aNumberSprite.Length )
			{
				cImage.sprite = m_aNumberSprite[nNumber];
			}
			cImage.rectTransform.anchoredPosition = new Vector2( vBasePos.x - fWidth * i, vBasePos.y );
		}
	}
}
