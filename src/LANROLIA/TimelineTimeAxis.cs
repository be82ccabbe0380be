/*
 * Draws the time axis of a timeline editor. It lays out one tick node for each 0.01 s of playable
 * time and keeps a current-time marker snapped to that 0.01 s grid. Pointer presses and drags move
 * the marker. A time maps to an x position as time × 100 × 10 × zoom rate, and
 * GetPlayableTimeFromPosition reverses that mapping. The instance that last ran Awake is kept in a
 * static field, so static callers can pass screen positions through it and read the selected time
 * and marker x from static fields.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace LANROLIA
{
	public class TimelineTimeAxis : MonoBehaviour, IPointerDownHandler, IDragHandler
	{
		[SerializeField]
		private RectTransform		m_cCurrentTimeTrans = null;
		[SerializeField]
		private RectTransform		m_cCurrentTimeParentTrans = null;
		[SerializeField]
		private RectTransform		m_cTimelineContentsTrans = null;
		[SerializeField]
		private RectTransform		m_cTimeNodeRootTrans = null;
		[SerializeField]
		private GameObject			m_cTimeNodeBase = null;
		[SerializeField]
		private RectTransform		m_cTrackContentsTrans = null;


		[SerializeField]
		private Scrollbar			m_cTimeHorizontalScrollbar = null;

		private static TimelineTimeAxis		s_cThis = null;
		/// <summary>
		/// Becomes true once Awake has run, and SetCurrentTimeFromPos does nothing until then.
		/// </summary>
		private static bool					s_bSelf = false;
		/// <summary>
		/// Marker x after the latest placement, read through GetCurrentTimePosX.
		/// </summary>
		private static float				s_fCurrentTimePosX = 0.0f;
		private static float				s_fSelectedTime = 0.0f;

		//----------------------------------------

		void Awake()
		{
			s_cThis = this;
			s_bSelf = s_cThis != null;
		}

		void Start()
		{
			m_cTimeNodeBase.SetActive(false);
		}

		/// <summary>
		/// Each frame the track contents take the timeline contents' x and keep their own y, so
		/// scrolling the time axis also scrolls the tracks sideways.
		/// </summary>
		void Update()
		{
			float fPosX = m_cTimelineContentsTrans.anchoredPosition.x;
			float fPosY = m_cTrackContentsTrans.anchoredPosition.y;
			var vPos = new Vector2(fPosX, fPosY);
			m_cTrackContentsTrans.anchoredPosition = vPos;
		}

		//----------------------------------------
		// プレイ可能時間の元にボタン幅を計算する
		public static float CalcPlayableTimeWidth(float fTime)
		{
			float fBaseLength = 100.0f;
			float fLength = fTime * fBaseLength;
			// For example, 1.5 s at zoom rate 1 gives 150 × 10 = 1500.
			float fRet = fLength * ( (10.0f * TimelinePlayableMenu.GetZoomRate()) );
			return fRet;
		}

		// RectTransform の PositionX からプレイ可能時間を返す
		public static float GetPlayableTimeFromPosition(float fRectTransPosX)
		{
			// This is the inverse of CalcPlayableTimeWidth, so 1500 at zoom 1 gives 1500 / 10 /
			// 100 = 1.5 s. Because of Abs, a negative position gives a positive time.
			float fRet = Mathf.Abs(fRectTransPosX) / ( (10.0f * TimelinePlayableMenu.GetZoomRate()) );
			fRet /= 100.0f;
			return fRet;
		}

		// プレイ可能時間のレイアウトを設定する
		public void SetPlayableTime(float fTime)
		{
			int nNum = (int)(fTime * 100);

			// The template node sits under the same root, so a matching layout has nNum tick nodes
			// plus one. If the count differs, every child except the template is destroyed and the
			// ticks are rebuilt.
			bool bCreate = m_cTimeNodeRootTrans.childCount != (nNum + 1);
			if(bCreate)
			{
				for(int i = 0; i < m_cTimeNodeRootTrans.childCount; i++)
				{
					if(m_cTimeNodeRootTrans.GetChild(i).name == m_cTimeNodeBase.name)
						continue;
					Destroy(m_cTimeNodeRootTrans.GetChild(i).gameObject);
				}
			}

			RectTransform cRectTrans = m_cTimeNodeBase.transform as RectTransform;
			float fWidth = (10.0f * TimelinePlayableMenu.GetZoomRate());
			float fHeight = cRectTrans.sizeDelta.y;
			cRectTrans.sizeDelta = new Vector2(fWidth, fHeight);

			// 100 units of margin are added past the last tick.
			float fTotalWidth = CalcPlayableTimeWidth(fTime) + 100.0f;
			float fTargetHeight = m_cTimelineContentsTrans.sizeDelta.y;
			m_cTimelineContentsTrans.sizeDelta = new Vector2(fTotalWidth, fTargetHeight);
			m_cTimeNodeRootTrans.sizeDelta = new Vector2(fTotalWidth, fTargetHeight);



			// テンプレートを非アクティブにしておく
			m_cTimeNodeBase.SetActive(false);
			RectTransform cNodeRT = m_cTimeNodeBase.transform as RectTransform;
			RectTransform cTimeTransBase = cNodeRT.Find("Text_Time") as RectTransform;
			RectTransform cLineTransBase = cNodeRT.Find("Text_Line") as RectTransform;

			// When existing nodes are reused, ticks are taken from child index 1, which assumes
			// the template is child 0.
			int i_ = 1;
			float fScrollRate = TimelinePlayableMenu.GetZoomRate();
			for(double dValue = 0.01f; dValue <= fTime; dValue += 0.01f)
			{
				GameObject cNode = null;

				if(!bCreate)
				{
					cNode = m_cTimeNodeRootTrans.GetChild(i_).gameObject;
				}
				else
				{
					cNode = GameObject.Instantiate(m_cTimeNodeBase, m_cTimeNodeRootTrans) as GameObject;
					cNode.name = dValue.ToString("0.00");
				}
				RectTransform cRT = cNode.transform as RectTransform;
				RectTransform cTimeTrans = cRT.Find("Text_Time") as RectTransform;
				RectTransform cLineTrans = cRT.Find("Text_Line") as RectTransform;

				cRT.sizeDelta = new Vector2(fWidth, fHeight);

				Text cText = cTimeTrans.GetComponent<Text>();
				cText.text = dValue.ToString("0.00");

				// 視覚化用
				double dMod = 0.1f;
				// Every tenth tick (each 0.1 s) keeps the template's label and line positions. The
				// ticks in between are moved 10 units lower, and their labels show only when the
				// zoom rate is at least 3.2.
				if(i_ % (int)System.Math.Round(dMod * 100) != 0)
				{
					cTimeTrans.anchoredPosition = new Vector2(cTimeTransBase.anchoredPosition.x, cTimeTransBase.anchoredPosition.y - 10.0f);
					cLineTrans.anchoredPosition = new Vector2(cLineTransBase.anchoredPosition.x, cLineTransBase.anchoredPosition.y - 10.0f);
					if (fScrollRate >= 3.2f)
					{
						cText.enabled = true;
					}
					else
					{
						cText.enabled = false;
					}
				}
				cNode.SetActive(true);
				i_++;
			}

			// The scrollbar is reset and the stored selected time is applied again, so the marker
			// moves to the new scale.
			m_cTimeHorizontalScrollbar.value = 0.0f;
			SetPlayingTime(s_fSelectedTime);
		}



		//----------------------------------------
		// インスペクタから呼ばれる
		public void SetPlayingTime(float fTime)
		{
			s_fSelectedTime = fTime;
			// 座標設定
			float fWidth = CalcPlayableTimeWidth(fTime);
			float fY = m_cCurrentTimeTrans.anchoredPosition.y;

			// The width is snapped to the 0.01 s grid before it is used as the marker x.
			fWidth = CalcSpecifyTimePosition(fWidth);
			m_cCurrentTimeTrans.anchoredPosition = new Vector2(fWidth, fY);
			s_fCurrentTimePosX = fWidth;

			// 画面に収まってるかスクロール処理
			bool bScroll = s_fCurrentTimePosX >= 500.0f;
			if(!bScroll)
			{
				fY = m_cTimelineContentsTrans.anchoredPosition.y;
				m_cTimelineContentsTrans.anchoredPosition = new Vector2(0.0f, fY);
			}
			else
			{
				float fTWidth = CalcPlayableTimeWidth(TimelinePlayableMenu.GetPlayableTime());
				if(m_cTimeHorizontalScrollbar.value < 1.0f)
				{
					float fParam = s_fCurrentTimePosX - 500.0f;
					fY = m_cTimelineContentsTrans.anchoredPosition.y;
					m_cTimelineContentsTrans.anchoredPosition = new Vector2(-fParam, fY);
				}
			}
		}



		//----------------------------------------
		// マウス押した直後に呼ばれる
		public void OnPointerDown(PointerEventData eventData)
		{
			Vector3 vPos = eventData.position;
			SetCurrentTimeFromPos(ref vPos);
			TimelineTrackAxis.ReleaseFocus();
		}

		//----------------------------------------
		// ドラッグ中に呼ばれる
		public void OnDrag(PointerEventData eventData)
		{
			// A drag runs the same path as a press, so the marker follows the pointer.
			OnPointerDown(eventData);
		}
		
		//----------------------------------------
		// スクリーン座標を指定することでカレントタイムの座標を設定する
		public static void SetCurrentTimeFromPos(ref Vector3 vWorldPos)
		{
			if(s_bSelf)
			{
				s_cThis.SetCurrentTimeFromPos_Inner(ref vWorldPos);
			}
		}

		//----------------------------------------
		// 指定桁数で四捨五入を行う
		private static double ToRoundDown(double dValue, int nDigits)
		{
			double dBase = System.Math.Pow(10, nDigits);
			// Rounds half away from zero at nDigits decimals. For example, 0.125 with 2 digits
			// becomes 12.5, then 13, then 0.13.
			return System.Math.Round(dValue * dBase, System.MidpointRounding.AwayFromZero) / dBase;
		}
		
		//----------------------------------------
		// 0.01秒単位の位置にカレントタイムを持っていく
		public static float CalcSpecifyTimePosition(float fPosX)
		{
			// Converts a position to a time, rounds it to 0.01 s and converts it back. At zoom 1,
			// x = 1234 becomes 1.234 s, then 1.23 s, then 1230.
			float fTime = TimelineTimeAxis.GetPlayableTimeFromPosition(fPosX);
			fTime = (float)ToRoundDown((double)fTime, 2);
			return TimelineTimeAxis.CalcPlayableTimeWidth(fTime);
		}

		//----------------------------------------
		// 0.01秒単位の値を返す
		public static float CalcSpecifyTime(float fTime)
		{
			return (float)ToRoundDown((double)fTime, 2);
		}
		


		//----------------------------------------
		// スクリーン座標を指定することでカレントタイムの座標を設定する
		private void SetCurrentTimeFromPos_Inner(ref Vector3 vWorldPos)
		{
			// The marker's current local y is saved, so setting localPosition below changes only
			// x.
			float fY = m_cCurrentTimeTrans.localPosition.y;

			Camera cCamera = TimelineEditorManager.GetEditorCamera();
			Vector2 vLocal = Vector2.zero;
			// The screen point is turned into the marker parent's local space using the editor
			// camera.
			RectTransformUtility.ScreenPointToLocalPointInRectangle(m_cCurrentTimeParentTrans, vWorldPos, cCamera, out vLocal);

			float fX = TimelineTimeAxis.CalcSpecifyTimePosition(vLocal.x);

			// rectにワールド座標を渡してしまったので、一時的にY座標を保持しておく
			m_cCurrentTimeTrans.localPosition = new Vector2(fX, fY);
			// The selected time comes from the marker's anchoredPosition after the snapped
			// localPosition has been set.
			s_fSelectedTime = TimelineTimeAxis.GetPlayableTimeFromPosition(m_cCurrentTimeTrans.anchoredPosition.x);

			fY = m_cCurrentTimeTrans.anchoredPosition.y;
			// The marker is clamped: a point left of the origin gives time 0 at x = 0, and a time
			// past the playable length is held at the playable time and its width.
			if(m_cCurrentTimeTrans.anchoredPosition.x < 0.0f)
			{
				s_fSelectedTime = 0.0f;
				m_cCurrentTimeTrans.anchoredPosition = new Vector2(0.0f, fY);
			}
			else
			{
				float fPlayTime = TimelinePlayableMenu.GetPlayableTime();
				if(s_fSelectedTime >= fPlayTime)
				{
					s_fSelectedTime = fPlayTime;
					float fWidth = TimelineTimeAxis.CalcPlayableTimeWidth(TimelinePlayableMenu.GetPlayableTime());
					m_cCurrentTimeTrans.anchoredPosition = new Vector2(fWidth, fY);

				}
			}
			// The cached x is updated only after clamping, so it always matches where the marker
			// ends up.
			s_fCurrentTimePosX = m_cCurrentTimeTrans.anchoredPosition.x;
		}

		//----------------------------------------
		// 再生時間を返す
		public static float GetSelectedTime()
		{
			return s_fSelectedTime;
		}

		public static float GetCurrentTimePosX()
		{
			return s_fCurrentTimePosX;
		}
	}
}
