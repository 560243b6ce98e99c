// Stand-in for the game's web host (the router, bundle and localisation server): a small HTTP/1.1 server on 127.0.0.1.
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

/// <summary>
/// Serves what <see cref="WebContent"/> builds from the data folder. It also works as the target of the
/// standard http_proxy variable: absolute-URI request lines are served by their path, whatever host they name,
/// so the router URL the client names reaches this host and nothing else.
/// </summary>
public sealed class WebHost : IDisposable
{
    private const int MaxHeadBytes = 16 * 1024;

    private readonly TcpListener _listener;
    private readonly WebContent _content;
    private readonly CancellationTokenSource _stop = new CancellationTokenSource();

    /// <summary>The loopback port this host listens on.</summary>
    public int Port { get; }

    /// <summary>The SmartFox port that router.json names; read on every request, so it may be set after Start.</summary>
    public int SfsPort { get; set; }

    /// <summary>The host's base address, e.g. http://127.0.0.1:8080/ .</summary>
    public string Url { get { return "http://127.0.0.1:" + Port + "/"; } }

    private WebHost(TcpListener listener, WebContent content, int sfsPort)
    {
        _listener = listener;
        _content = content;
        SfsPort = sfsPort;
        Port = ((IPEndPoint) listener.LocalEndpoint).Port;
    }

    /// <summary>Starts listening on 127.0.0.1:port (0 picks a free port); the router names sfsPort.</summary>
    public static WebHost Start(int port, string dataDir, int sfsPort)
    {
        WebContent content = new WebContent(dataDir);
        TcpListener listener = new TcpListener(IPAddress.Loopback, port);
        listener.Start();
        WebHost host = new WebHost(listener, content, sfsPort);
        Task.Run(host.AcceptLoop);
        Console.WriteLine("web: listening on " + host.Url + " (bundles version " + content.BundlesVersion + ")");
        return host;
    }

    public void Dispose()
    {
        if (_stop.IsCancellationRequested)
        {
            return;
        }
        _stop.Cancel();
        _listener.Stop();
    }

    private async Task AcceptLoop()
    {
        while (!_stop.IsCancellationRequested)
        {
            TcpClient client;
            try
            {
                client = await _listener.AcceptTcpClientAsync(_stop.Token);
            }
            catch (Exception)
            {
                return;
            }
            _ = Task.Run(() => Serve(client));
        }
    }

    /// <summary>Answers requests on one connection until the client closes it or asks to close.</summary>
    private async Task Serve(TcpClient client)
    {
        using (client)
        {
            try
            {
                NetworkStream stream = client.GetStream();
                byte[] buffer = new byte[MaxHeadBytes];
                int filled = 0;
                while (!_stop.IsCancellationRequested)
                {
                    int headEnd;
                    while ((headEnd = FindHeadEnd(buffer, filled)) < 0)
                    {
                        if (filled == buffer.Length)
                        {
                            await Write(stream, "HEAD", 431, "text/plain", Encoding.ASCII.GetBytes("request head too large"), true);
                            return;
                        }
                        int read = await stream.ReadAsync(buffer, filled, buffer.Length - filled, _stop.Token);
                        if (read == 0)
                        {
                            return;
                        }
                        filled += read;
                    }

                    string head = Encoding.ASCII.GetString(buffer, 0, headEnd);
                    int rest = headEnd + 4;
                    Array.Copy(buffer, rest, buffer, 0, filled - rest);
                    filled -= rest;

                    bool close = await Answer(stream, head);
                    if (close)
                    {
                        return;
                    }
                }
            }
            catch (Exception e) when (e is IOException || e is OperationCanceledException || e is SocketException || e is ObjectDisposedException)
            {
                // the client went away or the host stopped
            }
        }
    }

