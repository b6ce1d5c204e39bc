using Portal;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

/// <summary>
/// Reads one of the game client's data containers, named by DataID, into typed values. Every update
/// runs inside the shared wrapper, so handlers never change at the same time.
/// </summary>
public abstract class BaseHandler
{
    public string DataID { get; }
    private ThreadSafeWrapper Wrapper { get; }

    protected BaseHandler(string InDataID, ThreadSafeWrapper InWrapper)
    {
        DataID = InDataID;
        Wrapper = InWrapper;
    }

    /// <summary>
    /// The GodlikeClient subscriber callback: takes the container's JSON text.
    /// </summary>
    public void SetFromJSON(string InJSON)
    {
        var data = JsonDocument.Parse(InJSON).RootElement;
        Wrapper.Run(() => InternalSetFromJSON(data));
    }

    /// <summary>
    /// Asks the client for the container now and applies the reply. A missing container changes
    /// nothing.
    /// </summary>
    public void ForceUpdate()
    {
        var data = Shared.Client.SendMessage("get " + DataID, true);
        if (data is { ValueKind: JsonValueKind.Object })
            Wrapper.Run(() => InternalSetFromJSON(data.Value));
    }

    protected abstract void InternalSetFromJSON(JsonElement InData);
}
