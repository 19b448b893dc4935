// Stand-in for Unity's textures and WWW (not rebuilt): a texture keeps its PNG bytes and size, no pixels.
using System;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum TextureFormat { RGB24 }

	public class Texture
	{
		public string name;
		public int width;
		public int height;

		public override string ToString()
		{
			return name + " (" + width + "x" + height + ")";
		}
	}

	public class Texture2D : Texture
	{
		byte[] png;

		public Texture2D(int width, int height, TextureFormat format = TextureFormat.RGB24, bool mipmap = true)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>Takes PNG bytes; the size comes from the PNG header.</summary>
		public bool LoadImage(byte[] data)
		{
			byte[] signature = { 137, 80, 78, 71, 13, 10, 26, 10 };
			if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(signature))
				return false;
			png = data;
			width = (data[16] << 24) | (data[17] << 16) | (data[18] << 8) | data[19];
			height = (data[20] << 24) | (data[21] << 16) | (data[22] << 8) | data[23];
			return true;
		}

		public byte[] EncodeToPNG()
		{
			return png;
		}
	}

	/// <summary>Loads a file: or http: URL; a coroutine that yields it resumes once it is loaded.</summary>
	public class WWW
	{
		static readonly HttpClient client = new HttpClient();
		readonly Task<byte[]> load;

		public WWW(string url)
		{
			Uri uri = new Uri(url);
			load = uri.IsFile ? Task.FromResult(File.ReadAllBytes(uri.LocalPath)) : client.GetByteArrayAsync(uri);
		}

		public bool isDone
		{
			get { return load.IsCompleted; }
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				return load.IsCompletedSuccessfully && t.LoadImage(load.Result) ? t : null;
			}
		}
	}
}
