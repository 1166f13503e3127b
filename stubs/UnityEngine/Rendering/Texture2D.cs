// Stands in for Unity's UnityEngine.Texture2D: real pixels (Color32) and PNG encoding; ReadPixels reads opaque black (nothing is drawn).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
	/// <summary>A texture with pixels kept in memory (row 0 at the bottom, as Unity has it).</summary>
	public class Texture2D : Texture
	{
		private Color32[] m_Pixels;

		/// <summary>A blank 2x2 texture (a placeholder asset).</summary>
		internal Texture2D() : this(2, 2)
		{
		}

		/// <summary>A transparent black texture of the size.</summary>
		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true)
		{
		}

		/// <summary>A transparent black texture of the size.</summary>
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			m_Pixels = new Color32[width * height];
		}

		/// <summary>All pixels, row by row from the bottom.</summary>
		public Color[] GetPixels()
		{
			return Array.ConvertAll(m_Pixels, c => (Color)c);
		}

		/// <summary>Sets all pixels.</summary>
		public void SetPixels(Color[] colors)
		{
			m_Pixels = Array.ConvertAll(colors, c => (Color32)c);
		}

		/// <summary>Copies a block of the screen or active RenderTexture to (destX, destY): nothing is drawn, so it reads opaque black.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			for (int y = destY; y < destY + (int)source.height && y < height; y++)
			{
				for (int x = destX; x < destX + (int)source.width && x < width; x++)
				{
					m_Pixels[y * width + x] = new Color32(0, 0, 0, 255);
				}
			}
		}

		/// <summary>Uploads the pixels: they are used in place.</summary>
		public void Apply()
		{
		}

		/// <summary>The texture as an 8-bit RGBA PNG file.</summary>
		public byte[] EncodeToPNG()
		{
			byte[] raw = new byte[height * (1 + width * 4)];
			int i = 0;
			for (int y = height - 1; y >= 0; y--)
			{
				raw[i++] = 0;
				for (int x = 0; x < width; x++)
				{
					Color32 c = m_Pixels[y * width + x];
					raw[i++] = c.r;
					raw[i++] = c.g;
					raw[i++] = c.b;
					raw[i++] = c.a;
				}
			}
			MemoryStream z = new MemoryStream();
			using (ZLibStream zs = new ZLibStream(z, CompressionLevel.Optimal, true))
			{
				zs.Write(raw, 0, raw.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			WriteBigEndian(header, 0, (uint)width);
			WriteBigEndian(header, 4, (uint)height);
			header[8] = 8;
			header[9] = 6;
			WriteChunk(png, "IHDR", header);
			WriteChunk(png, "IDAT", z.ToArray());
			WriteChunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		private static void WriteChunk(Stream s, string type, byte[] data)
		{
			byte[] buf = new byte[12 + data.Length];
			WriteBigEndian(buf, 0, (uint)data.Length);
			for (int i = 0; i < 4; i++)
			{
				buf[4 + i] = (byte)type[i];
			}
			Buffer.BlockCopy(data, 0, buf, 8, data.Length);
			WriteBigEndian(buf, 8 + data.Length, Crc32(buf, 4, 4 + data.Length));
			s.Write(buf, 0, buf.Length);
		}

		private static void WriteBigEndian(byte[] b, int at, uint v)
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		internal static uint Crc32(byte[] b, int start, int count)
		{
			uint crc = 0xFFFFFFFF;
			for (int i = start; i < start + count; i++)
			{
				crc ^= b[i];
				for (int k = 0; k < 8; k++)
				{
					crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
				}
			}
			return ~crc;
		}
	}
}
