// Stand-in for the game client's data plug-in: the game client can't be had here. It serves the
// data containers of a state file over ws://localhost:9420, the address GodlikeClient dials.
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json.Nodes;

namespace GameClient;

public static class GameClientStandIn
{
    /// <summary>
    /// Accepts clients until InToken is cancelled. Each client gets the whole state when it connects
    /// and again whenever the file changes, and its "get+N name" requests are answered.
    /// </summary>
    public static async Task Run(string InStatePath, CancellationToken InToken)
    {
        using var listener = new HttpListener();
        listener.Prefixes.Add("http://localhost:9420/");
        listener.Start();
        await using var stop = InToken.Register(listener.Stop);
        Console.WriteLine("Game client stand-in listening on ws://localhost:9420");

        while (!InToken.IsCancellationRequested)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch when (InToken.IsCancellationRequested)
            {
                break;
            }

            if (!context.Request.IsWebSocketRequest)
            {
                context.Response.StatusCode = 400;
                context.Response.Close();
                continue;
            }

            var socket = (await context.AcceptWebSocketAsync(null)).WebSocket;
            _ = Serve(socket, InStatePath, InToken);
        }
    }

    private static async Task Serve(WebSocket InSocket, string InStatePath, CancellationToken InToken)
    {
        Console.WriteLine("Client connected.");
        var sendLock = new SemaphoreSlim(1);
        async Task Send(string InJson)
        {
            // GodlikeClient reads a separate 4-byte length in this machine's byte order, then the text.
            var bytes = Encoding.UTF8.GetBytes(InJson);
            await sendLock.WaitAsync(InToken);
            try
            {
                await InSocket.SendAsync(BitConverter.GetBytes(bytes.Length), WebSocketMessageType.Binary, true, InToken);
                await InSocket.SendAsync(bytes, WebSocketMessageType.Text, true, InToken);
            }
            finally
            {
                sendLock.Release();
            }
        }

        async Task SendStateOnChange()
        {
            string? sent = null;
            while (InSocket.State == WebSocketState.Open)
            {
                var state = ReadState(InStatePath)?.ToJsonString();
                if (state != null && state != sent)
                    await Send(sent = state);
                await Task.Delay(100, InToken);
            }
        }

        try
        {
            var watcher = SendStateOnChange();
            var buffer = new byte[8192];
            while (InSocket.State == WebSocketState.Open)
            {
                using var request = new MemoryStream();
                WebSocketReceiveResult result;
                do
                {
                    result = await InSocket.ReceiveAsync(buffer, InToken);
                    request.Write(buffer, 0, result.Count);
                } while (!result.EndOfMessage);

                if (result.MessageType == WebSocketMessageType.Close)
                {
                    await InSocket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", InToken);
                    break;
                }

                var words = Encoding.UTF8.GetString(request.ToArray()).Split(' ', 2);
                if (words[0].StartsWith("get+") && words.Length == 2)
                {
                    var reply = new JsonObject
                    {
                        ["response+" + words[0]["get+".Length..]] = ReadState(InStatePath)?[words[1]]?.DeepClone()
                    };
                    await Send(reply.ToJsonString());
                }
                else
                    Console.WriteLine("Request: " + string.Join(' ', words));
            }

            await watcher;
        }
        catch (Exception ex) when (ex is WebSocketException or OperationCanceledException)
        {
        }

        Console.WriteLine("Client disconnected.");
    }

    /// <summary>
    /// Null while the file is missing or not yet a whole JSON object, as while it is being written.
    /// </summary>
    private static JsonObject? ReadState(string InStatePath)
    {
        try
        {
            return JsonNode.Parse(File.ReadAllText(InStatePath)) as JsonObject;
        }
        catch (Exception ex) when (ex is IOException or System.Text.Json.JsonException)
        {
            return null;
        }
    }
}
