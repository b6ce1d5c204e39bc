/*
 * Stores the current slayer task's name, amount and location from the feed, and raises
 * OnSlayerChanged after each update.
 */
using Portal;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class SlayerHandler : BaseHandler
{
    public string Name { get; private set; } = string.Empty;
    public string Location { get; private set; } = string.Empty;
    public SlayerHandler(string InDataID, ThreadSafeWrapper InWrapper) :
        base(InDataID, InWrapper)
    {}

    /// <summary>
    /// Amount is stored exactly as sent, with no counting done here.
    /// </summary>
    public int Amount { get; private set; }

    protected override void InternalSetFromJSON(JsonElement InData)
    {
        // Null strings become empty, so Name and Location are never null.
        Name = InData.GetProperty("name").GetString() ?? string.Empty;
        Amount = InData.GetProperty("amount").GetInt32();
        Location = InData.GetProperty("location").GetString() ?? string.Empty;
        Signals.OnSlayerChanged.Trigger(this);
    }
}
