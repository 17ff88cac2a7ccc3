// Stand-in for Unity's WWW and WWWForm: real asynchronous HTTP, always sent to the server named by
// GAME_SERVER_URL (default http://127.0.0.1:8650) with the URL's path and query, never to the URL's host.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        readonly Task task;
        byte[] body = new byte[0];

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER_URL") ?? "http://127.0.0.1:8650";
            var target = new Uri(new Uri(server), new Uri(url).PathAndQuery);
            var request = new HttpRequestMessage(postData == null ? HttpMethod.Get : HttpMethod.Post, target);
            if (postData != null) request.Content = new ByteArrayContent(postData);
            foreach (KeyValuePair<string, string> header in headers)
            {
                if (!request.Headers.TryAddWithoutValidation(header.Key, header.Value) && request.Content != null)
                {
                    request.Content.Headers.TryAddWithoutValidation(header.Key, header.Value);
                }
            }
            task = Send(request);
        }

        async Task Send(HttpRequestMessage request)
        {
            try
            {
                HttpResponseMessage response = await client.SendAsync(request);
                body = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public string error { get; private set; }
        public string text { get { return Encoding.UTF8.GetString(body); } }

        /// <summary>
        /// Dispose does nothing here, so the request keeps running. In Unity, disposing a WWW
        /// aborts any download still in progress.
        /// </summary>
        public void Dispose() { }
    }

    // Fields alone are sent url-encoded; with binary data the form is multipart.
    public class WWWForm
    {
        readonly List<(string name, byte[] value, string fileName, string mimeType)> parts = new List<(string, byte[], string, string)>();
        readonly string boundary = "----form" + Guid.NewGuid().ToString("N");
        bool multipart;

        public void AddField(string fieldName, string value) { parts.Add((fieldName, Encoding.UTF8.GetBytes(value), null, null)); }

        public void AddBinaryData(string fieldName, byte[] contents, string fileName = null, string mimeType = null)
        {
            multipart = true;
            parts.Add((fieldName, contents, fileName ?? fieldName + ".dat", mimeType ?? "application/octet-stream"));
        }

        public Dictionary<string, string> headers
        {
            get
            {
                return new Dictionary<string, string>
                {
                    { "Content-Type", multipart ? "multipart/form-data; boundary=" + boundary : "application/x-www-form-urlencoded" }
                };
            }
        }

        public byte[] data
        {
            get
            {
                var stream = new MemoryStream();
                foreach (var part in parts)
                {
                    if (!multipart)
                    {
                        if (stream.Length > 0) stream.WriteByte((byte)'&');
                        Write(stream, Uri.EscapeDataString(part.name) + "=" + Uri.EscapeDataString(Encoding.UTF8.GetString(part.value)));
                        continue;
                    }
                    Write(stream, "--" + boundary + "\r\nContent-Disposition: form-data; name=\"" + part.name + "\"");
                    if (part.fileName != null) Write(stream, "; filename=\"" + part.fileName + "\"\r\nContent-Type: " + part.mimeType);
                    Write(stream, "\r\n\r\n");
                    stream.Write(part.value);
                    Write(stream, "\r\n");
                }
                if (multipart && parts.Count > 0) Write(stream, "--" + boundary + "--\r\n");
                return stream.ToArray();
            }
        }

        static void Write(Stream stream, string s) { stream.Write(Encoding.UTF8.GetBytes(s)); }
    }
}
