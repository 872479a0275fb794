// Part of the stand-in for the Unity engine: Texture and Texture2D, pixels held in memory, nothing drawn.
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine {
	public class Texture : Object {
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public enum TextureFormat { Alpha8 = 1, ARGB4444 = 2, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public sealed class Texture2D : Texture {
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) {}
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain) { resize(width, height); }

		void resize(int w, int h) {
			base.width = w;
			base.height = h;
			pixels = new Color[Math.Max(0, w * h)];
		}

		public Color GetPixel(int x, int y) {
			if (pixels.Length == 0) { return Color.clear; }
			// Out-of-range coordinates always clamp here, whereas Unity clamps or repeats them by
			// the texture's wrap mode, which is Repeat by default.
			x = Mathf.Clamp(x, 0, width - 1);
			y = Mathf.Clamp(y, 0, height - 1);
			return pixels[y * width + x];
		}
		public void SetPixel(int x, int y, Color color) {
			if (x >= 0 && y >= 0 && x < width && y < height) { pixels[y * width + x] = color; }
		}
		/// <summary>
		/// Unity uploads the pixels to the GPU here; this stub draws nothing, so the body is empty.
		/// </summary>
		public void Apply() {}

		/// <summary>Takes the size from PNG data; the pixels stay blank (nothing is drawn).</summary>
		public bool LoadImage(byte[] data) {
			if (data == null || data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') { return false; }
			resize(be(data, 16), be(data, 20));
			return true;
		}
		static int be(byte[] d, int i) { return d[i] << 24 | d[i + 1] << 16 | d[i + 2] << 8 | d[i + 3]; }

		/// <summary>The pixels as a PNG file (8-bit RGBA, rows from the top).</summary>
		public byte[] EncodeToPNG() {
			var raw = new MemoryStream();
			for (int y = height - 1; y >= 0; y--) {
				raw.WriteByte(0);
				for (int x = 0; x < width; x++) {
					Color32 c = pixels[y * width + x];
					raw.WriteByte(c.r); raw.WriteByte(c.g); raw.WriteByte(c.b); raw.WriteByte(c.a);
				}
			}
			var z = new MemoryStream();
			using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) { raw.WriteTo(zs); }
			var png = new MemoryStream();
			png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
			var ihdr = new byte[13];
			put(ihdr, 0, width);
			put(ihdr, 4, height);
			ihdr[8] = 8;
			ihdr[9] = 6;
			chunk(png, "IHDR", ihdr);
			chunk(png, "IDAT", z.ToArray());
			chunk(png, "IEND", new byte[0]);
			return png.ToArray();
		}
		static void put(byte[] d, int i, int v) { d[i] = (byte)(v >> 24); d[i + 1] = (byte)(v >> 16); d[i + 2] = (byte)(v >> 8); d[i + 3] = (byte)v; }
		static void chunk(Stream s, string type, byte[] data) {
			var head = new byte[8];
			put(head, 0, data.Length);
			for (int i = 0; i < 4; i++) { head[4 + i] = (byte)type[i]; }
			s.Write(head);
			s.Write(data);
			uint crc = 0xFFFFFFFF;
			for (int i = 4; i < 8 + data.Length; i++) {
				crc ^= i < 8 ? head[i] : data[i - 8];
				for (int k = 0; k < 8; k++) { crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1; }
			}
			var tail = new byte[4];
			put(tail, 0, (int)~crc);
			s.Write(tail);
		}
	}
}
