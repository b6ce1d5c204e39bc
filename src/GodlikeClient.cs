/*
 * Keeps one WebSocket connection to a server on a background task, sends numbered text commands,
 * and hands JSON replies back either to the caller that is waiting or to subscribers. Start makes
 * a new socket and runs connect-then-receive. Receive reads length-prefixed messages and
 * ProcessContent parses each one: it stores "response+N" entries in Responses for
 * SendMessageInternal to collect, and it calls subscribers when a watched container or key has
 * changed. Values remembers the last string delivered for each key, so unchanged data is not sent
 * to callbacks again. Subscribers is shared by the script thread and the receive task, and every
 * access to it is locked.
 */
using System.Collections.Concurrent;
using System.Net.WebSockets;
using System.Text;
using System.Text.Json;
using Portal.Printing;
using Portal.Script;
using Portal.Utility;

namespace OSRSHelpers;

public class GodlikeClient
{
    private ClientWebSocket WebSocketClient { get; set; } = new();
    /// <summary>
    /// The key is (container, child key); an empty child key stands for the whole container object.
    /// </summary>
    private Dictionary<(string, string), List<Action<string>>> Subscribers { get; } = new();
    /// <summary>
    /// Holds the last text handed to callbacks for each key, and is compared as a string to decide
    /// whether to fire.
    /// </summary>
    private Dictionary<(string, string), string> Values { get; } = new();
    /// <summary>
    /// Ids start at int.MinValue and wrap back to it after int.MaxValue, so they cycle through the
    /// whole int range.
    /// </summary>
    private int LastMessageID { get; set; } = int.MinValue;
    /// <summary>
    /// Concurrent because the receive task adds replies while the sending thread removes them.
    /// </summary>
    private ConcurrentDictionary<string, JsonElement> Responses { get; } = new();

    public void Start()
    {
        // Stop disposes the socket, so each start dials on a new one.
        WebSocketClient = new();
        Task.Run(StartWebSocket);
    }

    public void Stop()
    {
        // Clearing subscribers first means a later Start begins with no callbacks left over from
        // this run.
        lock (Subscribers) Subscribers.Clear();

        PrintManager.PrintMinor("Stopping WebSocket connection...");
        StopWebSocket(WebSocketClient);
        PrintManager.PrintMinor("WebSocket connection stopped.");
    }

    public JsonElement? SendMessage(string InMessage, bool InbWaitForResponse)
    {
        // Blocks the caller on the async send, and on the wait for a reply if one was asked for;
        // the result is taken from Item1 of what ThreadHelpers.WaitWithReturn returns.
        return ThreadHelpers.WaitWithReturn(Task.Run(() => SendMessageInternal(InMessage, InbWaitForResponse))).Item1;
    }

    private async Task<JsonElement?> SendMessageInternal(string InMessage, bool InbWaitForResponse)
    {
        try
        {
            // Polls every 100 ms until the socket is open, checking on each pass that the script
            // is still running.
            while (WebSocketClient.State != WebSocketState.Open)
            {
                ScriptManager.AssertScriptRunning(false);

                PrintManager.PrintError("Could not send message, WebSocket is not open, retrying in 100ms...",
                    "Godlike Client");

                ScriptStatics.Wait(100, false);
            }

            // Tags the first word with the id, e.g. "move 3 4" with id 7 becomes "move+7 3 4"; a
            // single word "ping" becomes "ping+7 " with a trailing space.
            var split = InMessage.Split(' ');
            // The id is captured before the counter moves on, so the reply key looked up below
            // matches this message.
            var messageId = LastMessageID;
            var message = $"{split[0]}+{messageId}" + " " + string.Join(' ', split.Skip(1));
            LastMessageID = LastMessageID == int.MaxValue ? int.MinValue : LastMessageID + 1;
            ScriptManager.AssertScriptRunning(false);
            await Send(message);
            // Fire-and-forget sends return null at once.
            if (!InbWaitForResponse) return null;

            // Polls every 1 ms for the "response+{id}" entry that ProcessContent stores, removing
            // it when found; if the socket leaves the Open state first, the loop ends and null is
            // returned.
            while (WebSocketClient.State == WebSocketState.Open)
            {
                ScriptManager.AssertScriptRunning(false);
                if (Responses.TryRemove($"response+{messageId}", out var responseValue))
                {
                    PrintManager.PrintMinor("Response received: " + responseValue);
                    return responseValue;
                }

                ScriptStatics.Wait(1, false);
            }
        }
        catch (Exception ex)
        {
            // Any failure aborts and disposes the current socket, which stays unusable until Start
            // is called again.
            StopWebSocket(WebSocketClient);
            PrintWebsocketException(ex);
        }

        return null;
    }

