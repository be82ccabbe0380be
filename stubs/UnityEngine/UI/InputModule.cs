// Stand-in for Unity (UnityEngine.UI): UnityEngine.EventSystems' BaseInputModule and StandaloneInputModule sending mouse events to the UI under the pointer.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.UI;

namespace UnityEngine.EventSystems
{
	[RequireComponent(typeof(EventSystem))]
	public abstract class BaseInputModule : UIBehaviour
	{
		protected EventSystem eventSystem { get { return GetComponent<EventSystem>(); } }

		public abstract void Process();
	}

	/// <summary>
	/// マウス(入力スクリプトの Mouse0 と MouseX/MouseY)でポインターイベントを送る。
	/// マウスが動くかボタンが変わったフレームだけ UI を当たり判定する
	/// </summary>
	public class StandaloneInputModule : BaseInputModule
	{
		/// <summary>ドラッグとみなす移動量(ピクセル、Unity の既定)</summary>
		const float DRAG_THRESHOLD = 10f;

		PointerEventData m_cPointer;
		GameObject m_cEntered, m_cDrag;
		Vector2 m_vLastPos, m_vPressPos;
		bool m_bHasPos, m_bEligibleForClick, m_bDragging;

		/// <summary>
		/// Only pointer enter, exit, down, up, click, drag and end-drag are sent. Unlike Unity's
		/// StandaloneInputModule, there is no keyboard or pad navigation, submit, cancel, scroll,
		/// touch or begin-drag.
		/// </summary>
		public override void Process()
		{
			SendUpdateEventToSelectedObject();
			ProcessMouseEvent();
		}

		/// <summary>選択中のオブジェクトへの毎フレームの通知(IUpdateSelectedHandler を持つ型がゲームに無いので受け手は無い)</summary>
		protected bool SendUpdateEventToSelectedObject() { return false; }

		protected void ProcessMouseEvent()
		{
			Vector2 vPos = Input.mousePosition;
			bool bDown = Input.IsDown("Mouse0"), bUp = Input.IsUp("Mouse0");
			bool bMoved = vPos != m_vLastPos;
			if (!m_bHasPos) { m_bHasPos = true; bMoved = false; }
			m_vLastPos = vPos;
			if (!bMoved && !bDown && !bUp) return;

			if (m_cPointer == null) m_cPointer = new PointerEventData(eventSystem);
			var data = m_cPointer;
			data.position = vPos;
			GameObject goOver = UIEvents.Raycast(vPos);

			var goEnter = UIEvents.HandlerObject<IPointerEnterHandler>(goOver);
			if (goEnter != m_cEntered)
			{
				UIEvents.Execute<IPointerExitHandler>(m_cEntered, h => h.OnPointerExit(data));
				m_cEntered = goEnter;
				UIEvents.Execute<IPointerEnterHandler>(goEnter, h => h.OnPointerEnter(data));
			}

			if (bDown)
			{
				m_bEligibleForClick = true;
				m_bDragging = false;
				m_vPressPos = vPos;
				var cSelected = eventSystem.currentSelectedGameObject;
				if (cSelected != null && UIEvents.HandlerObject<Selectable>(goOver) != cSelected) eventSystem.SetSelectedGameObject(null);
				var goPress = UIEvents.HandlerObject<IPointerDownHandler>(goOver);
				UIEvents.Execute<IPointerDownHandler>(goPress, h => h.OnPointerDown(data));
				data.pointerPress = goPress ?? UIEvents.HandlerObject<IPointerClickHandler>(goOver);
				m_cDrag = UIEvents.HandlerObject<IDragHandler>(goOver);
			}
			else if (bMoved && m_cDrag != null && Input.IsHeld("Mouse0"))
			{
				if (!m_bDragging && (vPos - m_vPressPos).magnitude >= DRAG_THRESHOLD)
				{
					m_bDragging = true;
					if (data.pointerPress != m_cDrag)
					{
						UIEvents.Execute<IPointerUpHandler>(data.pointerPress, h => h.OnPointerUp(data));
						m_bEligibleForClick = false;
						data.pointerPress = null;
					}
				}
				if (m_bDragging) UIEvents.Execute<IDragHandler>(m_cDrag, h => h.OnDrag(data));
			}

			if (bUp)
			{
				var goPress = data.pointerPress;
				UIEvents.Execute<IPointerUpHandler>(goPress, h => h.OnPointerUp(data));
				if (goPress != null && m_bEligibleForClick && goPress == UIEvents.HandlerObject<IPointerClickHandler>(goOver))
				{
					UIEvents.Execute<IPointerClickHandler>(goPress, h => h.OnPointerClick(data));
				}
				m_bEligibleForClick = false;
				data.pointerPress = null;
				if (m_cDrag != null && m_bDragging) UIEvents.Execute<IEndDragHandler>(m_cDrag, h => h.OnEndDrag(data));
				m_bDragging = false;
				m_cDrag = null;
			}
		}
	}

