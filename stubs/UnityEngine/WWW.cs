// Stand-in for the Unity engine: WWW, a real HTTP GET sent to HOP_SERVER (scheme and host replaced); offline without it.
using System;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW
	{
		internal static string server = string.IsNullOrEmpty(Environment.GetEnvironmentVariable("HOP_SERVER")) ? null : Environment.GetEnvironmentVariable("HOP_SERVER").TrimEnd('/');
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		int frame;
		public string error { get; private set; }
		public byte[] bytes { get; private set; } = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(bytes); } }
		public bool isDone { get { return Time.frameCount > frame; } }

		/// <summary>
		/// The request runs to completion, blocking, inside this constructor, unlike Unity's
		/// asynchronous download, and isDone turns true only on the next frame.
		/// </summary>
		public WWW(string url)
		{
			frame = Time.frameCount;
			if (server == null) { error = "Cannot resolve destination host"; return; }
			try
			{
				using (HttpResponseMessage r = client.GetAsync(server + new Uri(url).PathAndQuery).Result)
				{
					if (r.IsSuccessStatusCode) bytes = r.Content.ReadAsByteArrayAsync().Result;
					else error = (int)r.StatusCode + " " + r.ReasonPhrase;
				}
			}
			catch (Exception e) { error = e.GetBaseException().Message; }
		}

		// A PNG's size from its header; nothing else is decoded.
		public Texture2D texture
		{
			get
			{
				if (bytes.Length < 24 || bytes[1] != 'P' || bytes[2] != 'N' || bytes[3] != 'G') return null;
				return new Texture2D(bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19], bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23]);
			}
		}

		const string escaped = "@&;:<>=?\"'/\\!#%+$,{}|^[]`";
		public static string EscapeURL(string s)
		{
			StringBuilder b = new StringBuilder();
			foreach (byte c in Encoding.UTF8.GetBytes(s))
				if (c == ' ') b.Append('+');
				else if (c < 0x20 || c > 0x7e || escaped.IndexOf((char)c) >= 0) b.Append('%').Append(c.ToString("x2"));
				else b.Append((char)c);
			return b.ToString();
		}
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s.Replace('+', ' ')); }
	}
}
