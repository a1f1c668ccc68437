// Stand-in for UnityEngine (Unity 4): WWW, a real HTTP GET on a background task; a coroutine yielding it resumes once isDone.
using System;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public sealed class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
		volatile bool done;
		byte[] m_bytes = new byte[0];
		string m_error;

		public WWW(string url)
		{
			this.url = url;
			Task.Run(async () =>
			{
				try
				{
					using (var r = await client.GetAsync(url))
					{
						m_bytes = await r.Content.ReadAsByteArrayAsync();
						if (!r.IsSuccessStatusCode) m_error = (int)r.StatusCode + " " + r.ReasonPhrase;
					}
				}
				catch (Exception e) { m_error = e.InnerException != null ? e.InnerException.Message : e.Message; }
				done = true;
			});
		}

		public string url { get; private set; }
		public bool isDone { get { return done; } }
		public string error { get { return done ? m_error : null; } }
		public byte[] bytes { get { return done ? m_bytes : new byte[0]; } }
		public string text { get { return done ? System.Text.Encoding.UTF8.GetString(m_bytes) : ""; } }
		public void Dispose() { }
	}
}
