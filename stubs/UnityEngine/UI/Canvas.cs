// Stand-in for Unity (UnityEngine.UI): Canvas, CanvasGroup (namespace UnityEngine), CanvasScaler, GraphicRaycaster and ScrollRect holding their settings, and RectTransformUtility with real maths.
using UnityEngine.EventSystems;

namespace UnityEngine
{
	[RequireComponent(typeof(RectTransform))]
	public sealed class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public float planeDistance { get; set; } = 100f;
		public string sortingLayerName { get; set; } = "Default";
	}

	public sealed class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
	}

	public sealed class RectTransformUtility
	{
		/// <summary>カメラ無し(オーバーレイ)はワールド座標がそのまま画面座標</summary>
		public static Vector2 WorldToScreenPoint(Camera cam, Vector3 worldPoint)
		{
			if (cam == null) return new Vector2(worldPoint.x, worldPoint.y);
			return cam.WorldToScreenPoint(worldPoint);
		}

		/// <summary>画面の点からの視線と rect の平面の交点を、rect のローカル座標で返す</summary>
		public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
		{
			localPoint = Vector2.zero;
			Vector3 vOrigin, vDir;
			if (cam == null)
			{
				vOrigin = new Vector3(screenPoint.x, screenPoint.y, -100f);
				vDir = Vector3.forward;
			}
			else
			{
				Ray ray = cam.ScreenPointToRay(screenPoint);
				vOrigin = ray.origin;
				vDir = ray.direction;
			}
			Vector3 vNormal = rect.rotation * Vector3.back;
			float fDot = Vector3.Dot(vDir, vNormal);
			if (Mathf.Approximately(fDot, 0f)) return false;
			float fEnter = Vector3.Dot(rect.position - vOrigin, vNormal) / fDot;
			if (fEnter <= 0f) return false;
			localPoint = rect.InverseTransformPoint(vOrigin + vDir * fEnter);
			return true;
		}
	}
}

namespace UnityEngine.UI
{
	/// <summary>
	/// This CanvasScaler changes no scale, unlike Unity, where it sets the canvas scale factor from
	/// the screen size.
	/// </summary>
	public class CanvasScaler : UIBehaviour { }
	public class GraphicRaycaster : UIBehaviour { }
	[RequireComponent(typeof(RectTransform))]
	public class ScrollRect : UIBehaviour
	{
		/// <summary>
		/// Content, viewport and position are only stored, and nothing scrolls the content, unlike
		/// Unity's ScrollRect.
		/// </summary>
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		/// <summary>縦のスクロール位置(0 が下端、1 が上端)</summary>
		public float verticalNormalizedPosition { get; set; } = 1f;
	}
}
