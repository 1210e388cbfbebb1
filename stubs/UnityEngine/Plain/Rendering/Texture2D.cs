// Stand-in for Unity's UnityEngine.Texture2D (engine host): keeps a pixel array and writes it as PNG; LoadImage reads only the image size.
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>A 2D texture with readable pixels.</summary>
	public class Texture2D : Texture
	{
		private Color[] m_Pixels;

		/// <summary>A texture of a size, all clear black.</summary>
		public Texture2D(int a_Width, int a_Height) { Resize(a_Width, a_Height); }

		private void Resize(int a_Width, int a_Height)
		{
			m_Width = Mathf.Max(0, a_Width);
			m_Height = Mathf.Max(0, a_Height);
			m_Pixels = new Color[m_Width * m_Height];
		}

		/// <summary>The colour of a pixel (coordinates clamp to the edge).</summary>
		public Color GetPixel(int a_X, int a_Y)
		{
			if (m_Pixels.Length == 0)
				return default;
			return m_Pixels[Mathf.Clamp(a_Y, 0, m_Height - 1) * m_Width + Mathf.Clamp(a_X, 0, m_Width - 1)];
		}

		/// <summary>Sets the colour of a pixel (outside ones are ignored).</summary>
		public void SetPixel(int a_X, int a_Y, Color a_Color)
		{
			if (a_X >= 0 && a_Y >= 0 && a_X < m_Width && a_Y < m_Height)
				m_Pixels[a_Y * m_Width + a_X] = a_Color;
		}

		/// <summary>Anisotropic filtering level (kept only).</summary>
		public int anisoLevel { get; set; } = 1;

		/// <summary>Packs textures into this one in rows (scaled down to fit the largest size) and gives each one's place in 0..1.</summary>
		public Rect[] PackTextures(Texture2D[] a_Textures, int a_Padding, int a_MaximumAtlasSize = 2048, bool a_MakeNoLongerReadable = false)
		{
			int n = a_Textures.Length;
			int[] x = new int[n], y = new int[n];
			int rowX = 0, rowY = 0, rowH = 0, w = 0, h = 0;
			for (int i = 0; i < n; i++)
			{
				Texture2D t = a_Textures[i];
				int tw = t != null ? t.width : 0, th = t != null ? t.height : 0;
				if (rowX > 0 && rowX + tw > a_MaximumAtlasSize)
				{
					rowY += rowH + a_Padding;
					rowX = 0;
					rowH = 0;
				}
				x[i] = rowX;
				y[i] = rowY;
				rowX += tw + a_Padding;
				rowH = Mathf.Max(rowH, th);
				w = Mathf.Max(w, x[i] + tw);
				h = Mathf.Max(h, rowY + th);
			}
			float scale = Mathf.Min(1f, (float)a_MaximumAtlasSize / Mathf.Max(1, Mathf.Max(w, h)));
			Resize(Mathf.Max(1, Mathf.CeilToInt(w * scale)), Mathf.Max(1, Mathf.CeilToInt(h * scale)));
			Rect[] rects = new Rect[n];
			for (int i = 0; i < n; i++)
			{
				Texture2D t = a_Textures[i];
				int tw = t != null ? t.width : 0, th = t != null ? t.height : 0;
				rects[i] = new Rect(x[i] * scale / m_Width, y[i] * scale / m_Height, tw * scale / m_Width, th * scale / m_Height);
				for (int py = 0; py < th * scale; py++)
				{
					for (int px = 0; px < tw * scale; px++)
						SetPixel((int)(x[i] * scale) + px, (int)(y[i] * scale) + py, t.GetPixel((int)(px / scale), (int)(py / scale)));
				}
			}
			return rects;
		}

		/// <summary>Would upload the pixels: nothing to do.</summary>
		public void Apply(bool a_UpdateMipmaps = true, bool a_MakeNoLongerReadable = false) { }

		/// <summary>Takes the size of PNG or JPEG data (pixels are not decoded: they stay clear black); false for other data.</summary>
		public bool LoadImage(byte[] a_Data)
		{
			if (a_Data == null || a_Data.Length < 24)
				return false;
			if (a_Data[0] == 137 && a_Data[1] == 80 && a_Data[2] == 78 && a_Data[3] == 71)
			{
				Resize(ReadInt(a_Data, 16, 4), ReadInt(a_Data, 20, 4));
				return true;
			}
			// JPEG: walk the segments to a start-of-frame marker (C0..CF but not C4, C8, CC).
			for (int i = 2; a_Data[0] == 0xFF && a_Data[1] == 0xD8 && i + 9 < a_Data.Length && a_Data[i] == 0xFF; i += 2 + ReadInt(a_Data, i + 2, 2))
			{
				byte m = a_Data[i + 1];
				if (m >= 0xC0 && m <= 0xCF && m != 0xC4 && m != 0xC8 && m != 0xCC)
				{
					Resize(ReadInt(a_Data, i + 7, 2), ReadInt(a_Data, i + 5, 2));
					return true;
				}
			}
			return false;
		}

		private static int ReadInt(byte[] a_Data, int a_At, int a_Count)
		{
			int v = 0;
			for (int k = 0; k < a_Count; k++)
				v = (v << 8) | a_Data[a_At + k];
			return v;
		}

		/// <summary>The pixels as an 8-bit RGBA PNG file (top row first, as images are stored).</summary>
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[m_Height * (m_Width * 4 + 1)];
			int i = 0;
			for (int y = m_Height - 1; y >= 0; y--)
			{
				raw[i++] = 0;
				for (int x = 0; x < m_Width; x++)
				{
					Color c = m_Pixels[y * m_Width + x];
					raw[i++] = ToByte(c.r);
					raw[i++] = ToByte(c.g);
					raw[i++] = ToByte(c.b);
					raw[i++] = ToByte(c.a);
				}
			}
			MemoryStream zipped = new MemoryStream();
			using (ZLibStream z = new ZLibStream(zipped, CompressionLevel.Optimal, true))
				z.Write(raw, 0, raw.Length);
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			PutInt(header, 0, (uint)m_Width);
			PutInt(header, 4, (uint)m_Height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", zipped.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static byte ToByte(float a_Value) { return (byte)Mathf.Clamp(Mathf.RoundToInt(a_Value * 255f), 0, 255); }

		private static void PutInt(byte[] a_Buffer, int a_At, uint a_Value)
		{
			for (int k = 0; k < 4; k++)
				a_Buffer[a_At + k] = (byte)(a_Value >> (24 - 8 * k));
		}

		private static void WriteChunk(Stream a_Out, string a_Type, byte[] a_Data)
		{
			byte[] body = new byte[a_Data.Length + 4];
			for (int k = 0; k < 4; k++)
				body[k] = (byte)a_Type[k];
			a_Data.CopyTo(body, 4);
			uint crc = 0xFFFFFFFFu;
			foreach (byte b in body)
			{
				crc ^= b;
				for (int k = 0; k < 8; k++)
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320u : crc >> 1;
			}
			byte[] word = new byte[4];
			PutInt(word, 0, (uint)a_Data.Length);
			a_Out.Write(word, 0, 4);
			a_Out.Write(body, 0, body.Length);
			PutInt(word, 0, ~crc);
			a_Out.Write(word, 0, 4);
		}
	}
}