	/// <summary>ExecuteEvents の代わり: 受け手探しと呼び出し、UI の当たり判定</summary>
	internal static class UIEvents
	{
		static List<T> Handlers<T>(GameObject go) where T : class
		{
			return go.GetComponents<Component>()
				.Where(c => c is T && (c is Behaviour ? ((Behaviour)c).isActiveAndEnabled : c.gameObject.activeInHierarchy))
				.Cast<T>().ToList();
		}

		/// <summary>go から親へたどり、T を持つ最初のオブジェクト</summary>
		internal static GameObject HandlerObject<T>(GameObject go) where T : class
		{
			for (var t = go != null ? go.transform : null; t != null; t = t.parent)
			{
				if (Handlers<T>(t.gameObject).Count > 0) return t.gameObject;
			}
			return null;
		}

		/// <summary>go の T を持つ全コンポーネントを呼ぶ(例外はログに出して続ける)</summary>
		internal static void Execute<T>(GameObject go, Action<T> call) where T : class
		{
			if (go == null) return;
			foreach (var h in Handlers<T>(go))
			{
				try { call(h); }
				catch (Exception ex) { PlayerLoop.ReportException(ex); }
			}
		}

		/// <summary>
		/// 画面の点の下にある Graphic のうち最前面のもの。
		/// 一番近い Canvas が有効で、有効な GraphicRaycaster を持つものだけ。階層で後のものが前
		/// </summary>
		internal static GameObject Raycast(Vector2 vPos)
		{
			GameObject goTop = null;
			List<int> lstTopKey = null;
			foreach (var g in Object.FindObjectsOfType<Graphic>())
			{
				var rt = g.rectTransform;
				var cCanvas = g.GetComponentInParent<Canvas>();
				if (rt == null || cCanvas == null || !cCanvas.enabled) continue;
				var cRaycaster = cCanvas.GetComponent<GraphicRaycaster>();
				if (cRaycaster == null || !cRaycaster.enabled) continue;
				Vector2 vLocal;
				if (!RectTransformUtility.ScreenPointToLocalPointInRectangle(rt, vPos, cCanvas.worldCamera, out vLocal)) continue;
				if (Mathf.Abs(vLocal.x) > rt.sizeDelta.x * 0.5f || Mathf.Abs(vLocal.y) > rt.sizeDelta.y * 0.5f) continue;
				var lstKey = HierarchyKey(g.transform);
				if (goTop == null || CompareKey(lstKey, lstTopKey) > 0)
				{
					goTop = g.gameObject;
					lstTopKey = lstKey;
				}
			}
			return goTop;
		}

		/// <summary>描画順の鍵: ルートの作成順、続いて各階層の兄弟順</summary>
		static List<int> HierarchyKey(Transform t)
		{
			var lst = new List<int>();
			for (; t.parent != null; t = t.parent) lst.Insert(0, t.GetSiblingIndex());
			lst.Insert(0, -t.GetInstanceID());
			return lst;
		}
		static int CompareKey(List<int> a, List<int> b)
		{
			for (int i = 0; i < a.Count && i < b.Count; i++)
			{
				if (a[i] != b[i]) return a[i].CompareTo(b[i]);
			}
			return a.Count.CompareTo(b.Count);
		}
	}
}
