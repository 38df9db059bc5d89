// Stand-in for the Unity engine's web requests (UnityEngine.Networking: UnityWebRequest, UnityWebRequestAsyncOperation,
// UploadHandler/UploadHandlerRaw, DownloadHandler/DownloadHandlerBuffer): real HTTP through HttpClient on a background
// task. The outcome reaches the game only once the request is done (isDone, result, error, responseCode, headers and
// the download handler's data, all set together under a lock), and the operation's completed event fires on the main
// thread, from the frame loop.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UploadHandler : IDisposable
    {
        internal byte[] payload;
        public byte[] data => payload;
        public string contentType { get; set; }
        public float progress { get; internal set; }
        /// <summary>
        /// An empty body here, while Unity's handlers free the native memory they hold.
        /// </summary>
        public void Dispose() { }
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { payload = data; }
    }

    public class DownloadHandler : IDisposable
    {
        private volatile byte[] received;

        public bool isDone { get; private set; }
        public byte[] data => received ?? new byte[0];

        public string text
        {
            get
            {
                byte[] d = data;
                int skip = d.Length >= 3 && d[0] == 0xEF && d[1] == 0xBB && d[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(d, skip, d.Length - skip);
            }
        }

        internal void Receive(byte[] bytes) { received = bytes; isDone = true; }
        public void Dispose() { }
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; }
        public override bool isDone => webRequest.isDone;
        public override float progress => webRequest.isDone ? 1f : 0f;
    }

    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress, Success, ConnectionError, ProtocolError, DataProcessingError }

        public const string kHttpVerbGET = "GET", kHttpVerbHEAD = "HEAD", kHttpVerbPOST = "POST", kHttpVerbPUT = "PUT", kHttpVerbCREATE = "CREATE", kHttpVerbDELETE = "DELETE";

        private static readonly HttpClient client = new HttpClient(new SocketsHttpHandler
        {
            UseCookies = false, UseProxy = false, AutomaticDecompression = DecompressionMethods.All, MaxAutomaticRedirections = 32,
        }) { Timeout = Timeout.InfiniteTimeSpan };

        private readonly object gate = new object();
        private readonly Dictionary<string, string> requestHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private Dictionary<string, string> responseHeaders = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
        private UnityWebRequestAsyncOperation operation;
        private CancellationTokenSource cancel;
        private DownloadHandler sink;
        private bool done, aborted;
        private Result outcome = Result.InProgress;
        private string errorText;
        private long code;
        private ulong downloaded;

        public UnityWebRequest() : this(null, kHttpVerbGET) { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        public string url { get; set; }
        public string method { get; set; }
        // Seconds for the whole request; 0 waits as long as it takes.
        public int timeout { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool isModifiable => operation == null;

        public bool isDone { get { lock (gate) return done; } }
        public Result result { get { lock (gate) return done ? outcome : Result.InProgress; } }
        public string error { get { lock (gate) return errorText; } }
        public long responseCode { get { lock (gate) return code; } }
        public ulong downloadedBytes { get { lock (gate) return downloaded; } }
        /// <summary>
        /// Download and upload progress stay at 0 until the request is done and then jump to 1,
        /// whereas Unity reports fractions while data is moving; the operation's progress does the
        /// same.
        /// </summary>
        public float downloadProgress => isDone ? 1f : 0f;
        public float uploadProgress => isDone ? 1f : 0f;
        public bool isNetworkError => result == Result.ConnectionError;
        public bool isHttpError => result == Result.ProtocolError;

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        public static UnityWebRequest Delete(string uri) => new UnityWebRequest(uri, kHttpVerbDELETE);

        // The string is sent as it is, as form data (the caller has encoded it).
        public static UnityWebRequest Post(string uri, string postData) => Post(uri, postData, "application/x-www-form-urlencoded");

        public static UnityWebRequest Post(string uri, string postData, string contentType) =>
            new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? string.Empty)) { contentType = contentType });

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields) =>
            Post(uri, string.Join("&", formFields.Select(f => EscapeURL(f.Key) + "=" + EscapeURL(f.Value))));

        public static UnityWebRequest Put(string uri, string bodyData) => Put(uri, Encoding.UTF8.GetBytes(bodyData ?? string.Empty));
        public static UnityWebRequest Put(string uri, byte[] bodyData) => new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), new UploadHandlerRaw(bodyData));

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);
        public static string UnEscapeURL(string s) => WebUtility.UrlDecode(s);

        public void SetRequestHeader(string name, string value)
        {
            if (string.IsNullOrEmpty(name) || value == null) throw new ArgumentException("Cannot set a request header without a name and a value");
            if (!isModifiable) throw new InvalidOperationException("UnityWebRequest has already been sent and its request headers cannot be altered");
            requestHeaders[name] = value;
        }

        public string GetRequestHeader(string name) => requestHeaders.TryGetValue(name, out string v) ? v : null;

        public string GetResponseHeader(string name) { lock (gate) return responseHeaders.TryGetValue(name, out string v) ? v : null; }

        public Dictionary<string, string> GetResponseHeaders() { lock (gate) return done && code > 0 ? new Dictionary<string, string>(responseHeaders) : null; }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (!isModifiable) throw new InvalidOperationException("UnityWebRequest has already been sent; its request cannot be sent again");
            operation = new UnityWebRequestAsyncOperation(this);
            AsyncOperations.Track(operation);
            sink = downloadHandler;
            if (!Uri.TryCreate(url, UriKind.Absolute, out Uri target)) Finish(Result.ConnectionError, 0, "Malformed URL", null, null);
            else if (target.Scheme != Uri.UriSchemeHttp && target.Scheme != Uri.UriSchemeHttps) Finish(Result.ConnectionError, 0, "Unsupported Protocol", null, null);
            else
            {
                HttpRequestMessage message = Build(target);
                cancel = new CancellationTokenSource();
                if (timeout > 0) cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                CancellationTokenSource token = cancel;
                Task.Run(() => Exchange(message, token));
            }
            return operation;
        }

        private HttpRequestMessage Build(Uri target)
        {
            var message = new HttpRequestMessage(new HttpMethod(string.IsNullOrEmpty(method) ? kHttpVerbGET : method), target);
            if (uploadHandler?.data != null)
            {
                message.Content = new ByteArrayContent(uploadHandler.data);
                message.Content.Headers.TryAddWithoutValidation("Content-Type", uploadHandler.contentType ?? "application/octet-stream");
            }
            foreach (var header in requestHeaders)
            {
                if (message.Headers.TryAddWithoutValidation(header.Key, header.Value) || message.Content == null) continue;
                message.Content.Headers.Remove(header.Key);
                message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
            }
            return message;
        }

        private async Task Exchange(HttpRequestMessage message, CancellationTokenSource token)
        {
            try
            {
                using (message)
                using (HttpResponseMessage response = await client.SendAsync(message, HttpCompletionOption.ResponseHeadersRead, token.Token).ConfigureAwait(false))
                {
                    byte[] body = await response.Content.ReadAsByteArrayAsync(token.Token).ConfigureAwait(false);
                    var headers = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
                    foreach (var h in response.Headers.Concat(response.Content.Headers)) headers[h.Key] = string.Join(", ", h.Value);
                    int status = (int)response.StatusCode;
                    bool failed = status >= 400;
                    Finish(failed ? Result.ProtocolError : Result.Success, status, failed ? $"HTTP/1.1 {status} {response.ReasonPhrase}" : null, headers, body);
                }
            }
            catch (Exception e)
            {
                Finish(Result.ConnectionError, 0, Describe(e), null, null);
            }
            finally
            {
                token.CancelAfter(Timeout.InfiniteTimeSpan);
            }
        }

        // The engine's wording for a failure that got no answer.
        private string Describe(Exception e)
        {
            if (e is OperationCanceledException) { lock (gate) return aborted ? "Request aborted" : "Request timeout"; }
            for (Exception x = e; x != null; x = x.InnerException)
            {
                if (x is SocketException s)
                    switch (s.SocketErrorCode)
                    {
                        case SocketError.HostNotFound: case SocketError.NoData: case SocketError.TryAgain: return "Cannot resolve destination host";
                        case SocketError.TimedOut: return "Request timeout";
                        default: return "Cannot connect to destination host";
                    }
                if (x is HttpRequestException h)
                    switch (h.HttpRequestError)
                    {
                        case HttpRequestError.NameResolutionError: return "Cannot resolve destination host";
                        case HttpRequestError.ConnectionError: return "Cannot connect to destination host";
                        case HttpRequestError.SecureConnectionError: return "Unable to complete SSL connection";
                    }
            }
            return "Failed to receive data";
        }

        private void Finish(Result r, long status, string err, Dictionary<string, string> headers, byte[] body)
        {
            lock (gate)
            {
                if (done) return;
                outcome = r;
                code = status;
                errorText = err;
                if (headers != null) responseHeaders = headers;
                downloaded = (ulong)(body?.Length ?? 0);
                sink?.Receive(body ?? new byte[0]);
                if (uploadHandler != null) uploadHandler.progress = 1f;
                done = true;
            }
        }

        // Stops a request in flight: it is done at once, with the error "Request aborted".
        public void Abort()
        {
            CancellationTokenSource token;
            lock (gate)
            {
                if (done || operation == null) return;
                aborted = true;
                token = cancel;
            }
            Finish(Result.ConnectionError, 0, "Request aborted", null, null);
            token?.Cancel();
        }

        public void Dispose()
        {
            Abort();
            if (disposeUploadHandlerOnDispose) uploadHandler?.Dispose();
            if (disposeDownloadHandlerOnDispose) downloadHandler?.Dispose();
        }
    }
}
