// Stand-in for the Unity engine: WWW, fetching file:// and http(s):// URLs. The download is done
// in the constructor, so the object is done when a coroutine yields it and runs repeat exactly.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		readonly byte[] data;

		/// Null when the download succeeded, else what went wrong.
		public string error { get; }
		public bool isDone => true;

		public WWW(string url)
		{
			try
			{
				var uri = new Uri(url);
				if (uri.IsFile) data = File.ReadAllBytes(uri.LocalPath);
				else if (uri.Scheme == Uri.UriSchemeHttp || uri.Scheme == Uri.UriSchemeHttps)
				{
					using (HttpResponseMessage response = client.GetAsync(uri).GetAwaiter().GetResult())
					{
						if (response.IsSuccessStatusCode) data = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
						else error = (int)response.StatusCode + " " + response.ReasonPhrase;
					}
				}
				else error = "Unsupported URL";
			}
			catch (Exception e)
			{
				while (e.InnerException != null) e = e.InnerException;
				error = e.Message;
			}
			Debug.Log("WWW " + url + ": " + (error ?? data.Length + " bytes"));
		}

		public string text => data == null ? "" : Encoding.UTF8.GetString(data);

		/// A texture of the size the PNG or JPEG data gives; other data gives Unity's 8x8
		/// stand-in picture.
		public Texture2D texture
		{
			get
			{
				(int width, int height) = imageSize(data ?? new byte[0]);
				return new Texture2D(width, height);
			}
		}

		static (int, int) imageSize(byte[] d)
		{
			int be16(int at) => d[at] << 8 | d[at + 1];
			int be32(int at) => be16(at) << 16 | be16(at + 2);
			if (d.Length >= 24 && d[0] == 0x89 && d[1] == 'P' && d[2] == 'N' && d[3] == 'G' && d[12] == 'I' && d[13] == 'H' && d[14] == 'D' && d[15] == 'R')
				return (be32(16), be32(20));
			if (d.Length >= 4 && d[0] == 0xFF && d[1] == 0xD8)
			{
				// Walk the segments to the start-of-frame one, which holds the height then the width.
				for (int at = 2; at + 9 <= d.Length && d[at] == 0xFF; at += 2 + be16(at + 2))
				{
					int marker = d[at + 1];
					if (marker >= 0xC0 && marker <= 0xCF && marker != 0xC4 && marker != 0xC8 && marker != 0xCC)
						return (be16(at + 7), be16(at + 5));
				}
			}
			return (8, 8);
		}
	}
}