    /// <summary>Answers one request head; returns true when the connection is to be closed.</summary>
    private async Task<bool> Answer(NetworkStream stream, string head)
    {
        string[] lines = head.Split("\r\n");
        string[] requestLine = lines[0].Split(' ');
        bool close = false;
        for (int i = 1; i < lines.Length; i++)
        {
            int colon = lines[i].IndexOf(':');
            if (colon > 0 && IsCloseHeader(lines[i].Substring(0, colon).Trim(), lines[i].Substring(colon + 1).Trim()))
            {
                close = true;
            }
            if (colon > 0 && lines[i].Substring(0, colon).Trim().Equals("Content-Length", StringComparison.OrdinalIgnoreCase)
                && lines[i].Substring(colon + 1).Trim() != "0")
            {
                close = true; // bodies are not read: answer and close rather than misread the body as a request
            }
        }

        if (requestLine.Length != 3 || !requestLine[2].StartsWith("HTTP/1."))
        {
            await Write(stream, "GET", 400, "text/plain", Encoding.ASCII.GetBytes("bad request"), true);
            return true;
        }
        close |= requestLine[2] == "HTTP/1.0";

        string method = requestLine[0];
        string path = PathOf(requestLine[1]);
        WebResponse response;
        if (method != "GET" && method != "HEAD")
        {
            response = WebResponse.Text(405, "method not allowed");
        }
        else if (path == null)
        {
            response = WebResponse.Text(400, "bad request target");
        }
        else
        {
            response = _content.Get(path, Port, SfsPort);
        }

        Console.WriteLine("web: " + method + " " + (path ?? requestLine[1]) + " -> " + response.Status);
        await Write(stream, method, response.Status, response.ContentType, response.Body, close);
        return close;
    }

    private static bool IsCloseHeader(string name, string value)
    {
        return (name.Equals("Connection", StringComparison.OrdinalIgnoreCase) || name.Equals("Proxy-Connection", StringComparison.OrdinalIgnoreCase))
               && value.Equals("close", StringComparison.OrdinalIgnoreCase);
    }

    /// <summary>
    /// The path of an origin-form ("/a/b?q") or absolute-form ("http://host/a/b?q") target, unescaped, with
    /// repeated slashes collapsed (the client joins URLs with an empty version part: ".../bundles//Android/...").
    /// </summary>
    private static string PathOf(string target)
    {
        string path;
        if (target.StartsWith("/"))
        {
            int query = target.IndexOfAny(new[] {'?', '#'});
            path = query < 0 ? target : target.Substring(0, query);
        }
        else if (Uri.TryCreate(target, UriKind.Absolute, out Uri uri) && (uri.Scheme == "http" || uri.Scheme == "https"))
        {
            path = uri.AbsolutePath;
        }
        else
        {
            return null;
        }

        path = Uri.UnescapeDataString(path);
        while (path.Contains("//"))
        {
            path = path.Replace("//", "/");
        }
        return path;
    }

    private static int FindHeadEnd(byte[] buffer, int count)
    {
        for (int i = 0; i + 3 < count; i++)
        {
            if (buffer[i] == '\r' && buffer[i + 1] == '\n' && buffer[i + 2] == '\r' && buffer[i + 3] == '\n')
            {
                return i;
            }
        }
        return -1;
    }

    private static async Task Write(NetworkStream stream, string method, int status, string contentType, byte[] body, bool close)
    {
        string head = "HTTP/1.1 " + status + " " + Reason(status) + "\r\n" +
                      "Content-Type: " + contentType + "\r\n" +
                      "Content-Length: " + body.Length + "\r\n" +
                      "Cache-Control: no-cache\r\n" +
                      (close ? "Connection: close\r\n" : string.Empty) + "\r\n";
        byte[] headBytes = Encoding.ASCII.GetBytes(head);
        await stream.WriteAsync(headBytes, 0, headBytes.Length);
        if (method != "HEAD")
        {
            await stream.WriteAsync(body, 0, body.Length);
        }
        await stream.FlushAsync();
    }

    private static string Reason(int status)
    {
        switch (status)
        {
            case 200: return "OK";
            case 400: return "Bad Request";
            case 404: return "Not Found";
            case 405: return "Method Not Allowed";
            case 431: return "Request Header Fields Too Large";
            default: return "Error";
        }
    }
}
