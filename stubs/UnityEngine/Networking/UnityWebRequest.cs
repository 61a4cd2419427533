// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest over System.Net.Http.HttpClient. An http(s) request
// runs outside the frame loop and finishes on it (PlayerLoop.Post); a file:// request reads the file at once.
// Errors are reported as Unity does: result, error, isNetworkError/isHttpError and responseCode.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        public enum Result { InProgress = 0, Success = 1, ConnectionError = 2, ProtocolError = 3, DataProcessingError = 4 }

        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbHEAD = "HEAD";
        public const string kHttpVerbPOST = "POST";
        public const string kHttpVerbPUT = "PUT";
        public const string kHttpVerbCREATE = "CREATE";
        public const string kHttpVerbDELETE = "DELETE";

        static readonly HttpClient s_client = new HttpClient { Timeout = System.Threading.Timeout.InfiniteTimeSpan };

        readonly Dictionary<string, string> m_requestHeaders = new Dictionary<string, string>();
        Dictionary<string, string> m_responseHeaders;
        UnityWebRequestAsyncOperation m_operation;
        CancellationTokenSource m_cancel;
        bool m_sent;

        public string url { get; set; }
        public Uri uri { get { return new Uri(url); } set { url = value.AbsoluteUri; } }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public UploadHandler uploadHandler { get; set; }
        public int timeout { get; set; }
        public bool disposeDownloadHandlerOnDispose { get; set; } = true;
        public bool disposeUploadHandlerOnDispose { get; set; } = true;
        public bool chunkedTransfer { get; set; }
        public bool useHttpContinue { get; set; } = true;
        /// <summary>
        /// Stored but never passed to HttpClient, which follows redirects by its own default, while
        /// Unity stops after this many redirects. chunkedTransfer and useHttpContinue above are
        /// likewise only stored.
        /// </summary>
        public int redirectLimit { get; set; } = 32;

        public bool isDone { get; private set; }
        public Result result { get; private set; }
        public string error { get; private set; }
        public long responseCode { get; private set; }
        public bool isNetworkError { get { return result == Result.ConnectionError; } }
        public bool isHttpError { get { return result == Result.ProtocolError; } }
        public bool isModifiable { get { return !m_sent; } }
        /// <summary>
        /// Only -1 (not sent), 0 (in flight) or 1 (done) in this stub, while Unity reports the
        /// fraction received so far; uploadProgress below works the same way.
        /// </summary>
        public float downloadProgress { get { return isDone ? 1f : (m_sent ? 0f : -1f); } }
        public float uploadProgress { get { return isDone ? 1f : (m_sent ? 0f : -1f); } }
        public ulong downloadedBytes { get { return downloadHandler != null && downloadHandler.m_data != null ? (ulong)downloadHandler.m_data.Length : 0; } }
        public ulong uploadedBytes { get { return isDone && uploadHandler != null && uploadHandler.data != null ? (ulong)uploadHandler.data.Length : 0; } }

        public UnityWebRequest() : this((string)null, kHttpVerbGET) { }
        public UnityWebRequest(string url) : this(url, kHttpVerbGET) { }
        public UnityWebRequest(Uri uri) : this(uri.AbsoluteUri, kHttpVerbGET) { }
        public UnityWebRequest(string url, string method) : this(url, method, null, null) { }
        public UnityWebRequest(Uri uri, string method) : this(uri.AbsoluteUri, method, null, null) { }
        public UnityWebRequest(Uri uri, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(uri.AbsoluteUri, method, downloadHandler, uploadHandler) { }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler)
        {
            this.url = url;
            this.method = method;
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
            result = Result.InProgress;
        }

        public static UnityWebRequest Get(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbGET, new DownloadHandlerBuffer(), null);
        }

        public static UnityWebRequest Get(Uri uri)
        {
            return Get(uri.AbsoluteUri);
        }

        public static UnityWebRequest Delete(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbDELETE);
        }

        public static UnityWebRequest Head(string uri)
        {
            return new UnityWebRequest(uri, kHttpVerbHEAD);
        }

        // The body is URL-escaped and sent as a form, as Unity's two-argument Post does.
        public static UnityWebRequest Post(string uri, string postData)
        {
            string escaped = string.IsNullOrEmpty(postData) ? "" : Uri.EscapeDataString(postData);
            return Post(uri, escaped, "application/x-www-form-urlencoded");
        }

        public static UnityWebRequest Post(string uri, string postData, string contentType)
        {
            var upload = new UploadHandlerRaw(Encoding.UTF8.GetBytes(postData ?? ""));
            upload.contentType = contentType;
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            var upload = new UploadHandlerRaw(formData != null ? formData.data : new byte[0]);
            upload.contentType = "application/x-www-form-urlencoded";
            return new UnityWebRequest(uri, kHttpVerbPOST, new DownloadHandlerBuffer(), upload);
        }

        public static UnityWebRequest Post(string uri, Dictionary<string, string> formFields)
        {
            var form = new WWWForm();
            foreach (var field in formFields)
            {
                form.AddField(field.Key, field.Value);
            }
            return Post(uri, form);
        }

        public static UnityWebRequest Put(string uri, byte[] bodyData)
        {
            var upload = new UploadHandlerRaw(bodyData);
            upload.contentType = "application/octet-stream";
            return new UnityWebRequest(uri, kHttpVerbPUT, new DownloadHandlerBuffer(), upload);
        }

        public static UnityWebRequest Put(string uri, string bodyData)
        {
            return Put(uri, Encoding.UTF8.GetBytes(bodyData ?? ""));
        }

        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s).Replace("%20", "+");
        }

        public static string UnEscapeURL(string s)
        {
            return Uri.UnescapeDataString(s.Replace("+", " "));
        }

        public void SetRequestHeader(string name, string value)
        {
            m_requestHeaders[name] = value;
        }

        public string GetRequestHeader(string name)
        {
            return m_requestHeaders.TryGetValue(name, out var value) ? value : null;
        }

        public string GetResponseHeader(string name)
        {
            if (m_responseHeaders == null)
            {
                return null;
            }
            foreach (var header in m_responseHeaders)
            {
                if (string.Equals(header.Key, name, StringComparison.OrdinalIgnoreCase))
                {
                    return header.Value;
                }
            }
            return null;
        }

        public Dictionary<string, string> GetResponseHeaders()
        {
            return m_responseHeaders;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            // A second call returns the first operation in this stub, while Unity throws
            // InvalidOperationException when a request that was already sent is sent again.
            if (m_operation != null)
            {
                return m_operation;
            }
            m_sent = true;
            m_operation = new UnityWebRequestAsyncOperation();
            m_operation.webRequest = this;
            if (url != null && url.StartsWith("file:", StringComparison.OrdinalIgnoreCase))
            {
                ReadFile();
            }
            else
            {
                m_cancel = new CancellationTokenSource();
                if (timeout > 0)
                {
                    m_cancel.CancelAfter(TimeSpan.FromSeconds(timeout));
                }
                PlayerLoop.Track(SendHttp(m_cancel.Token));
            }
            return m_operation;
        }

        [Obsolete("Use SendWebRequest.")]
        public UnityWebRequestAsyncOperation Send()
        {
            return SendWebRequest();
        }

        void ReadFile()
        {
            string path;
            try
            {
                path = new Uri(url).LocalPath;
            }
            catch (UriFormatException)
            {
                path = url.Substring("file://".Length);
            }
            if (!File.Exists(path))
            {
                Finish(Result.ConnectionError, "Cannot connect to destination host", 0, null, null);
                return;
            }
            Finish(Result.Success, null, 200, File.ReadAllBytes(path), null);
        }

        async Task SendHttp(CancellationToken token)
        {
            Result res;
            string err = null;
            long code = 0;
            byte[] body = null;
            var headers = new Dictionary<string, string>();
            try
            {
                using (var request = new HttpRequestMessage(new HttpMethod(method), url))
                {
                    if (uploadHandler != null && uploadHandler.data != null)
                    {
                        request.Content = new ByteArrayContent(uploadHandler.data);
                    }
                    foreach (var header in m_requestHeaders)
                    {
                        if (string.Equals(header.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                        {
                            continue;
                        }
                        if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                        {
                            request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                        }
                    }
                    if (request.Content != null)
                    {
                        string contentType = GetRequestHeader("Content-Type") ?? uploadHandler.contentType ?? "application/octet-stream";
                        request.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
                    }
                    using (var response = await s_client.SendAsync(request, token).ConfigureAwait(false))
                    {
                        code = (long)response.StatusCode;
                        body = await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false);
                        foreach (var header in response.Headers)
                        {
                            headers[header.Key] = string.Join(", ", header.Value);
                        }
                        foreach (var header in response.Content.Headers)
                        {
                            headers[header.Key] = string.Join(", ", header.Value);
                        }
                        if (code >= 400)
                        {
                            res = Result.ProtocolError;
                            err = "HTTP/1.1 " + code + " " + response.ReasonPhrase;
                        }
                        else
                        {
                            res = Result.Success;
                        }
                    }
                }
            }
            catch (OperationCanceledException)
            {
                res = Result.ConnectionError;
                err = m_aborted ? "Request aborted" : "Request timeout";
            }
            catch (Exception)
            {
                res = Result.ConnectionError;
                err = "Cannot connect to destination host";
            }
            PlayerLoop.Post(() => Finish(res, err, code, body, headers));
        }

        bool m_aborted;

        void Finish(Result res, string err, long code, byte[] body, Dictionary<string, string> headers)
        {
            if (isDone)
            {
                return;
            }
            responseCode = code;
            m_responseHeaders = headers;
            if (body != null && downloadHandler != null)
            {
                downloadHandler.Received(body);
                if (res == Result.Success && downloadHandler.error != null)
                {
                    res = Result.DataProcessingError;
                    err = downloadHandler.error;
                }
            }
            result = res;
            error = err;
            isDone = true;
            m_operation.Complete();
        }

        public void Abort()
        {
            if (isDone || !m_sent)
            {
                return;
            }
            m_aborted = true;
            m_cancel?.Cancel();
            Finish(Result.ConnectionError, "Request aborted", 0, null, null);
        }

        public void Dispose()
        {
            if (m_sent && !isDone)
            {
                Abort();
            }
            if (disposeDownloadHandlerOnDispose)
            {
                downloadHandler?.Dispose();
            }
            if (disposeUploadHandlerOnDispose)
            {
                uploadHandler?.Dispose();
            }
        }
    }
}
