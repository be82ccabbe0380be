// Stand-in for Unity (UnityEngine): Camera with real view/projection maths (nothing is drawn), Light, Graphics and QualitySettings holding their settings.
using System;
using System.Linq;

namespace UnityEngine.Rendering
{
	public enum GraphicsTier { Tier2 = 1, Tier3 = 2 }
}

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float nearClipPlane { get; set; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public bool orthographic { get; set; }
		public float orthographicSize { get; set; } = 5f;
		public RenderTexture targetTexture { get; set; }

		/// <summary>タグ "MainCamera" の有効な最初のカメラ(無ければ null)</summary>
		public static Camera main
		{
			get { return allCameras.FirstOrDefault(c => c.gameObject.tag == "MainCamera"); }
		}
		/// <summary>有効なカメラすべて</summary>
		public static Camera[] allCameras { get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().ToArray(); } }
		public static int allCamerasCount { get { return allCameras.Length; } }

		/// <summary>
		/// pixelWidth, pixelHeight and aspect are private and read-only here, while in Unity they
		/// are public and aspect can be set.
		/// </summary>
		int pixelWidth { get { return targetTexture != null ? targetTexture.width : Screen.width; } }
		int pixelHeight { get { return targetTexture != null ? targetTexture.height : Screen.height; } }
		float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

		/// <summary>ワールド→カメラ空間(OpenGL 式: 前方が -Z)</summary>
		public Matrix4x4 worldToCameraMatrix
		{
			// This matrix is only computed from the transform, whereas Unity also lets
			// worldToCameraMatrix be assigned to override it.
			get
			{
				var m = Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).inverse;
				m.m20 = -m.m20; m.m21 = -m.m21; m.m22 = -m.m22; m.m23 = -m.m23;
				return m;
			}
		}
		/// <summary>
		/// This matrix is also only computed, while Unity's projectionMatrix can be assigned as
		/// well.
		/// </summary>
		public Matrix4x4 projectionMatrix
		{
			get
			{
				if (!orthographic) return Matrix4x4.Perspective(fieldOfView, aspect, nearClipPlane, farClipPlane);
				float fH = orthographicSize, fW = orthographicSize * aspect, fN = nearClipPlane, fF = farClipPlane;
				return new Matrix4x4
				{
					m00 = 1f / fW,
					m11 = 1f / fH,
					m22 = -2f / (fF - fN),
					m23 = -(fF + fN) / (fF - fN),
					m33 = 1f,
				};
			}
		}

		/// <summary>描画(何も描かない)</summary>
		public void Render() { }

		/// <summary>ビューポート座標(0..1)。z はカメラからの距離</summary>
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			var v = worldToCameraMatrix.MultiplyPoint3x4(position);
			var clip = projectionMatrix * new Vector4(v.x, v.y, v.z, 1f);
			if (clip.w == 0f) return new Vector3(0.5f, 0.5f, -v.z);
			return new Vector3((clip.x / clip.w + 1f) * 0.5f, (clip.y / clip.w + 1f) * 0.5f, -v.z);
		}
		/// <summary>スクリーン座標(ピクセル)。z はカメラからの距離</summary>
		public Vector3 WorldToScreenPoint(Vector3 position)
		{
			var p = WorldToViewportPoint(position);
			return new Vector3(p.x * pixelWidth, p.y * pixelHeight, p.z);
		}
		/// <summary>スクリーン座標(z はカメラからの距離)をワールドへ</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position)
		{
			float fX = position.x / pixelWidth * 2f - 1f;
			float fY = position.y / pixelHeight * 2f - 1f;
			float fHalfH = orthographic ? orthographicSize : position.z * (float)Math.Tan(fieldOfView * Mathf.Deg2Rad * 0.5f);
			var vLocal = new Vector3(fX * fHalfH * aspect, fY * fHalfH, position.z);
			return Matrix4x4.TRS(transform.position, transform.rotation, Vector3.one).MultiplyPoint3x4(vLocal);
		}
		/// <summary>スクリーン座標を通る、ニアクリップ面からの光線</summary>
		public Ray ScreenPointToRay(Vector3 position)
		{
			var vNear = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
			var vFar = ScreenToWorldPoint(new Vector3(position.x, position.y, farClipPlane));
			return new Ray(vNear, vFar - vNear);
		}
	}

	/// <summary>
	/// This Light carries none of Unity's settings, such as intensity or color.
	/// </summary>
	public class Light : Behaviour { }

	public static class Graphics
	{
		public static Rendering.GraphicsTier activeTier { get; set; } = Rendering.GraphicsTier.Tier3;
	}

	public static class QualitySettings
	{
		public static float shadowDistance { get; set; } = 150f;
	}
}
