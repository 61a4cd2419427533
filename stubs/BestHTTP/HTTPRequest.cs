// Stands in for BestHTTP (Best HTTP asset for Unity): one HTTP request, sent over
// System.Net.Http.HttpClient. The network work runs off the frame loop; the final State, Response
// and Exception are set and the finished-callback is called on the frame loop (PlayerLoop.Post),
// as BestHTTP calls back on Unity's main thread. A coroutine may also `yield return` the request:
// it waits until the request has ended.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using BestHTTP.Forms;
using UnityEngine;

namespace BestHTTP
{
    public class HTTPRequest : IEnumerator
    {
        // One client per connect timeout; cookies are kept across requests as BestHTTP does.
        private static readonly Dictionary<TimeSpan, HttpClient> s_clients = new Dictionary<TimeSpan, HttpClient>();
        private static readonly CookieContainer s_cookies = new CookieContainer();

        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public OnRequestFinishedDelegate Callback { get; set; }
        public byte[] RawData { get; set; }
        public HTTPFormUsage FormUsage { get; set; }
        public TimeSpan Timeout { get; set; }
        public TimeSpan ConnectTimeout { get; set; }
        public object Tag { get; set; }

        public HTTPRequestStates State { get; private set; }
        public HTTPResponse Response { get; private set; }
        public Exception Exception { get; private set; }

        private readonly Dictionary<string, List<string>> m_headers = new Dictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
        private readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();
        private CancellationTokenSource m_cancel;
        private volatile bool m_aborted;

        public HTTPRequest(Uri uri) : this(uri, HTTPMethods.Get, null) { }

        public HTTPRequest(Uri uri, OnRequestFinishedDelegate callback) : this(uri, HTTPMethods.Get, callback) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType) : this(uri, methodType, null) { }

        public HTTPRequest(Uri uri, HTTPMethods methodType, OnRequestFinishedDelegate callback)
        {
            Uri = uri;
            MethodType = methodType;
            Callback = callback;
            Timeout = TimeSpan.FromSeconds(60);
            ConnectTimeout = TimeSpan.FromSeconds(20);
            State = HTTPRequestStates.Initial;
        }

        public void AddField(string fieldName, string value)
        {
            m_fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void AddHeader(string name, string value)
        {
            List<string> values;
            if (!m_headers.TryGetValue(name, out values))
            {
                values = new List<string>();
                m_headers.Add(name, values);
            }
            values.Add(value);
        }

        public void SetHeader(string name, string value)
        {
            m_headers[name] = new List<string> { value };
        }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Queued;
            m_cancel = new CancellationTokenSource();
            HttpRequestMessage message = BuildMessage();
            HttpClient client = GetClient(ConnectTimeout);
            CancellationTokenSource cancel = m_cancel;
            cancel.CancelAfter(Timeout);
            PlayerLoop.Track(Task.Run(() => Run(client, message, cancel)));
            return this;
        }

        public void Abort()
        {
            if (State >= HTTPRequestStates.Finished)
            {
                return;
            }
            m_aborted = true;
            if (m_cancel != null)
            {
                m_cancel.Cancel();
            }
            else
            {
                // Not sent yet: nothing is running, so the request ends here.
                PlayerLoop.Post(() => Finish(HTTPRequestStates.Aborted, null, null));
            }
        }

        private HttpRequestMessage BuildMessage()
        {
            HttpRequestMessage message = new HttpRequestMessage(new HttpMethod(MethodType.ToString().ToUpperInvariant()), Uri);
            if (RawData != null)
            {
                message.Content = new ByteArrayContent(RawData);
            }
            else if (m_fields.Count > 0)
            {
                if (FormUsage == HTTPFormUsage.Multipart)
                {
                    MultipartFormDataContent multipart = new MultipartFormDataContent();
                    foreach (KeyValuePair<string, string> field in m_fields)
                    {
                        multipart.Add(new StringContent(field.Value ?? string.Empty), field.Key);
                    }
                    message.Content = multipart;
                }
                else
                {
                    message.Content = new FormUrlEncodedContent(m_fields);
                }
            }
            foreach (KeyValuePair<string, List<string>> header in m_headers)
            {
                if (message.Headers.TryAddWithoutValidation(header.Key, header.Value))
                {
                    continue;
                }
                if (message.Content != null)
                {
                    message.Content.Headers.Remove(header.Key);
                    message.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            return message;
        }

        private async Task Run(HttpClient client, HttpRequestMessage message, CancellationTokenSource cancel)
        {
            HTTPRequestStates state;
            HTTPResponse response = null;
            Exception exception = null;
            PlayerLoop.Post(() => { if (State == HTTPRequestStates.Queued) State = HTTPRequestStates.Processing; });
            try
            {
                using (HttpResponseMessage answer = await client.SendAsync(message, cancel.Token))
                {
                    byte[] data = await answer.Content.ReadAsByteArrayAsync(cancel.Token);
                    Dictionary<string, List<string>> headers = new Dictionary<string, List<string>>();
                    foreach (KeyValuePair<string, IEnumerable<string>> header in answer.Headers)
                    {
                        headers[header.Key.ToLowerInvariant()] = new List<string>(header.Value);
                    }
                    foreach (KeyValuePair<string, IEnumerable<string>> header in answer.Content.Headers)
                    {
                        headers[header.Key.ToLowerInvariant()] = new List<string>(header.Value);
                    }
                    response = new HTTPResponse((int)answer.StatusCode, answer.ReasonPhrase, data, headers);
                    state = HTTPRequestStates.Finished;
                }
            }
            catch (OperationCanceledException e)
            {
                if (m_aborted)
                {
                    state = HTTPRequestStates.Aborted;
                }
                else if (cancel.IsCancellationRequested)
                {
                    state = HTTPRequestStates.TimedOut;
                }
                else
                {
                    // The handler's connect timeout fired.
                    state = HTTPRequestStates.ConnectionTimedOut;
                }
                exception = e;
            }
            catch (Exception e)
            {
                state = m_aborted ? HTTPRequestStates.Aborted : HTTPRequestStates.Error;
                exception = e;
            }
            finally
            {
                message.Dispose();
            }
            PlayerLoop.Post(() => Finish(state, response, exception));
        }

        private void Finish(HTTPRequestStates state, HTTPResponse response, Exception exception)
        {
            if (State >= HTTPRequestStates.Finished)
            {
                return;
            }
            State = state;
            Response = response;
            Exception = exception;
            if (Callback == null)
            {
                return;
            }
            try
            {
                Callback(this, response);
            }
            catch (Exception e)
            {
                // BestHTTP logs an exception thrown by the callback and goes on.
                Debug.LogException(e);
            }
        }

        private static HttpClient GetClient(TimeSpan connectTimeout)
        {
            lock (s_clients)
            {
                HttpClient client;
                if (!s_clients.TryGetValue(connectTimeout, out client))
                {
                    SocketsHttpHandler handler = new SocketsHttpHandler();
                    handler.ConnectTimeout = connectTimeout;
                    handler.CookieContainer = s_cookies;
                    handler.UseCookies = true;
                    client = new HttpClient(handler);
                    client.Timeout = System.Threading.Timeout.InfiniteTimeSpan;
                    s_clients.Add(connectTimeout, client);
                }
                return client;
            }
        }

        // A coroutine that yields the request waits until it has ended.
        public object Current { get { return null; } }

        public bool MoveNext()
        {
            return State < HTTPRequestStates.Finished;
        }

        public void Reset()
        {
            throw new NotImplementedException();
        }
    }
}
