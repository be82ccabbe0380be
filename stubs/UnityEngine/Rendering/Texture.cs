// Stand-in for Unity (UnityEngine): Texture, Texture2D (CPU pixels; the screen it reads is black as nothing is drawn; real PNG encoding), RenderTexture and Sprite.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 = 3, RGBA32 = 4 }
	public enum RenderTextureFormat { ARGB32 = 0 }

	public class Texture : Object
	{
		internal int m_nWidth, m_nHeight;
		protected Texture() { }
		public int width { get { return m_nWidth; } }
		public int height { get { return m_nHeight; } }
	}

	public class Texture2D : Texture
	{
		internal TextureFormat m_eFormat = TextureFormat.RGBA32;
		/// <summary>左下原点、行ごと</summary>
		internal Color32[] m_aPixels = new Color32[0];

		internal Texture2D() { }
		/// <summary>
		/// mipChain is ignored and only the full-size pixel level is kept in this stub. Unity
		/// allocates the mipmap levels when mipChain is true.
		/// </summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			m_nWidth = width;
			m_nHeight = height;
			m_eFormat = textureFormat;
			m_aPixels = new Color32[width * height];
		}

		/// <summary>画面(何も描かれないので黒)から source の範囲を (destX, destY) へ写す</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			var cBlack = new Color32(0, 0, 0, 255);
			int nW = (int)source.width, nH = (int)source.height;
			for (int y = 0; y < nH; y++)
			{
				int ty = destY + y;
				if (ty < 0 || ty >= m_nHeight) continue;
				for (int x = 0; x < nW; x++)
				{
					int tx = destX + x;
					if (tx >= 0 && tx < m_nWidth) m_aPixels[ty * m_nWidth + tx] = cBlack;
				}
			}
		}
		/// <summary>GPU への転送(描画しないので何もしない)</summary>
		public void Apply() { }

		internal override Object CloneAsset()
		{
			var c = (Texture2D)base.CloneAsset();
			c.m_aPixels = (Color32[])m_aPixels.Clone();
			return c;
		}
	}

	public static class ImageConversion
	{
		/// <summary>PNG(8bit、RGB24 は RGB、それ以外は RGBA)に符号化する</summary>
		public static byte[] EncodeToPNG(this Texture2D tex)
		{
			bool bAlpha = tex.m_eFormat != TextureFormat.RGB24;
			int nW = tex.width, nH = tex.height, nPix = bAlpha ? 4 : 3;
			var raw = new MemoryStream();
			for (int y = nH - 1; y >= 0; y--)
			{
				raw.WriteByte(0);
				for (int x = 0; x < nW; x++)
				{
					var c = tex.m_aPixels[y * nW + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b);
					if (bAlpha) raw.WriteByte(c.a);
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) raw.WriteTo(zs);

			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			var ihdr = new byte[13];
			WriteBE(ihdr, 0, (uint)nW);
			WriteBE(ihdr, 4, (uint)nH);
			ihdr[8] = 8;
			ihdr[9] = (byte)(bAlpha ? 6 : 2);
			WriteChunk(png, "IHDR", ihdr);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void WriteBE(byte[] a, int n, uint v)
		{
			a[n] = (byte)(v >> 24); a[n + 1] = (byte)(v >> 16); a[n + 2] = (byte)(v >> 8); a[n + 3] = (byte)v;
		}
		static void WriteChunk(Stream s, string strType, byte[] aData)
		{
			var a = new byte[4];
			WriteBE(a, 0, (uint)aData.Length);
			s.Write(a, 0, 4);
			var body = new byte[4 + aData.Length];
			for (int i = 0; i < 4; i++) body[i] = (byte)strType[i];
			Buffer.BlockCopy(aData, 0, body, 4, aData.Length);
			s.Write(body, 0, body.Length);
			WriteBE(a, 0, Crc32(body));
			s.Write(a, 0, 4);
		}
		static uint Crc32(byte[] a)
		{
			uint crc = 0xFFFFFFFF;
			foreach (byte b in a)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			return ~crc;
		}
	}

	public class RenderTexture : Texture
	{
		internal RenderTexture() { }
		/// <summary>
		/// depth and format are dropped in this stub. In Unity the new RenderTexture keeps them in
		/// its depth and format properties.
		/// </summary>
		public RenderTexture(int width, int height, int depth, RenderTextureFormat format)
		{
			m_nWidth = width;
			m_nHeight = height;
		}
	}

	public class Sprite : Object
	{
		internal Sprite() { }

		public Rect rect { get; private set; }

		/// <summary>テクスチャと pivot は描画にしか効かないので持たない</summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { rect = rect };
		}
	}
}
