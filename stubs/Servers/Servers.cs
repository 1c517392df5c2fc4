// Stands in for the three servers that the app calls, on one loopback port:
// - <base>db/: the data server that UpdateService reads (index.json lists the files of its data
//   folder, computed from the files; each file is sent as it is);
// - <base>portal/: the licence server, which refuses every request;
// - <base>v1/chat/completions: the chat service, which answers from the user's message (no model
//   can be had here).
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json;

namespace Ralbetor.Stubs;

public sealed class Servers : IDisposable
{
    readonly HttpListener _listener = new();
    readonly List<string> _requests = new();

    public string BaseUrl { get; }

    /// <summary>The data server's base: index.json and the files are under it.</summary>
    public string DbUrl => BaseUrl + "db/";

    /// <summary>The licence server's base, as the app's portal calls append their paths.</summary>
    public string PortalUrl => BaseUrl + "portal/";

    public string ChatUrl => BaseUrl + "v1/chat/completions";

    /// <summary>The data folder whose files the data server lists and sends.</summary>
    public string DataFolder { get; }

    /// <summary>Every path asked for, in order.</summary>
    public IReadOnlyList<string> Requests
    {
        get { lock (_requests) return _requests.ToList(); }
    }

    Servers(string dataFolder)
    {
        DataFolder = Path.GetFullPath(dataFolder ?? Path.Combine(AppContext.BaseDirectory, "ServerData"));
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        BaseUrl = $"http://127.0.0.1:{port}/";
        _listener.Prefixes.Add(BaseUrl);
        _listener.Start();
        _ = Task.Run(Serve);
    }

    /// <summary>Starts the servers; dataFolder defaults to the sample data shipped beside them.</summary>
    public static Servers Start(string dataFolder = null) => new(dataFolder);

    /// <summary>Points the app's settings at these servers.</summary>
    public Servers UseForApp()
    {
        Environment.SetEnvironmentVariable("RALBETOR_DB_URL", DbUrl);
        Environment.SetEnvironmentVariable("RALBETOR_PORTAL_URL", PortalUrl);
        Environment.SetEnvironmentVariable("OPENAI_API_URL", ChatUrl);
        return this;
    }

    async Task Serve()
    {
        while (_listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await _listener.GetContextAsync();
            }
            catch (Exception) when (!_listener.IsListening)
            {
                return;
            }
            _ = Task.Run(() => Answer(context));
        }
    }

    void Answer(HttpListenerContext context)
    {
        var path = Uri.UnescapeDataString(context.Request.Url.AbsolutePath);
        lock (_requests)
            _requests.Add(path);
        var response = context.Response;
        try
        {
            if (path == "/db/index.json")
                Send(response, 200, "application/json", JsonSerializer.Serialize(Directory.GetFiles(DataFolder)
                    .Select(f => new { Filename = Path.GetFileName(f), LastModified = File.GetLastWriteTimeUtc(f) })));
            else if (path.StartsWith("/db/") && DataFile(path[4..]) is string file)
                Send(response, 200, "application/octet-stream", File.ReadAllBytes(file));
            else if (path.StartsWith("/portal/"))
                Send(response, 403, "application/json", JsonSerializer.Serialize(new { error = "Solicitud rechazada por el servidor de licencias." }));
            else if (path == "/v1/chat/completions" && context.Request.HttpMethod == "POST")
                Send(response, 200, "application/json", ChatAnswer(context.Request));
            else
                Send(response, 404, "text/plain", "No encontrado");
        }
        catch (Exception ex)
        {
            Send(response, 500, "text/plain", ex.Message);
        }
    }

    /// <summary>A file of the data folder by its name; nothing outside the folder is sent.</summary>
    string DataFile(string name)
    {
        var file = Path.GetFullPath(Path.Combine(DataFolder, name));
        return Path.GetDirectoryName(file) == DataFolder && File.Exists(file) ? file : null;
    }

    static string ChatAnswer(HttpListenerRequest request)
    {
        using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
        using var body = JsonDocument.Parse(reader.ReadToEnd());
        var message = body.RootElement.GetProperty("messages").EnumerateArray()
            .Last(m => m.GetProperty("role").GetString() == "user").GetProperty("content").GetString();
        int words = message.Split(' ', StringSplitOptions.RemoveEmptyEntries).Length;
        var content = $"Recibí tu consulta de {words} palabra(s): «{message}». Este servidor de prueba no tiene un modelo que la responda.";
        return JsonSerializer.Serialize(new { choices = new[] { new { message = new { role = "assistant", content } } } });
    }

    static void Send(HttpListenerResponse response, int status, string contentType, string text) =>
        Send(response, status, contentType + "; charset=utf-8", Encoding.UTF8.GetBytes(text));

    static void Send(HttpListenerResponse response, int status, string contentType, byte[] body)
    {
        response.StatusCode = status;
        response.ContentType = contentType;
        response.ContentLength64 = body.Length;
        response.OutputStream.Write(body);
        response.Close();
    }

    public void Dispose() => _listener.Close();
}
