// Stand-in for UnityEngine.Networking.UnityWebRequest and its helpers: real HTTP GET through HttpClient (which honours http_proxy), finished asynchronously and read on the caller's thread.
using System;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest : IDisposable
    {
        static HttpClient client;
        static string clientProxy;

        // The http_proxy variable is read when a request is sent (not once per process), so a test can point it at a web stand-in it starts.
        static HttpClient Client()
        {
            var proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            if (client != null && proxy == clientProxy) return client;
            var handler = new HttpClientHandler();
            if (!string.IsNullOrEmpty(proxy))
            {
                var noProxy = (Environment.GetEnvironmentVariable("no_proxy") ?? Environment.GetEnvironmentVariable("NO_PROXY") ?? "")
                    .Split(',', StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries);
                handler.Proxy = new WebProxy(proxy, true, Array.ConvertAll(noProxy, h => System.Text.RegularExpressions.Regex.Escape(h.TrimStart('.', '*'))));
                handler.UseProxy = true;
            }
            clientProxy = proxy;
            // Every request times out after 60 seconds and then reports "Request timeout", while
            // Unity applies no timeout unless the request's timeout property is set.
            return client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(60) };
        }
        readonly CancellationTokenSource cancel = new CancellationTokenSource();
        Task<(long code, string reason, byte[] body)> task;
        bool finished;

        public UnityWebRequest(string url, string method) { this.url = url; this.method = method; }
        public static UnityWebRequest Get(string uri) => new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerBuffer() };

        public string url { get; set; }
        public string method { get; set; }
        public DownloadHandler downloadHandler { get; set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError => responseCode >= 400;
        public bool isDone { get { Poll(); return finished; } }

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            if (task != null) throw new InvalidOperationException("UnityWebRequest has already been sent; its field cannot be modified");
            task = Allowed(url) ? Fetch(url, cancel.Token)
                : Task.FromException<(long, string, byte[])>(new HttpRequestException("Cannot resolve destination host (this stand-in reaches only 127.0.0.1: set http_proxy to a loopback web stand-in)"));
            return new UnityWebRequestAsyncOperation(this);
        }

        // Runs never leave the machine: a request goes out only to a loopback address, or through a loopback http_proxy.
        static bool Allowed(string url)
        {
            if (!Uri.TryCreate(url, UriKind.Absolute, out var uri)) return true; // HttpClient reports the bad address
            if (uri.IsLoopback) return true;
            var proxy = Environment.GetEnvironmentVariable("http_proxy") ?? Environment.GetEnvironmentVariable("HTTP_PROXY");
            return uri.Scheme == "http" && Uri.TryCreate(proxy, UriKind.Absolute, out var p) && p.IsLoopback;
        }

        static async Task<(long, string, byte[])> Fetch(string url, CancellationToken token)
        {
            using (var response = await Client().GetAsync(url, token).ConfigureAwait(false))
                return ((long)response.StatusCode, response.ReasonPhrase, await response.Content.ReadAsByteArrayAsync(token).ConfigureAwait(false));
        }

        internal void Poll()
        {
            if (finished || task == null || !task.IsCompleted) return;
            finished = true;
            if (task.IsCompletedSuccessfully)
            {
                var (code, reason, body) = task.Result;
                responseCode = code;
                if (code >= 400) error = "HTTP/1.1 " + code + " " + reason;
                downloadHandler?.Receive(body, this);
            }
            else
            {
                isNetworkError = true;
                error = cancel.IsCancellationRequested ? "Request aborted" : Describe(task.Exception?.GetBaseException());
            }
        }
        static string Describe(Exception e) => e is TaskCanceledException ? "Request timeout" : e is HttpRequestException h ? (h.InnerException?.Message ?? h.Message) : e?.Message ?? "Unknown error";
        internal void Fail(string message) => error = message;

        public void Abort() { if (!finished) cancel.Cancel(); }
        public void Dispose() => Abort();
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal UnityWebRequestAsyncOperation(UnityWebRequest request) { webRequest = request; }
        public UnityWebRequest webRequest { get; }
        internal override void Poll() { if (webRequest.isDone) Complete(); }
    }

    public abstract class DownloadHandler
    {
        public byte[] data { get; private set; }
        public string text => data == null ? null : System.Text.Encoding.UTF8.GetString(data);
        internal virtual void Receive(byte[] body, UnityWebRequest request) => data = body;
    }

    public sealed class DownloadHandlerBuffer : DownloadHandler { }

    public sealed class DownloadHandlerAssetBundle : DownloadHandler
    {
        AssetBundle bundle;
        /// <summary>
        /// The url and crc are ignored, so no CRC check is made, unlike Unity, which fails the
        /// request when a nonzero CRC does not match.
        /// </summary>
        public DownloadHandlerAssetBundle(string url, uint crc) { }
        public static AssetBundle GetContent(UnityWebRequest www) => (www.downloadHandler as DownloadHandlerAssetBundle)?.bundle;

        internal override void Receive(byte[] body, UnityWebRequest request)
        {
            base.Receive(body, request);
            if (request.responseCode >= 400) return;
            // Bundles are read as JSON through AssetBundle.FromJson, not Unity's binary format; a
            // non-JSON body gives an empty bundle when the URL contains /scenes/, otherwise the
            // decompression error.
            try { bundle = AssetBundle.FromJson(text, request.url); }
            catch (Newtonsoft.Json.JsonException)
            {
                if (request.url.Contains("/scenes/")) bundle = AssetBundle.FromJson("{\"assets\":[]}", request.url);
                else request.Fail("Failed to decompress data for the AssetBundle '" + request.url + "'.");
            }
        }
    }

    public static class UnityWebRequestAssetBundle
    {
        public static UnityWebRequest GetAssetBundle(string uri) => GetAssetBundle(uri, 0u);
        public static UnityWebRequest GetAssetBundle(string uri, uint crc) =>
            new UnityWebRequest(uri, "GET") { downloadHandler = new DownloadHandlerAssetBundle(uri, crc) };
        /// <summary>
        /// The hash is dropped here, so nothing is cached by version, while Unity uses it with its
        /// bundle cache.
        /// </summary>
        public static UnityWebRequest GetAssetBundle(string uri, Hash128 hash, uint crc) => GetAssetBundle(uri, crc);
    }
}
