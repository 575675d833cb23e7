// Stand-in for Unity's UnityEngine.WWW: an HTTP GET (or a file:// read) that runs while frames go on.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using System.Web;

namespace UnityEngine {
    /// <summary>
    /// The fetch starts in the constructor, and progress jumps straight from 0 to 1. Dispose stops
    /// nothing, whereas Unity's WWW reports partial progress and aborts the download.
    /// </summary>
    public sealed class WWW : IDisposable {
        static readonly HttpClient s_client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly Task<byte[]> m_task;
        string m_error;

        public WWW(string url) {
            m_task = Fetch(url);
        }

        async Task<byte[]> Fetch(string url) {
            try {
                if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) {
                    return await File.ReadAllBytesAsync(new Uri(url).LocalPath);
                }
                using (HttpResponseMessage response = await s_client.GetAsync(url)) {
                    byte[] body = await response.Content.ReadAsByteArrayAsync();
                    if (!response.IsSuccessStatusCode) m_error = (int)response.StatusCode + " " + response.ReasonPhrase;
                    return body;
                }
            } catch (Exception e) {
                m_error = e.InnerException != null ? e.InnerException.Message : e.Message;
                return new byte[0];
            }
        }

        public bool isDone {
            get { return m_task.IsCompleted; }
        }

        public float progress {
            get { return isDone ? 1f : 0f; }
        }

        public string error {
            get { return isDone ? m_error : null; }
        }

        public byte[] bytes {
            get { return isDone ? m_task.Result : new byte[0]; }
        }

        public string text {
            get { return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF'); }
        }

        public void Dispose() {
        }

        public static string EscapeURL(string s) {
            return HttpUtility.UrlEncode(s, Encoding.UTF8);
        }
    }
}
