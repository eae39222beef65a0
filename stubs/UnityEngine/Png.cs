// Stand-in for the Unity engine: the PNG file format as far as blank images and their size go.
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
	/// <summary>
	/// Builds fully transparent PNG images and reads width and height back from the header bytes at
	/// offsets 16 and 20. Chunk frames each chunk with its length, type and a CRC-32 over type and
	/// data.
	/// </summary>
	internal static class Png
	{
		public static int Width(byte[] png) { return BigEndian(png, 16); }
		public static int Height(byte[] png) { return BigEndian(png, 20); }

		static int BigEndian(byte[] b, int i) { return b.Length < i + 4 ? 0 : b[i] << 24 | b[i + 1] << 16 | b[i + 2] << 8 | b[i + 3]; }

		// A fully transparent RGBA image.
		public static byte[] Blank(int width, int height)
		{
			MemoryStream raw = new MemoryStream();
			using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
			{
				byte[] row = new byte[1 + width * 4];
				for (int y = 0; y < height; y++) z.Write(row, 0, row.Length);
			}
			MemoryStream png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
			byte[] header = new byte[13];
			Put(header, 0, width);
			Put(header, 4, height);
			header[8] = 8;
			header[9] = 6;
			Chunk(png, "IHDR", header);
			Chunk(png, "IDAT", raw.ToArray());
			Chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}

		static void Put(byte[] b, int i, int v) { b[i] = (byte)(v >> 24); b[i + 1] = (byte)(v >> 16); b[i + 2] = (byte)(v >> 8); b[i + 3] = (byte)v; }

		static void Chunk(Stream s, string type, byte[] data)
		{
			byte[] head = new byte[8];
			Put(head, 0, data.Length);
			Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
			s.Write(head, 0, 8);
			s.Write(data, 0, data.Length);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++)
			{
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
			}
			byte[] tail = new byte[4];
			Put(tail, 0, (int)~crc);
			s.Write(tail, 0, 4);
		}
	}
}
