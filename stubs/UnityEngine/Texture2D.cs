// Stand-in for UnityEngine.Texture and Texture2D: the size, format and encoded image bytes as data.
// LoadImage reads the size from a PNG or JPEG header and EncodeToPNG/JPG give the held image back;
// nothing is decoded or drawn.
namespace UnityEngine
{
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5, RGBA4444 = 13 }

	public class Texture : Object
	{
		public virtual int width { get; set; }
		public virtual int height { get; set; }
	}

	public class Texture2D : Texture
	{
		internal byte[] encoded;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, true) { }
		public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
		{
			this.width = width;
			this.height = height;
			format = textureFormat;
		}

		public TextureFormat format { get; private set; }

		public bool LoadImage(byte[] data)
		{
			if (data == null || data.Length < 24) return false;
			if (data[0] == 0x89 && data[1] == (byte)'P' && data[2] == (byte)'N' && data[3] == (byte)'G')
			{
				width = BigEndian(data, 16);
				height = BigEndian(data, 20);
			}
			else if (data[0] == 0xFF && data[1] == 0xD8)
			{
				int i = 2;
				while (i + 9 < data.Length && data[i] == 0xFF)
				{
					byte marker = data[i + 1];
					int length = (data[i + 2] << 8) | data[i + 3];
					if (marker >= 0xC0 && marker <= 0xC3)
					{
						height = (data[i + 5] << 8) | data[i + 6];
						width = (data[i + 7] << 8) | data[i + 8];
						break;
					}
					i += 2 + length;
				}
			}
			else return false;
			encoded = data;
			format = TextureFormat.RGBA32;
			return true;
		}

		public void Apply() { }

		/// <summary>Reads the active render texture's (or the screen's) pixels in the rectangle into this
		/// texture at (x, y): the rectangle must lie inside both; no pixels are held, so the image is blank.</summary>
		public void ReadPixels(Rect source, int destX, int destY)
		{
			int w = RenderTexture.active != null ? RenderTexture.active.width : Screen.width;
			int h = RenderTexture.active != null ? RenderTexture.active.height : Screen.height;
			if (source.x < 0 || source.y < 0 || source.xMax > w || source.yMax > h || destX + source.width > width || destY + source.height > height)
				throw new System.ArgumentException("Trying to read pixel out of bounds");
			encoded = null;
		}

		/// <summary>The held image when it is a PNG; the stand-in decodes nothing, so it gives null for any other.</summary>
		public byte[] EncodeToPNG() { return encoded != null && encoded[0] == 0x89 ? (byte[])encoded.Clone() : null; }
		/// <summary>The held image when it is a JPEG, otherwise null.</summary>
		public byte[] EncodeToJPG() { return encoded != null && encoded[0] == 0xFF ? (byte[])encoded.Clone() : null; }

		static int BigEndian(byte[] d, int i) { return (d[i] << 24) | (d[i + 1] << 16) | (d[i + 2] << 8) | d[i + 3]; }
	}
}
