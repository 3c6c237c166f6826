// Stand-in for the Unity engine: WWW, WWWForm and UnityWebRequest as real HTTP (HttpClient in the background, polled by coroutines).
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));
        public void AddField(string fieldName, int i) => AddField(fieldName, i.ToString());
        /// <summary>The fields url-encoded (application/x-www-form-urlencoded, UTF-8).</summary>
        public byte[] data => Encoding.UTF8.GetBytes(string.Join("&", fields.Select(f => WebUtility.UrlEncode(f.Key) + "=" + WebUtility.UrlEncode(f.Value))));
    }

    public class WWW : IPendingOperation
    {
        /// <summary>Host-facing: rewrites every address before it is fetched (WWW and UnityWebRequest); identity by default.</summary>
        public static Func<string, string> MapUrl = url => url;

        volatile bool done;
        string m_Text = "", m_Error;

        public WWW(string url) : this(url, null, null) { }
        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            Http.Send(postData == null ? "GET" : "POST", url, postData, headers, "application/x-www-form-urlencoded").ContinueWith(t =>
            {
                var (code, body, error) = t.Result;
                m_Text = body == null ? "" : Encoding.UTF8.GetString(body);
                m_Error = error;
                done = true;
            });
        }

        public bool isDone => done;
        bool IPendingOperation.IsDone => done;
        public string text => done ? m_Text : "";
        /// <summary>Null on success; the connection failure or "status reason" otherwise.</summary>
        public string error => done ? m_Error : null;
    }

    internal static class Http
    {
        /// <summary>
        /// Every request made through WWW or UnityWebRequest gives up after 30 seconds and is
        /// reported as a connection error. Unity's UnityWebRequest has no timeout by default.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };

        /// <summary>Runs one request in the background: (status code or 0, body, error or null).</summary>
        internal static Task<(long code, byte[] body, string error)> Send(string method, string url, byte[] body, IEnumerable<KeyValuePair<string, string>> headers, string defaultContentType)
        {
            return Task.Run(async () =>
            {
                try
                {
                    var request = new HttpRequestMessage(new HttpMethod(method), WWW.MapUrl(url));
                    if (body != null)
                    {
                        request.Content = new ByteArrayContent(body);
                        if (defaultContentType != null) request.Content.Headers.ContentType = MediaTypeHeaderValue.Parse(defaultContentType);
                    }
                    foreach (var h in headers ?? Enumerable.Empty<KeyValuePair<string, string>>())
                    {
                        if (h.Key.Equals("host", StringComparison.OrdinalIgnoreCase)) request.Headers.Host = h.Value;
                        else if (h.Key.StartsWith("Content-", StringComparison.OrdinalIgnoreCase))
                        {
                            request.Content ??= new ByteArrayContent(new byte[0]);
                            request.Content.Headers.Remove(h.Key);
                            request.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
                        }
                        else request.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    }
                    using var response = await client.SendAsync(request);
                    var bytes = await response.Content.ReadAsByteArrayAsync();
                    int code = (int)response.StatusCode;
                    return ((long)code, bytes, code >= 400 ? code + " " + response.ReasonPhrase : null);
                }
                catch (Exception e)
                {
                    return (0L, (byte[])null, e.GetBaseException().Message);
                }
            });
        }
    }
}

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        readonly string url;
        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();

        public UnityWebRequest(string url) { this.url = url; }

        public string method { get; set; } = "GET";
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public Result result { get; private set; } = Result.InProgress;
        public string error { get; private set; }
        public long responseCode { get; private set; }

        public void SetRequestHeader(string name, string value) => headers.Add(new KeyValuePair<string, string>(name, value));

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var op = new UnityWebRequestAsyncOperation();
            UnityEngine.Http.Send(method, url, uploadHandler?.data, headers, null).ContinueWith(t =>
            {
                var (code, body, err) = t.Result;
                responseCode = code;
                error = err;
                if (downloadHandler != null) downloadHandler.data = body ?? new byte[0];
                result = code == 0 ? Result.ConnectionError : code >= 400 ? Result.ProtocolError : Result.Success;
                op.done = true;
            });
            return op;
        }

    }

    /// <summary>What SendWebRequest returns; a coroutine that yields it resumes once the request is done.</summary>
    public class UnityWebRequestAsyncOperation : IPendingOperation
    {
        internal volatile bool done;
        public bool isDone => done;
        bool IPendingOperation.IsDone => done;
    }

    public class UploadHandler { internal byte[] data; }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public class DownloadHandler
    {
        internal byte[] data = new byte[0];
        /// <summary>
        /// Always decodes as UTF-8 here. Unity's DownloadHandler.text honours a charset named in
        /// the response's Content-Type and falls back to UTF-8 only without one.
        /// </summary>
        public string text => Encoding.UTF8.GetString(data);
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        public DownloadHandlerBuffer() { }
    }
}