    /// <summary>
    /// Runs for the life of the connection; it catches everything itself because, as an async void
    /// method, it has no caller to pass errors to.
    /// </summary>
    private async void StartWebSocket()
    {
        // A failure stops this start's own socket, not one that a later Start has made since.
        var webSocket = WebSocketClient;
        try
        {
            ScriptManager.AssertScriptRunning(false);
            PrintManager.PrintMinor("Connecting to WebSocket server...");
            await WebSocketClient.ConnectAsync(new Uri("ws://localhost:9420"), ScriptManager.ScriptThreadCancellationToken);
            PrintManager.PrintMinor("Connected to WebSocket!");
            // Receive keeps this task busy until the socket is no longer open.
            await Receive();
        }
        catch (Exception ex)
        {
            StopWebSocket(webSocket);
            PrintWebsocketException(ex);
        }
    }

    private async Task Send(string InMessage)
    {
        ScriptManager.AssertScriptRunning(false);
        // Each command goes out as one complete UTF-8 text frame.
        await WebSocketClient.SendAsync(new ArraySegment<byte>(Encoding.UTF8.GetBytes(InMessage)),
            WebSocketMessageType.Text, true, ScriptManager.ScriptThreadCancellationToken);
        ScriptManager.AssertScriptRunning(false);
        PrintManager.PrintMinor("Message sent: " + InMessage);
    }

    private async Task Receive()
    {
        // Ends once the socket leaves the Open state, for example after GetWebSocketMessage
        // answers a Close frame or StopWebSocket aborts it.
        while (WebSocketClient.State == WebSocketState.Open)
        {
            var message = await GetWebSocketMessage();
            // Null means a bad length or a close; continuing lets the loop test the socket state
            // again.
            if (message == null)
                continue;

            PrintManager.PrintMinor("Message received: " + message);
            // A message that can't be read, or a subscriber that throws, is printed and skipped; it
            // does not end the connection.
            try
            {
                ProcessContent(message);
            }
            catch (Exception ex)
            {
                PrintWebsocketException(ex);
            }
        }
    }

    private async Task<string?> GetWebSocketMessage()
    {
        ScriptManager.AssertScriptRunning(false);
        // Each message starts with a 4-byte length, read as an Int32 in machine byte order; on
        // little-endian, bytes 10 0 0 0 give 10.
        var lengthBuffer = new byte[4];
        await WebSocketClient.ReceiveAsync(new ArraySegment<byte>(lengthBuffer),
            ScriptManager.ScriptThreadCancellationToken);
        var messageLength = BitConverter.ToInt32(lengthBuffer);
        if (messageLength < 0)
        {
            PrintManager.PrintError("Received invalid message length: " + messageLength, "Godlike Client");
            return null;
        }

        using var messageStream = new MemoryStream();
        // Chunks are capped at 8192 bytes, so a 20000-byte body is read in requests of at most
        // 8192, 8192 and 3616.
        var chunkBuffer = new byte[Math.Min(messageLength, 8192)];
        WebSocketReceiveResult result;
        do
        {
            // Each read asks for no more than what is left of the declared length; the loop stops
            // at the end of the frame or once that length is reached.
            var remaining = messageLength - (int)messageStream.Length;
            result = await WebSocketClient.ReceiveAsync(
                new ArraySegment<byte>(chunkBuffer, 0, Math.Min(chunkBuffer.Length, remaining)),
                ScriptManager.ScriptThreadCancellationToken);

            if (result.MessageType == WebSocketMessageType.Close)
                break;

            messageStream.Write(chunkBuffer, 0, result.Count);
        } while (!result.EndOfMessage && messageStream.Length < messageLength);

        // A Close frame is answered with a normal closure, and null is returned.
        if (result.MessageType == WebSocketMessageType.Close)
            await WebSocketClient.CloseAsync(WebSocketCloseStatus.NormalClosure, string.Empty,
                ScriptManager.ScriptThreadCancellationToken);
        else
        {
            ScriptManager.AssertScriptRunning(false);
            // GetBuffer avoids a copy, but its array can be longer than the data, so only the
            // first Length bytes are decoded.
            return Encoding.UTF8.GetString(messageStream.GetBuffer(), 0, (int)messageStream.Length);
        }

        return null;
    }

