// Stand-in for the relay server and the phone app, neither of which can be had here. It keeps to
// the wire protocol of the tray program: every frame is a JSON object with MsgType and Message.
//   dotnet run --project stubs/Relay [--urls http://host:port]   the relay, on http://localhost:8080
//   dotnet run --project stubs/Relay -- phone bb://<id> [--server ws://host:port/]   a phone
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;

if (args.Length > 0 && args[0] == "phone")
    return await RunPhone(args);

var builder = WebApplication.CreateBuilder(args);
if (builder.Configuration["urls"] == null)
    builder.WebHost.UseUrls("http://localhost:8080");
var app = builder.Build();
var lobbies = new ConcurrentDictionary<string, Session>();

app.UseWebSockets();
app.Run(async context =>
{
    if (!context.WebSockets.IsWebSocketRequest)
    {
        context.Response.StatusCode = StatusCodes.Status400BadRequest;
        return;
    }
    var peer = new Peer(await context.WebSockets.AcceptWebSocketAsync());
    string id = context.Request.Path.Value!.Trim('/');
    if (id == "")
        await OpenLobby(peer);
    else
        await JoinLobby(id, peer);
});
app.Run();
return 0;

// A WebSocket at "/" is an app: it gets a new session id and waits in the lobby for a phone.
async Task OpenLobby(Peer appPeer)
{
    var session = new Session(Guid.NewGuid().ToString("N"), appPeer);
    await appPeer.Send(Frame("lobby", session.Id));
    lobbies[session.Id] = session;
    Console.WriteLine($"lobby {session.Id}");
    await RelayFrames(session, appPeer);
}

// A WebSocket at "/<id>" is a phone: it joins an open lobby that has no phone yet, or is closed.
async Task JoinLobby(string id, Peer phone)
{
    if (!lobbies.TryGetValue(id, out var session) || Interlocked.CompareExchange(ref session.Phone, phone, null) != null)
    {
        Console.WriteLine($"refused {id}");
        await phone.Socket.CloseAsync(WebSocketCloseStatus.PolicyViolation, "no such lobby", CancellationToken.None);
        return;
    }
    // The phone hears first, so that no beam from the app can reach it before its session message.
    await phone.Send(Frame("session", id));
    await session.App.Send(Frame("session", id));
    Console.WriteLine($"session {id}");
    await RelayFrames(session, phone);
}

// Hands each beam of a session to the other side unchanged; when either side closes, closes the
// other and forgets the session.
async Task RelayFrames(Session session, Peer from)
{
    try
    {
        for (string? text; (text = await from.Receive()) != null;)
        {
            using var frame = JsonDocument.Parse(text);
            Peer? to = session.Other(from);
            if (to != null && frame.RootElement.GetProperty("MsgType").GetString() == "beam")
            {
                Console.WriteLine($"beam {session.Id} {frame.RootElement.GetProperty("Message").GetString()}");
                await to.Send(text);
            }
        }
    }
    catch (WebSocketException)
    {
        // The peer went away without a close handshake: that too ends the session.
    }
    if (lobbies.TryRemove(session.Id, out _))
        Console.WriteLine($"closed {session.Id}");
    await from.Close();
    if (session.Other(from) is Peer other)
        await other.Close();
}

// Joins the session bb://<id>, prints each beam that the app sends and beams each line of input.
static async Task<int> RunPhone(string[] args)
{
    string server = "ws://localhost:8080/";
    string? id = null;
    for (int i = 1; i < args.Length; i++)
    {
        if (args[i] == "--server" && i + 1 < args.Length)
            server = args[++i];
        else
            id = args[i].StartsWith("bb://") ? args[i].Substring("bb://".Length) : args[i];
    }
    if (id == null)
    {
        Console.Error.WriteLine("usage: phone bb://<id> [--server ws://host:port/]");
        return 2;
    }

    var socket = new ClientWebSocket();
    await socket.ConnectAsync(new Uri(server + id), CancellationToken.None);
    var phone = new Peer(socket);
    var reading = Task.Run(async () =>
    {
        for (string? text; (text = await phone.Receive()) != null;)
        {
            using var frame = JsonDocument.Parse(text);
            string? type = frame.RootElement.GetProperty("MsgType").GetString();
            if (type == "session")
                Console.Error.WriteLine($"joined session {id}");
            else if (type == "beam")
                Console.WriteLine(frame.RootElement.GetProperty("Message").GetString());
        }
    });
    var typing = Task.Run(async () =>
    {
        for (string? line; (line = Console.ReadLine()) != null;)
            await phone.Send(Frame("beam", line));
    });

    if (await Task.WhenAny(reading, typing) == reading)
    {
        Console.Error.WriteLine("the relay closed the session");
        await phone.Close();
        return 1;
    }
    await phone.Close();
    await reading;
    return 0;
}

static string Frame(string msgType, string message) =>
    JsonSerializer.Serialize(new { MsgType = msgType, Message = message });

class Session(string id, Peer app)
{
    public string Id { get; } = id;
    public Peer App { get; } = app;
    public Peer? Phone;

    // The side that a frame from this peer goes to; null while a lobby has no phone.
    public Peer? Other(Peer from) => from == App ? Phone : App;
}

// One side of a session; sends are serialized, as a WebSocket takes one send at a time.
class Peer(WebSocket socket)
{
    readonly SemaphoreSlim sending = new(1, 1);

    public WebSocket Socket { get; } = socket;

    public async Task Send(string text)
    {
        await sending.WaitAsync();
        try
        {
            await Socket.SendAsync(Encoding.UTF8.GetBytes(text), WebSocketMessageType.Text, true, CancellationToken.None);
        }
        finally
        {
            sending.Release();
        }
    }

    // Returns the next text frame, or null when the other side closes.
    public async Task<string?> Receive()
    {
        var buffer = new byte[4096];
        using var text = new MemoryStream();
        while (true)
        {
            var result = await Socket.ReceiveAsync(buffer, CancellationToken.None);
            if (result.MessageType == WebSocketMessageType.Close)
                return null;
            text.Write(buffer, 0, result.Count);
            if (result.EndOfMessage)
                return Encoding.UTF8.GetString(text.ToArray());
        }
    }

    // Sends this side's close frame, unless it was sent already or the socket is gone.
    public async Task Close()
    {
        await sending.WaitAsync();
        try
        {
            if (Socket.State == WebSocketState.Open || Socket.State == WebSocketState.CloseReceived)
                await Socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
        }
        finally
        {
            sending.Release();
        }
    }
}
