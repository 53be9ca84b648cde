// Stand-in for Unity's WWW: real HTTP (GET, or POST with a body and headers) through one shared
// HttpClient, run in the background; FrameLoop.Step waits for requests in flight, so each one
// takes one frame whatever its real time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_Client = new HttpClient();
        static readonly List<Task> s_InFlight = new List<Task>();

        readonly Task m_Task;
        byte[] m_Bytes = new byte[0];
        string m_Error;

        public WWW(string url) : this(url, null, null)
        {
        }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            m_Task = Fetch(url, postData, headers);
            s_InFlight.Add(m_Task);
        }

        internal static void WaitInFlight()
        {
            Task.WaitAll(s_InFlight.ToArray());
            s_InFlight.Clear();
        }

        async Task Fetch(string url, byte[] postData, Dictionary<string, string> headers)
        {
            try
            {
                if (url.StartsWith("file://"))
                {
                    m_Bytes = await File.ReadAllBytesAsync(new Uri(url).LocalPath).ConfigureAwait(false);
                    return;
                }
                HttpRequestMessage req = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, url);
                if (postData != null)
                {
                    req.Content = new ByteArrayContent(postData);
                }
                if (headers != null)
                {
                    foreach (KeyValuePair<string, string> h in headers)
                    {
                        if (!req.Headers.TryAddWithoutValidation(h.Key, h.Value) && req.Content != null)
                        {
                            req.Content.Headers.Remove(h.Key);
                            req.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                    }
                }
                using (HttpResponseMessage res = await s_Client.SendAsync(req).ConfigureAwait(false))
                {
                    m_Bytes = await res.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                    if (!res.IsSuccessStatusCode)
                    {
                        m_Error = (int)res.StatusCode + " " + res.ReasonPhrase;
                    }
                }
            }
            catch (Exception e)
            {
                m_Error = e.InnerException?.Message ?? e.Message;
            }
        }

        public bool isDone
        {
            get { return m_Task.IsCompleted; }
        }

        public string error
        {
            get { return isDone ? m_Error : null; }
        }

        public byte[] bytes
        {
            get { return isDone ? m_Bytes : new byte[0]; }
        }

        public AssetBundle assetBundle
        {
            get { return isDone && m_Error == null ? new AssetBundle(m_Bytes) : null; }
        }

        /// <summary>
        /// Ignores version and caches nothing here; Unity's version reuses a download cached by URL
        /// and version.
        /// </summary>
        public static WWW LoadFromCacheOrDownload(string url, int version)
        {
            return new WWW(url);
        }

        /// <summary>
        /// Does nothing here; Unity's Dispose aborts a request that is still running and releases
        /// its resources.
        /// </summary>
        public void Dispose()
        {
        }
    }
}
