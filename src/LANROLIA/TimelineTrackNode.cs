/*
 * Handles one row of the track name column: Setup stores the track and the focus callback, caches
 * the row's Image and child Text, writes the track name and starts unfocused. A pointer press
 * reports the stored track through the callback, and SetFocus tints the row red when focused and
 * white otherwise.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace LANROLIA
{
	/// <summary>
	/// トラック一覧の1行（トラック名）
	/// </summary>
	public class TimelineTrackNode : MonoBehaviour, IPointerDownHandler
	{
		/// <summary>
		/// 選択されたときのイベント
		/// </summary>
		public delegate void OnFocus(TrackBaseData cTrack);

		private TrackBaseData m_cTrack = null;

		private OnFocus m_onFocus = null;

		private Image m_cImage = null;

		private Text m_cName = null;

		//------------------------------------------------------------------------------------------------------

		public void Setup(TrackBaseData cTrack, OnFocus onFocus)
		{
			m_cTrack = cTrack;
			m_onFocus = onFocus;
			m_cImage = GetComponent<Image>();
			m_cName = GetComponentInChildren<Text>();

			if (m_cName != null)
			{
				m_cName.text = cTrack.m_strTrackName;
			}

			// Each row starts unhighlighted; the owner decides focus afterwards.
			SetFocus(false);
		}

		/// <summary>
		/// 選択状態の切り換え
		/// </summary>
		public void SetFocus(bool bFocus)
		{
			if (m_cImage != null)
			{
				m_cImage.color = bFocus ? Color.red : Color.white;
			}
		}

		//------------------------------------------------------------------------------------------------------

		public void OnPointerDown(PointerEventData eventData)
		{
			// Setup must run first, since the callback is invoked without a null check.
			m_onFocus(m_cTrack);
		}
	}
}
