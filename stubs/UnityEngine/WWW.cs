// Stand-in for the Unity engine's WWW, WWWForm and AssetBundle. WWW does real HTTP (GET, or a form POST)
// and reads file:// URLs; the app's own asset bundle ("jar:file://...!/assets/assetbundle") is not here
// (no art), so it loads as a bundle whose assets are blank objects. The player loop waits for requests in
// flight, so an answer is there by the next frame.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWWForm
	{
		internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

		public void AddField(string fieldName, string value) { m_Fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int value) { AddField(fieldName, value.ToString()); }
	}

	public class WWW : IDisposable
	{
		static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

		readonly string m_Url;
		readonly Task m_Request;
		byte[] m_Bytes = new byte[0];
		string m_Error;
		bool m_IsBundle;

		public WWW(string url) : this(url, null) { }

		public WWW(string url, WWWForm form)
		{
			m_Url = url;
			if (url.StartsWith("jar:file:") && url.EndsWith("!/assets/assetbundle")) { m_IsBundle = true; return; }
			if (url.StartsWith("file://"))
			{
				string path = url.Substring("file://".Length);
				if (File.Exists(path)) m_Bytes = File.ReadAllBytes(path);
				else m_Error = "Couldn't open file " + path;
				return;
			}
			m_Request = Fetch(url, form);
			EngineHost.TrackRequest(m_Request);
		}

		async Task Fetch(string url, WWWForm form)
		{
			try
			{
				HttpResponseMessage reply = form == null
					? await s_Client.GetAsync(url).ConfigureAwait(false)
					: await s_Client.PostAsync(url, new FormUrlEncodedContent(form.m_Fields)).ConfigureAwait(false);
				m_Bytes = await reply.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				if (!reply.IsSuccessStatusCode) m_Error = (int)reply.StatusCode + " " + reply.ReasonPhrase;
			}
			catch (Exception e)
			{
				m_Error = e.GetBaseException().Message;
			}
		}

		public static WWW LoadFromCacheOrDownload(string url, int version) { return new WWW(url); }

		public string url { get { return m_Url; } }
		public bool isDone { get { return m_Request == null || m_Request.IsCompleted; } }
		public string error { get { return isDone ? m_Error : null; } }
		public byte[] bytes { get { return isDone ? m_Bytes : new byte[0]; } }
		public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public AssetBundle assetBundle { get { return m_IsBundle ? new AssetBundle { name = "assetbundle" } : null; } }
		public Texture2D texture { get { return new Texture2D(2, 2); } }

		public void LoadImageIntoTexture(Texture2D tex) { }
		public void Dispose() { }
	}

	public class AssetBundle : Object
	{
		public Object LoadAsset(string name)
		{
			GameObject asset = new GameObject(name);
			asset.m_Placeholder = true;
			return asset;
		}

		public void Unload(bool unloadAllLoadedObjects) { }
	}
}
