// Stand-in for the Unity engine: AsyncOperation and UnityWebRequest (real HTTP with HttpClient, and file:// urls), as operations a coroutine can yield. Renders nothing.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public partial class AsyncOperation : YieldInstruction
    {
        volatile bool m_IsDone;
        public bool isDone => m_IsDone;
        internal void MarkDone() => m_IsDone = true;
    }
}

namespace UnityEngine.Networking
{
    public partial class UnityWebRequestAsyncOperation : AsyncOperation
    {
        public UnityWebRequest webRequest { get; internal set; }
    }

    public partial class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        static readonly HttpClient s_Client = new HttpClient();
        readonly Dictionary<string, string> m_Headers = new Dictionary<string, string>();
        UnityWebRequestAsyncOperation m_Operation;

        public string url { get; set; }
        public string method { get; set; } = "GET";
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public Result result { get; private set; } = Result.InProgress;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url; this.method = method; this.downloadHandler = downloadHandler; this.uploadHandler = uploadHandler;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerBuffer(), null);

        public void SetRequestHeader(string name, string value) => m_Headers[name] = value;

        // Starts the transfer on a background task; the operation is done when the answer (or the failure) is in.
        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call hands back the same operation, unlike Unity, which throws when a
            // request that has already been sent is sent again.
            if (m_Operation != null) return m_Operation;
            m_Operation = new UnityWebRequestAsyncOperation { webRequest = this };
            Task.Run(Transfer);
            return m_Operation;
        }

        async Task Transfer()
        {
            try
            {
                var target = new Uri(url);
                if (target.IsFile)
                {
                    if (File.Exists(target.LocalPath)) Finish(Result.Success, null, File.ReadAllBytes(target.LocalPath), 200);
                    else Finish(Result.ConnectionError, "Cannot connect to destination host", null, 0);
                    return;
                }
                using var message = new HttpRequestMessage(new HttpMethod(method), target);
                if (uploadHandler != null) message.Content = new ByteArrayContent(uploadHandler.data ?? Array.Empty<byte>());
                foreach (var h in m_Headers)
                    if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value))
                    {
                        message.Content ??= new ByteArrayContent(Array.Empty<byte>());
                        message.Content.Headers.Remove(h.Key);
                        message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                // A timeout of 0 or less becomes 100 seconds here, whereas Unity applies no
                // timeout at all when timeout is 0.
                using var cancel = new CancellationTokenSource(TimeSpan.FromSeconds(timeout > 0 ? timeout : 100));
                using HttpResponseMessage response = await s_Client.SendAsync(message, cancel.Token);
                byte[] body = await response.Content.ReadAsByteArrayAsync();
                int code = (int)response.StatusCode;
                if (code >= 400) Finish(Result.ProtocolError, "HTTP/1.1 " + code + " " + response.ReasonPhrase, body, code);
                else Finish(Result.Success, null, body, code);
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is UriFormatException || e is IOException)
            {
                Finish(Result.ConnectionError, e is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host", null, 0);
            }
        }

        void Finish(Result outcome, string message, byte[] body, long code)
        {
            responseCode = code;
            error = message;
            downloadHandler?.Receive(body ?? Array.Empty<byte>());
            result = outcome;
            m_Operation.MarkDone();
        }

        /// <summary>
        /// Does nothing in this stub, so a transfer still running goes on to its end. Unity's
        /// Dispose aborts the request and releases its handlers.
        /// </summary>
        public void Dispose() { }
    }

    public partial class DownloadHandler
    {
        byte[] m_Data = Array.Empty<byte>();
        public string text => Encoding.UTF8.GetString(m_Data);
        internal virtual void Receive(byte[] body) => m_Data = body;
    }
    public partial class DownloadHandlerBuffer : DownloadHandler { }

    public partial class DownloadHandlerTexture : DownloadHandler
    {
        Texture2D m_Texture;
        public Texture2D texture => m_Texture;
        internal override void Receive(byte[] body)
        {
            var tex = new Texture2D(2, 2);
            tex.LoadImage(body);
            m_Texture = tex;
            base.Receive(body);
        }
        public static Texture2D GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerTexture)?.texture;
    }

    public partial class UploadHandler
    {
        public byte[] data { get; protected set; }
    }
    public partial class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public static partial class UnityWebRequestTexture
    {
        public static UnityWebRequest GetTexture(string uri) => new UnityWebRequest(uri, "GET", new DownloadHandlerTexture(), null);
    }
}
