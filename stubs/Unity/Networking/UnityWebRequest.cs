// Stand-in for UnityEngine.Networking (UnityWebRequest, its async operation and download handlers),
// written from the callers in src/. Requests go through one shared HttpClient, which honours the
// http_proxy environment variable; file:// URLs and plain paths are read from disk.
using System;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// The shared client keeps HttpClient's default timeout of 100 seconds, and a request that
        /// runs past it is reported as "Request timeout". Unity's timeout defaults to 0, which
        /// means no timeout at all.
        /// </summary>
        static readonly HttpClient client = new HttpClient();

        readonly string url;
        readonly byte[] body;
        string contentType;
        readonly System.Collections.Generic.List<(string, string)> headers = new System.Collections.Generic.List<(string, string)>();
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        UnityWebRequestAsyncOperation operation;
        Task<byte[]> task;
        long received, expected = -1, code;

        UnityWebRequest(string url, string method, byte[] body, string contentType)
        {
            this.url = url;
            this.method = method;
            this.body = body;
            this.contentType = contentType;
            downloadHandler = new DownloadHandlerBuffer();
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET", null, null);
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, "PUT", bodyData, null);
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var r = new UnityWebRequest(uri, "POST", formData.data, null);
            foreach (var h in formData.headers) r.SetRequestHeader(h.Key, h.Value);
            return r;
        }

        public const string kHttpVerbPOST = "POST";
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool isDone => operation != null && operation.isDone;
        public bool isNetworkError { get; private set; }
        public bool isHttpError => code >= 400;
        public string error { get; private set; }
        public float downloadProgress
        {
            get
            {
                if (isDone) return 1f;
                long total = Interlocked.Read(ref expected);
                return total > 0 ? Math.Min(1f, Interlocked.Read(ref received) / (float)total) : 0f;
            }
        }

        public void SetRequestHeader(string name, string value)
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent; cannot modify headers");
            if (string.Equals(name, "Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = value;
            else headers.Add((name, value));
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (operation != null) throw new InvalidOperationException("UnityWebRequest has already been sent");
            var handler = downloadHandler;
            task = Task.Run(() => Fetch(handler, cancel.Token));
            return operation = new UnityWebRequestAsyncOperation(this);
        }

        // Called by the operation each frame; true once the reply (or the failure) is in.
        internal bool Poll()
        {
            if (!task.IsCompleted) return false;
            if (task.IsFaulted)
            {
                var e = task.Exception.GetBaseException();
                isNetworkError = true;
                error = e is HttpRequestException h && h.InnerException is SocketException s
                        && s.SocketErrorCode == SocketError.HostNotFound ? "Cannot resolve destination host"
                    : e is HttpRequestException || e is IOException ? "Cannot connect to destination host"
                    : e.Message;
            }
            else if (task.IsCanceled)
            {
                isNetworkError = true;
                error = cancel.IsCancellationRequested ? "Request aborted" : "Request timeout";
            }
            else if (code >= 400) error = "HTTP/1.1 " + code + " " + Reason(code);
            return true;
        }

        static string Reason(long status)
        {
            var text = ((System.Net.HttpStatusCode)status).ToString();
            var sb = new StringBuilder();
            foreach (char c in text)
            {
                if (char.IsUpper(c) && sb.Length > 0) sb.Append(' ');
                sb.Append(c);
            }
            return sb.ToString();
        }

        // Runs off the main thread: sends the request, reads the reply and gives it to the handler.
        async Task<byte[]> Fetch(DownloadHandler handler, CancellationToken ct)
        {
            byte[] data;
            string path = LocalPath(url);
            if (path != null)
            {
                data = await File.ReadAllBytesAsync(path, ct).ConfigureAwait(false);
                code = 200;
            }
            else
            {
                using (var msg = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (body != null)
                    {
                        msg.Content = new ByteArrayContent(body);
                        msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType ?? "application/octet-stream");
                    }
                    foreach (var (name, value) in headers)
                        if (!msg.Headers.TryAddWithoutValidation(name, value)) msg.Content?.Headers.TryAddWithoutValidation(name, value);
                    using (var reply = await client.SendAsync(msg, HttpCompletionOption.ResponseHeadersRead, ct).ConfigureAwait(false))
                    {
                        code = (long)reply.StatusCode;
                        Interlocked.Exchange(ref expected, reply.Content.Headers.ContentLength ?? -1);
                        using (var stream = await reply.Content.ReadAsStreamAsync(ct).ConfigureAwait(false))
                        using (var buffer = new MemoryStream())
                        {
                            var chunk = new byte[16384];
                            int n;
                            while ((n = await stream.ReadAsync(chunk, 0, chunk.Length, ct).ConfigureAwait(false)) > 0)
                            {
                                buffer.Write(chunk, 0, n);
                                Interlocked.Add(ref received, n);
                            }
                            data = buffer.ToArray();
                        }
                    }
                }
            }
            handler?.Receive(data);
            return data;
        }

        // file:// URLs and plain paths name a file on disk; anything with another scheme goes to HttpClient.
        static string LocalPath(string url)
        {
            if (url.StartsWith("file://", StringComparison.OrdinalIgnoreCase)) return Uri.UnescapeDataString(url.Substring(7));
            return url.Contains("://") ? null : url;
        }

        /// <summary>
        /// Dispose only cancels a fetch that is still running. Unlike Unity, whose Dispose also
        /// disposes the download handler by default, this stub leaves the handler untouched.
        /// </summary>
        public void Dispose()
        {
            if (task != null && !task.IsCompleted) cancel.Cancel();
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; }

        internal override bool Step()
        {
            progress = webRequest.downloadProgress;
            if (!webRequest.Poll()) return false;
            Finish();
            return true;
        }
    }

    public abstract class DownloadHandler : IDisposable
    {
        public byte[] data => GetData();
        public string text => GetText();
        protected virtual byte[] GetData() => null;
        protected virtual string GetText()
        {
            var bytes = GetData();
            return bytes != null && bytes.Length > 0 ? Encoding.UTF8.GetString(bytes) : "";
        }
        // Takes the whole reply body, on the request's worker thread.
        internal abstract void Receive(byte[] body);
        public virtual void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler
    {
        byte[] bytes;
        protected override byte[] GetData() => bytes;
        internal override void Receive(byte[] body) => bytes = body;
    }

    // Writes the reply to a file; as in Unity, its data and text can't be read.
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public DownloadHandlerFile(string path)
        {
            if (string.IsNullOrEmpty(path)) throw new ArgumentException("Path to the file cannot be empty");
            this.path = path;
        }
        protected override byte[] GetData() => throw new NotSupportedException("Raw data access is not supported");
        protected override string GetText() => throw new NotSupportedException("String access is not supported");
        internal override void Receive(byte[] body)
        {
            var dir = Path.GetDirectoryName(Path.GetFullPath(path));
            Directory.CreateDirectory(dir);
            File.WriteAllBytes(path, body);
        }
    }
}
