// Stand-in for Unity (UnityEngine.UI): Selectable with navigation and selection through the EventSystem, Button, Scrollbar and InputField.
using System;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
	/// <summary>選択の移動先(Explicit のとき selectOn... を使う)</summary>
	public struct Navigation
	{
		public enum Mode { None = 0, Horizontal = 1, Vertical = 2, Automatic = 3, Explicit = 4 }

		public Mode mode { get; set; }
		public Selectable selectOnUp { get; set; }
		public Selectable selectOnDown { get; set; }
		public Selectable selectOnLeft { get; set; }
		public Selectable selectOnRight { get; set; }
	}

	public class Selectable : UIBehaviour, IPointerDownHandler
	{
		Graphic m_cTargetGraphic;

		public bool interactable { get; set; } = true;
		public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };
		public Image image { get { return m_cTargetGraphic as Image; } }

		/// <summary>Unity と同じく同じオブジェクトの Graphic を対象にする(プレハブの代わりのボタンは Image を持つ)</summary>
		protected override void Awake()
		{
			if (m_cTargetGraphic == null) m_cTargetGraphic = GetComponent<Graphic>() ?? GetComponent<Image>();
		}

		/// <summary>現在の EventSystem で自分を選ぶ</summary>
		public virtual void Select()
		{
			if (EventSystem.current == null) return;
			EventSystem.current.SetSelectedGameObject(gameObject);
		}

		/// <summary>マウスで押されたら選ぶ</summary>
		public virtual void OnPointerDown(PointerEventData eventData)
		{
			if (interactable && navigation.mode != Navigation.Mode.None) Select();
		}
	}

	public class Button : Selectable, IPointerClickHandler
	{
		[Serializable]
		public class ButtonClickedEvent : UnityEvent { }

		public ButtonClickedEvent onClick { get; } = new ButtonClickedEvent();

		/// <summary>クリックで onClick を呼ぶ</summary>
		public virtual void OnPointerClick(PointerEventData eventData)
		{
			// Any mouse button can click here, and CanvasGroup interactability is not checked.
			// Unity's Button reacts only to the left button and honours CanvasGroup.
			if (IsActive() && interactable) onClick.Invoke();
		}
	}

	public class Scrollbar : Selectable
	{
		float m_fValue;

		/// <summary>
		/// The value is only clamped and stored, and no change event or handle movement follows,
		/// unlike Unity's Scrollbar.
		/// </summary>
		public float value { get { return m_fValue; } set { m_fValue = Mathf.Clamp01(value); } }
	}

	public class InputField : Selectable
	{
		[Serializable]
		public class SubmitEvent : UnityEvent<string> { }

		string m_strText = "";

		public string text { get { return m_strText; } set { m_strText = value ?? ""; } }
		/// <summary>
		/// Nothing here edits text or invokes onEndEdit. Only code that calls the event itself
		/// reaches its listeners.
		/// </summary>
		public SubmitEvent onEndEdit { get; } = new SubmitEvent();
	}
}
