// Stand-in for Unity's networking: UnityWebRequest makes the real HTTP request with HttpClient when sent and
// reports done on the next frame; Ping sends a real ICMP echo, always to Ping.Address (127.0.0.1), never to the
// address the game names. Written from the calls in src/ and the REST client stand-in.
using System;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public sealed class Ping
    {
        /// <summary>The setting every ping goes to.</summary>
        public static string Address = "127.0.0.1";
        public bool isDone { get; private set; }
        public int time { get; private set; } = -1;
        readonly System.Net.NetworkInformation.Ping sender = new System.Net.NetworkInformation.Ping();

        public Ping(string address)
        {
            var echo = sender.SendPingAsync(Address, 1000);
            new AsyncOperation(() =>
            {
                try
                {
                    var reply = echo.Result;
                    time = reply.Status == System.Net.NetworkInformation.IPStatus.Success ? (int)reply.RoundtripTime : -1;
                }
                catch (Exception)
                {
                    time = -1;
                }
                isDone = true;
            });
        }

        public void DestroyPing() => sender.Dispose();
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public byte[] data { get; internal set; }
        public string text => data == null ? null : Encoding.UTF8.GetString(data);
        internal virtual void Receive(byte[] body) => data = body;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    /// <summary>Writes the body to the file.</summary>
    public sealed class DownloadHandlerFile : DownloadHandler
    {
        readonly string path;
        public DownloadHandlerFile(string path) { this.path = path; }
        internal override void Receive(byte[] body)
        {
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.WriteAllBytes(path, body);
        }
    }

    public class UploadHandler
    {
        internal byte[] data;
    }

    public sealed class UploadHandlerRaw : UploadHandler
    {
        public UploadHandlerRaw(byte[] data) { this.data = data; }
    }

    public sealed class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(Action work) : base(work) { }
    }

    public sealed class UnityWebRequest
    {
        public const string kHttpVerbGET = "GET";
        public const string kHttpVerbPUT = "PUT";
        /// <summary>
        /// Requests here give up after five seconds and are then reported as network errors.
        /// Unity's default timeout of zero sets no limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public string url, method;
        public DownloadHandler downloadHandler;
        public UploadHandler uploadHandler;
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get; private set; }
        string contentType = "application/json";

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }

        public UnityWebRequest(string url, string method, DownloadHandler downloadHandler, UploadHandler uploadHandler) : this(url, method)
        {
            this.downloadHandler = downloadHandler;
            this.uploadHandler = uploadHandler;
        }

        /// <summary>Nothing is held open between requests here, so there is nothing to release.</summary>
        public void Dispose() { }

        /// <summary>
        /// This stub keeps only Content-Type and drops every other header unsent. Unity sends every
        /// header set here with the request.
        /// </summary>
        public void SetRequestHeader(string name, string value)
        {
            if (name.Equals("Content-Type", StringComparison.OrdinalIgnoreCase)) contentType = value;
        }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            var request = new HttpRequestMessage(new HttpMethod(method), url);
            if (uploadHandler != null)
                request.Content = new ByteArrayContent(uploadHandler.data) { Headers = { { "Content-Type", contentType } } };
            Task<HttpResponseMessage> sent = client.SendAsync(request);
            return new UnityWebRequestAsyncOperation(() =>
            {
                try
                {
                    var response = sent.Result;
                    var body = response.Content.ReadAsByteArrayAsync().Result;
                    responseCode = (long)response.StatusCode;
                    // Here the body reaches the download handler only on a success status, so
                    // after an HTTP error downloadHandler.text stays null. Unity fills the handler
                    // with the body of error responses too.
                    if (response.IsSuccessStatusCode) downloadHandler?.Receive(body);
                    else
                    {
                        isHttpError = true;
                        error = "HTTP/1.1 " + responseCode + " " + response.ReasonPhrase;
                    }
                }
                catch (Exception e)
                {
                    isNetworkError = true;
                    error = (e.InnerException ?? e).Message;
                }
            });
        }
    }
}
