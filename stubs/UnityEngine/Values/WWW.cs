// Stand-in for Unity's UnityEngine.WWW (engine host): http(s) through HttpClient and file URLs through File, in the background.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
	/// <summary>A download, as Unity's WWW: a coroutine waits on it until it is done; failures give an error string.</summary>
	public class WWW : CustomYieldInstruction, IDisposable
	{
		static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(60) };

		readonly string m_Url;
		readonly Task m_Task;
		volatile bool m_Done;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		Dictionary<string, string> m_Headers = new Dictionary<string, string>();
		Texture2D m_Texture;

		/// <summary>Starts a GET of a URL.</summary>
		public WWW(string a_url)
		{
			m_Url = a_url;
			m_Task = Task.Run(Fetch);
		}

		async Task Fetch()
		{
			try
			{
				Uri l_uri = new Uri(m_Url);
				if (l_uri.IsFile)
				{
					m_Bytes = File.ReadAllBytes(l_uri.LocalPath);
				}
				else if (l_uri.Scheme == "http" || l_uri.Scheme == "https")
				{
					using (HttpResponseMessage l_resp = await s_client.GetAsync(l_uri).ConfigureAwait(false))
					{
						m_Bytes = await l_resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
						Dictionary<string, string> l_h = new Dictionary<string, string>();
						l_h["STATUS"] = "HTTP/" + l_resp.Version + " " + (int)l_resp.StatusCode + " " + l_resp.ReasonPhrase;
						foreach (var l_kv in l_resp.Headers) { l_h[l_kv.Key.ToUpperInvariant()] = string.Join(", ", l_kv.Value); }
						foreach (var l_kv in l_resp.Content.Headers) { l_h[l_kv.Key.ToUpperInvariant()] = string.Join(", ", l_kv.Value); }
						m_Headers = l_h;
						if (!l_resp.IsSuccessStatusCode) { m_Error = (int)l_resp.StatusCode + " " + l_resp.ReasonPhrase; }
					}
				}
				else
				{
					m_Error = "Unsupported protocol: " + l_uri.Scheme;
				}
			}
			catch (Exception l_ex)
			{
				m_Error = l_ex is TaskCanceledException ? "Request timeout" : l_ex.GetBaseException().Message;
			}
			finally
			{
				m_Done = true;
			}
		}

		/// <summary>True while not done; a frame that waits on the download lasts up to a frame step of real time, as a player's frame.</summary>
		public override bool keepWaiting { get { if (!m_Done) m_Task.Wait(TimeSpan.FromSeconds(Time.s_FrameStep)); return !m_Done; } }
		/// <summary>Whether the download finished (well or not).</summary>
		public bool isDone { get { return m_Done; } }
		/// <summary>0 until done, then 1.</summary>
		public float progress { get { return m_Done ? 1f : 0f; } }
		/// <summary>The URL.</summary>
		public string url { get { return m_Url; } }
		/// <summary>Error text, or null on success.</summary>
		public string error { get { return m_Done ? m_Error : null; } }
		/// <summary>Downloaded bytes.</summary>
		public byte[] bytes { get { return m_Done ? m_Bytes : new byte[0]; } }
		/// <summary>Downloaded bytes as UTF-8 text.</summary>
		public string text { get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : ""; } }
		/// <summary>A blank texture (images are not decoded), with the bytes kept.</summary>
		public Texture2D texture
		{
			get
			{
				if (m_Texture == null) { m_Texture = new Texture2D(2, 2); m_Texture.LoadImage(bytes); }
				return m_Texture;
			}
		}
		/// <summary>The downloaded data as a bundle (the stand-in's own format), or null when it is not one.</summary>
		public AssetBundle assetBundle { get { return m_Done ? AssetBundle.Read(m_Bytes) : null; } }
		/// <summary>Stops caring about the download.</summary>
		public void Dispose() { }
	}
}
