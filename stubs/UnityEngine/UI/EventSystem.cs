// Stand-in for Unity (UnityEngine.UI): UnityEngine.EventSystems' UIBehaviour, EventSystem with its current selection, pointer event data and handler interfaces.
using System.Collections.Generic;

namespace UnityEngine.EventSystems
{
	/// <summary>UI コンポーネントの基底。メッセージはプレイヤーループが名前で呼ぶ</summary>
	public abstract class UIBehaviour : MonoBehaviour
	{
		protected virtual void Awake() { }
		protected virtual void OnEnable() { }
		protected virtual void OnDisable() { }

		public virtual bool IsActive() { return isActiveAndEnabled; }
	}

	/// <summary>current は最後に有効になった EventSystem。選択中のオブジェクトを覚える</summary>
	public class EventSystem : UIBehaviour
	{
		static readonly List<EventSystem> s_lstEnabled = new List<EventSystem>();
		GameObject m_cSelected;

		/// <summary>
		/// The last EventSystem to be enabled becomes current here, whereas Unity returns the first
		/// one enabled.
		/// </summary>
		public static EventSystem current { get { return s_lstEnabled.Count > 0 ? s_lstEnabled[s_lstEnabled.Count - 1] : null; } }
		public GameObject currentSelectedGameObject { get { return m_cSelected; } }

		/// <summary>
		/// The selection is only stored, and no deselect or select events are sent, unlike Unity.
		/// </summary>
		public void SetSelectedGameObject(GameObject selected) { m_cSelected = selected; }

		protected override void OnEnable()
		{
			s_lstEnabled.Remove(this);
			s_lstEnabled.Add(this);
		}
		protected override void OnDisable() { s_lstEnabled.Remove(this); }

		/// <summary>current のときだけ、同じオブジェクトの有効な入力モジュールを動かす</summary>
		protected virtual void Update()
		{
			if (current != this) return;
			foreach (var m in GetComponents<BaseInputModule>())
			{
				if (m.isActiveAndEnabled) { m.Process(); return; }
			}
		}
	}

	public class BaseEventData
	{
		protected readonly EventSystem m_EventSystem;
		public BaseEventData(EventSystem eventSystem) { m_EventSystem = eventSystem; }
	}

	public class PointerEventData : BaseEventData
	{
		public PointerEventData(EventSystem eventSystem) : base(eventSystem) { }

		public GameObject pointerPress { get; set; }
		public Vector2 position { get; set; }
	}

	public interface IEventSystemHandler { }
	public interface IPointerClickHandler : IEventSystemHandler { void OnPointerClick(PointerEventData eventData); }
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }
	public interface IPointerEnterHandler : IEventSystemHandler { void OnPointerEnter(PointerEventData eventData); }
	public interface IPointerExitHandler : IEventSystemHandler { void OnPointerExit(PointerEventData eventData); }
	public interface IDragHandler : IEventSystemHandler { void OnDrag(PointerEventData eventData); }
	public interface IEndDragHandler : IEventSystemHandler { void OnEndDrag(PointerEventData eventData); }
}