    private void ProcessContent(string InContent)
    {
        // Empty text and the literal "null" are rejected before parsing; invalid JSON or a
        // non-object root throws, and Receive catches it.
        if (string.IsNullOrEmpty(InContent) || InContent == "null")
        {
            PrintManager.PrintError("Received empty content", "Godlike Client");
            return;
        }

        var content = JsonDocument.Parse(InContent).RootElement;

        foreach (var property in content.EnumerateObject())
        {
            // TryAdd keeps the first entry if a reply with the same id is still waiting to be
            // collected.
            if (property.Name.StartsWith("response+"))
                Responses.TryAdd(property.Name, property.Value);

            // Only object-valued properties reach subscribers; a top-level primitive is ignored
            // apart from the response store.
            if (property.Value.ValueKind == JsonValueKind.Object)
            {
                if (TryGetSubscribers((property.Name, ""), out var actions))
                {
                    var value = property.Value.ToString();
                    // Fires on first sight or on a change of text; receiving {"p":{"hp":"10"}}
                    // twice calls "p" subscribers only the first time.
                    if (!Values.TryGetValue((property.Name, ""), out var oldValue) || oldValue != value)
                    {
                        foreach (var action in actions)
                        {
                            ScriptManager.AssertScriptRunning(false);
                            action(value);
                        }

                        // Stored only after every callback has returned, so a throwing callback
                        // leaves the old value and the same data fires again next time.
                        Values[(property.Name, "")] = value;
                    }
                }

                // Each child of the object is matched against its own (container, child) key.
                foreach (var sub in property.Value.EnumerateObject())
                    if (TryGetSubscribers((property.Name, sub.Name), out var subActions))
                    {
                        var value = sub.Value.ToString();
                        if (!Values.TryGetValue((property.Name, sub.Name), out var oldValue) || oldValue != value)
                        {
                            foreach (var action in subActions)
                            {
                                ScriptManager.AssertScriptRunning(false);
                                action(value);
                            }

                            Values[(property.Name, sub.Name)] = value;
                        }
                    }
            }
        }
    }

    /// <summary>
    /// The script thread changes Subscribers while the receive task reads them, so both lock it, and
    /// callbacks run from a copy taken under the lock.
    /// </summary>
    private bool TryGetSubscribers((string, string) InKey, out Action<string>[] OutActions)
    {
        lock (Subscribers)
            OutActions = Subscribers.TryGetValue(InKey, out var actions) ? actions.ToArray() : [];
        return OutActions.Length > 0;
    }

    public void Subscribe(string InDataContainer, string InDataKey, Action<string> InAction)
    {
        lock (Subscribers)
        {
            // The list is created on first use; adding the same action twice makes it run twice
            // per change.
            if (!Subscribers.TryGetValue((InDataContainer, InDataKey), out var actions))
                Subscribers[(InDataContainer, InDataKey)] = actions = new List<Action<string>>();

            actions.Add(InAction);
        }

        PrintManager.PrintMinor("Subscribed to " + InDataContainer + "/" + InDataKey, "Godlike Client");
    }

    public void Subscribe(string InDataContainer, Action<string> InAction)
    {
        lock (Subscribers)
        {
            // Container subscribers receive the whole object as JSON text.
            if (!Subscribers.TryGetValue((InDataContainer, ""), out var actions))
                Subscribers[(InDataContainer, "")] = actions = new List<Action<string>>();

            actions.Add(InAction);
        }

        PrintManager.PrintMinor("Subscribed to " + InDataContainer, "Godlike Client");
    }

    public void Unsubscribe(string InDataContainer, string InDataKey, Action<string> InAction)
    {
        lock (Subscribers)
        {
            if (!Subscribers.TryGetValue((InDataContainer, InDataKey), out var actions)) return;

            // List.Remove drops one matching delegate; the emptied list is removed so
            // TryGetSubscribers finds nothing for the key.
            actions.Remove(InAction);
            if (actions.Count == 0) Subscribers.Remove((InDataContainer, InDataKey));
        }

        PrintManager.PrintMinor("Unsubscribed from " + InDataContainer + "/" + InDataKey, "Godlike Client");
    }

    public void Unsubscribe(string InDataContainer, Action<string> InAction)
    {
        lock (Subscribers)
        {
            if (!Subscribers.TryGetValue((InDataContainer, ""), out var actions)) return;

            actions.Remove(InAction);
            if (actions.Count == 0) Subscribers.Remove((InDataContainer, ""));
        }

        PrintManager.PrintMinor("Unsubscribed from " + InDataContainer, "Godlike Client");
    }

    public void WaitForConnection()
    {
        // Has no timeout; it waits until the socket opens, checking on each pass that the script
        // is still running.
        while (WebSocketClient.State != WebSocketState.Open)
        {
            ScriptManager.AssertScriptRunning(false);
            ScriptStatics.Wait(100, false);
        }
    }

    private static void StopWebSocket(WebSocket InWebSocket)
    {
        // Abort moves the socket out of the Open state, which ends every loop that tests for Open.
        InWebSocket.Abort();
        InWebSocket.Dispose();
    }

    private static void PrintWebsocketException(Exception InEx)
    {
        // Prints only while the script runs, and never for cancellation, whether thrown directly
        // or wrapped in an AggregateException, so stopping a script stays silent.
        if (ScriptManager.IsScriptRunning(false) && InEx is not TaskCanceledException &&
            InEx is not OperationCanceledException)
            if (InEx is not AggregateException aggregateException ||
                !aggregateException.InnerExceptions.Any(ex => ex is TaskCanceledException) &&
                !aggregateException.InnerExceptions.Any(ex => ex is OperationCanceledException))
                PrintManager.PrintException(InEx);
    }
}
