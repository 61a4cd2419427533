// Stands in for BestHTTP (Best HTTP asset for Unity): the server's answer to an HTTPRequest.
// Header names are kept in lower case, as BestHTTP does.
using System.Collections.Generic;
using System.Text;

namespace BestHTTP
{
    public class HTTPResponse
    {
        public int StatusCode { get; private set; }
        public string Message { get; private set; }
        public bool IsSuccess { get { return StatusCode >= 200 && StatusCode < 300; } }
        public byte[] Data { get; private set; }
        public Dictionary<string, List<string>> Headers { get; private set; }

        private string m_dataAsText;
        public string DataAsText
        {
            get
            {
                if (Data == null)
                {
                    return string.Empty;
                }
                if (m_dataAsText == null)
                {
                    m_dataAsText = Encoding.UTF8.GetString(Data);
                }
                return m_dataAsText;
            }
        }

        internal HTTPResponse(int statusCode, string message, byte[] data, Dictionary<string, List<string>> headers)
        {
            StatusCode = statusCode;
            Message = message ?? string.Empty;
            Data = data;
            Headers = headers;
        }

        public List<string> GetHeaderValues(string name)
        {
            List<string> values;
            Headers.TryGetValue(name.ToLowerInvariant(), out values);
            return values;
        }

        public string GetFirstHeaderValue(string name)
        {
            List<string> values = GetHeaderValues(name);
            return values != null && values.Count > 0 ? values[0] : null;
        }
    }
}
