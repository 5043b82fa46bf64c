// Stand-in for the Unity engine API (WWW, YieldInstruction, WaitForSeconds, AsyncOperation, Coroutine).
// WWW reads file:// URLs and plain paths at once; an http(s) URL whose host is in WWW.HostMap (host API) is
// fetched for real from the mapped address asynchronously (no thread is held while it waits); any other
// http URL fails with an error.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Web;

namespace UnityEngine
{
    public class YieldInstruction { }

    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float mSeconds;
        public WaitForSeconds(float seconds) { mSeconds = seconds; }
    }

    public class AsyncOperation : YieldInstruction
    {
        internal volatile bool mDone;
        internal float mProgress;
        internal int mFramesLeft;
        public bool isDone { get { return mDone; } }
        public float progress { get { return mProgress; } }
        public int priority { get; set; }
        public bool allowSceneActivation { get; set; } = true;
    }

    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour mOwner;
        internal IEnumerator mRoot;
        internal string mMethod;
        internal readonly Stack<IEnumerator> mStack = new Stack<IEnumerator>();
        internal object mWait;
        internal int mReadyFrame;
        internal float mResumeAt;
        internal bool mDone;
    }

    public sealed class WWW : IDisposable
    {
        /// <summary>Host API: host name -> "127.0.0.1:port" of a local server standing in for it.</summary>
        public static readonly Dictionary<string, string> HostMap = new Dictionary<string, string>();
        static readonly HttpClient sHttp = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };

        readonly string mUrl;
        volatile bool mDone;
        byte[] mBytes;
        string mError;

        public WWW(string url)
        {
            mUrl = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Uri uri;
                string mapped = null;
                if (Uri.TryCreate(url, UriKind.Absolute, out uri))
                    lock (HostMap)
                        if (!HostMap.TryGetValue(uri.Authority, out mapped)) HostMap.TryGetValue(uri.Host, out mapped);
                if (mapped == null) { Finish(null, "Couldn't resolve host name"); return; }
                var target = new Uri("http://" + mapped + uri.PathAndQuery);
                Fetch(target);
                return;
            }
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? url.Substring(7) : url;
            if (path.StartsWith("/") && path.Length > 2 && path[2] == ':') path = path.Substring(1);
            // A file or plain path is read inside the constructor, so isDone is true on return,
            // unlike Unity, where the request completes later.
            try { Finish(File.ReadAllBytes(path), null); }
            catch (Exception) { Finish(null, "Couldn't open file " + path); }
        }

        async void Fetch(Uri target)
        {
            try
            {
                using (HttpResponseMessage resp = await sHttp.GetAsync(target))
                {
                    byte[] body = await resp.Content.ReadAsByteArrayAsync();
                    Finish(body, resp.IsSuccessStatusCode ? null : (int)resp.StatusCode + " " + resp.ReasonPhrase);
                }
            }
            catch (Exception e)
            {
                Finish(null, e.InnerException != null ? e.InnerException.Message : e.Message);
            }
        }

        void Finish(byte[] bytes, string error)
        {
            mBytes = bytes ?? new byte[0];
            mError = error;
            mDone = true;
        }

        public string url { get { return mUrl; } }
        public bool isDone { get { return mDone; } }
        /// <summary>
        /// Only 0 or 1 in this stub; Unity's WWW reports the fraction downloaded so far.
        /// </summary>
        public float progress { get { return mDone ? 1f : 0f; } }
        public string error { get { return mDone ? mError : null; } }
        public byte[] bytes { get { return mDone ? mBytes : new byte[0]; } }
        public string text { get { return mDone ? Encoding.UTF8.GetString(mBytes) : ""; } }
        /// <summary>
        /// Empty in this stub, unlike Unity, whose Dispose aborts a pending download.
        /// </summary>
        public void Dispose() { }

        public static string EscapeURL(string s) { return HttpUtility.UrlEncode(s, Encoding.UTF8); }
        public static string UnEscapeURL(string s) { return HttpUtility.UrlDecode(s, Encoding.UTF8); }
    }
}
