// Stand-in for Unity's engine (WWW downloads), written for this project's scripts; not the real engine.
// The request is made in the constructor, so isDone is true at once. Only loopback addresses are contacted:
// other http hosts go to Host.ServerUrl (UNITY_SERVER) with the original host in the Host header, or end in
// the error "offline" when it is not set.
using System;
using System.IO;
using System.Net.Http;
using System.Text;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static readonly TimeSpan Timeout = TimeSpan.FromSeconds(3);

		readonly string address;
		byte[] data = new byte[0];
		string failure;

		public WWW(string url)
		{
			address = url;
			try { Fetch(); }
			catch (Exception e)
			{
				data = new byte[0];
				failure = e is OperationCanceledException ? "timeout" : e.Message;
			}
		}

		public bool isDone { get { return true; } }
		public string error { get { return failure; } }
		public byte[] bytes { get { return data; } }

		public string text
		{
			get
			{
				string s = Encoding.UTF8.GetString(data);
				return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
			}
		}

		public Texture2D texture
		{
			get
			{
				Texture2D t = new Texture2D(2, 2);
				t.LoadImage(data);
				return t;
			}
		}

		public void Dispose() { }

		void Fetch()
		{
			if (address == null) { failure = "no URL"; return; }
			if (address.StartsWith("file://", StringComparison.OrdinalIgnoreCase))
			{
				string path;
				Uri fileUri;
				if (Uri.TryCreate(address, UriKind.Absolute, out fileUri) && fileUri.IsFile) path = fileUri.LocalPath;
				else path = Uri.UnescapeDataString(address.Substring(7));
				if (!File.Exists(path)) { failure = "Couldn't open file " + path; return; }
				data = File.ReadAllBytes(path);
				return;
			}

			Uri uri;
			if (!Uri.TryCreate(address, UriKind.Absolute, out uri) || (uri.Scheme != "http" && uri.Scheme != "https"))
			{
				failure = "unsupported URL";
				return;
			}

			Uri target = uri;
			string hostHeader = null;
			if (!uri.IsLoopback)
			{
				string server = Host.ServerUrl;
				if (string.IsNullOrEmpty(server)) { failure = "offline"; return; }
				Uri baseUri;
				if (!Uri.TryCreate(server, UriKind.Absolute, out baseUri) || !baseUri.IsLoopback)
				{
					failure = "offline";
					return;
				}
				target = new Uri(baseUri.GetLeftPart(UriPartial.Authority) + baseUri.AbsolutePath.TrimEnd('/') + uri.PathAndQuery);
				hostHeader = uri.IsDefaultPort ? uri.Host : uri.Host + ":" + uri.Port;
			}

			HttpClientHandler handler = new HttpClientHandler();
			handler.UseProxy = false;
			handler.AllowAutoRedirect = false;
			using (HttpClient client = new HttpClient(handler))
			{
				client.Timeout = Timeout;
				HttpRequestMessage request = new HttpRequestMessage(HttpMethod.Get, target);
				if (hostHeader != null) request.Headers.Host = hostHeader;
				using (HttpResponseMessage response = client.Send(request))
				{
					using (MemoryStream ms = new MemoryStream())
					{
						response.Content.ReadAsStream().CopyTo(ms);
						data = ms.ToArray();
					}
					int code = (int)response.StatusCode;
					if (code >= 400) failure = code + " " + response.ReasonPhrase;
				}
			}
		}
	}
}
