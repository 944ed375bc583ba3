using System.Net;
using System.Net.Sockets;
using System.Text;
using LorbeRel.Infrastructure.Api;

namespace LorbeRel.Tests.Application;

/// <summary>
/// An outside API server on 127.0.0.1 (a free port) for the client's tests: it records each request
/// (method, path, body, authorization) and answers with the status and body its test's answer gives,
/// a body in the API's JSON unless it is already text (none is empty), sent with its length: without
/// one, HttpListener sends an empty body as an end chunk followed by a second one, which a client
/// reusing the connection reads as its next answer's status line.
/// </summary>
internal sealed class ApiStandIn : IDisposable
{
    private readonly HttpListener _listener = new();
    private readonly Func<HttpListenerRequest, string, Task<(int Status, object? Body)>> _answer;
    private readonly List<(string Method, string Path, string Body, string? Authorization)> _requests = new();
    public readonly Uri Address;

    public ApiStandIn(Func<HttpListenerRequest, string, (int Status, object? Body)> answer)
        : this((request, body) => Task.FromResult(answer(request, body)))
    {
    }

    public ApiStandIn(Func<HttpListenerRequest, string, Task<(int Status, object? Body)>> answer)
    {
        _answer = answer;
        using var socket = new TcpListener(IPAddress.Loopback, 0);
        socket.Start();
        Address = new Uri($"http://127.0.0.1:{((IPEndPoint)socket.LocalEndpoint).Port}/");
        socket.Stop();
        _listener.Prefixes.Add(Address.ToString());
        _listener.Start();
        _ = Serve();
    }

    private async Task Serve()
    {
        while (_listener.IsListening)
        {
            var context = await _listener.GetContextAsync();
            var request = context.Request;
            var body = await new StreamReader(request.InputStream).ReadToEndAsync();
            lock (_requests) _requests.Add((request.HttpMethod, request.Url!.AbsolutePath, body, request.Headers["Authorization"]));
            var (status, answer) = await _answer(request, body);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            var bytes = Encoding.UTF8.GetBytes(answer switch { null => "", string text => text, _ => ApiJson.Serialize(answer) });
            context.Response.ContentLength64 = bytes.Length;
            await context.Response.OutputStream.WriteAsync(bytes);
            context.Response.Close();
        }
    }

    public (string Method, string Path, string Body, string? Authorization)[] Sent(string path)
    {
        lock (_requests) return _requests.Where(r => r.Path == path).ToArray();
    }

    public void Dispose() => _listener.Close();
}
