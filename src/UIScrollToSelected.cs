/*
 * Keeps the selected item visible in a vertical ScrollRect of equal-height rows. Setup records the
 * selection, its distance from the top, its row, the row height and the row count, then scrolls to
 * that row. When the EventSystem selection moves to an item under the content, Update estimates
 * the new row from its distance to the previous selection. ScrollToRow then moves the view only as
 * far as needed.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

/// <summary>
/// スクロールで選択
/// 選択中のアイテムがスクロール範囲に入るようにScrollRectを動かす
/// </summary>
[RequireComponent( typeof( ScrollRect ) )]
public class UIScrollToSelected : MonoBehaviour
{
	private ScrollRect	m_cScrollRect		= null;		// 対象のスクロール
	private GameObject	m_cSelectedObj		= null;		// 選択中のオブジェクト
	private float		m_fSelectedPosY		= 0.0f;		// 選択中アイテムの位置（上端からの距離）
	private int			m_nSelectedRow		= 0;		// 選択中アイテムの行
	private float		m_fItemHeight		= 0.0f;		// 1行の高さ
	private int			m_nRowCount			= 0;		// 行数

	/// <summary>
	/// アウェイク
	/// </summary>
	private void Awake()
	{
		m_cScrollRect = GetComponent<ScrollRect>();
	}

	/// <summary>
	/// 更新（選択が変わったらその行までスクロール）
	/// </summary>
	private void Update()
	{
		// Nothing happens until Setup supplies a positive row height, which also keeps the
		// division below from dividing by zero.
		if( EventSystem.current == null || m_fItemHeight <= 0.0f )
		{
			return;
		}

		GameObject cSelectedObj = EventSystem.current.currentSelectedGameObject;
		if( cSelectedObj == null || cSelectedObj == m_cSelectedObj )
		{
			return;
		}

		// コンテンツ直下のアイテムまでさかのぼる
		Transform cContent = m_cScrollRect.content;
		Transform cItem = cSelectedObj.transform;
		while( cItem.parent != null && cItem.parent != cContent )
		{
			cItem = cItem.parent;
		}
		// A selection outside this scroll's content leaves the stored selection and row unchanged.
		if( cItem.parent != cContent )
		{
			return;
		}

		m_cSelectedObj = cSelectedObj;

		// 前回の選択位置との差から行を求める
		float fPosY = Mathf.Abs( cItem.localPosition.y );
		// Example: row height 50, previous row 2 at 100, new item at 250 gives row 2 + round(150 /
		// 50) = 5.
		int nRow = m_nSelectedRow + Mathf.RoundToInt( ( fPosY - m_fSelectedPosY ) / m_fItemHeight );
		m_fSelectedPosY = fPosY;
		ScrollToRow( nRow );
	}

	/// <summary>
	/// セットアップ（選択中のアイテムの位置・行と、行の高さ・行数）
	/// </summary>
	public void Setup( float fSelectedPosY, int nSelectedRow, float fItemHeight, int nRowCount )
	{
		m_fSelectedPosY	= fSelectedPosY;
		m_fItemHeight	= fItemHeight;
		m_nRowCount		= nRowCount;
		m_cSelectedObj	= ( EventSystem.current != null ) ? EventSystem.current.currentSelectedGameObject : null;
		ScrollToRow( nSelectedRow );
	}

	/// <summary>
	/// 指定行が表示範囲に入るようにスクロール
	/// </summary>
	private void ScrollToRow( int nRow )
	{
		m_nSelectedRow = Mathf.Clamp( nRow, 0, Mathf.Max( 0, m_nRowCount - 1 ) );

		RectTransform cViewport = m_cScrollRect.viewport;
		if( cViewport == null )
		{
			cViewport = m_cScrollRect.transform as RectTransform;
		}

		float fViewHeight		= cViewport.rect.height;
		float fScrollHeight		= m_nRowCount * m_fItemHeight - fViewHeight;
		if( fScrollHeight <= 0.0f )
		{
			// 全部見えているので先頭
			m_cScrollRect.verticalNormalizedPosition = 1.0f;
			return;
		}

		// 表示中の上端（コンテンツ上端からの距離）
		float fOffset	= ( 1.0f - m_cScrollRect.verticalNormalizedPosition ) * fScrollHeight;
		float fTop		= m_nSelectedRow * m_fItemHeight;
		float fBottom	= fTop + m_fItemHeight;
		if( fTop < fOffset )
		{
			fOffset = fTop;
		}
		else if( fBottom > fOffset + fViewHeight )
		{
			fOffset = fBottom - fViewHeight;
		}

		m_cScrollRect.verticalNormalizedPosition = 1.0f - Mathf.Clamp01( fOffset / fScrollHeight );
	}
}
