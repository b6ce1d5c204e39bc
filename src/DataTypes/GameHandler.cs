/*
 * Keeps the client scale from the game container; "client_scale" is required and must fit an
 * Int32, or the update throws.
 */
using Portal;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class GameHandler : BaseHandler
{
    public GameHandler(string InDataID, ThreadSafeWrapper InWrapper) :
        base(InDataID, InWrapper)
    { }

    public int ClientScale { get; private set; }

    protected override void InternalSetFromJSON(JsonElement InData)
    {
        ClientScale = InData.GetProperty("client_scale").GetInt32();
    }
}
