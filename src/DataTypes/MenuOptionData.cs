/*
 * Describes one entry of a right-click menu read from JSON. It holds the option and target text
 * with HTML tags stripped, the numeric identifier, type and params, three flags, and the screen
 * bounds. It can also hold the item, NPC or player the entry refers to. Each of those three is
 * filled only when its key exists and is not JSON null, so any of them can stay null.
 */
using Portal;
using Portal.Utility;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class MenuOptionData
{
    public int Index { get; init; }
    public string Option { get; init; } = "";
    public string Target { get; init; } = "";
    public int Identifier { get; init; }
    public int Type { get; init; }
    public int Param0 { get; init; }
    public int Param1 { get; init; }
    public bool bIsForceLeftClick { get; init; }
    public bool bIsDeprioritized { get; init; }
    public bool bIsItemOp { get; init; }
    public GameRegion? Region { get; init; }

    public ItemData? Item { get; init; }
    public NPCData? NPC { get; init; }
    public RemotePlayerData? RemotePlayer { get; init; }

    /// <summary>
    /// Leaves every property at its default, which lets code in this assembly build an option
    /// without JSON.
    /// </summary>
    internal MenuOptionData() { }

    public MenuOptionData(JsonElement InJson)
	{
        Index = InJson.GetProperty("index").GetInt32();
        // Tags are stripped before storing, so comparisons against Option and Target see plain
        // text.
        Option = InJson.GetProperty("option").GetString()?.RemoveHtmlTags() ?? "";
        Target = InJson.GetProperty("target").GetString()?.RemoveHtmlTags() ?? "";
        Identifier = InJson.GetProperty("identifier").GetInt32();
        Type = InJson.GetProperty("type").GetInt32();
        Param0 = InJson.GetProperty("param0").GetInt32();
        Param1 = InJson.GetProperty("param1").GetInt32();
        bIsForceLeftClick = InJson.GetProperty("is_force_left_click").GetBoolean();
        bIsDeprioritized = InJson.GetProperty("is_deprioritized").GetBoolean();
        bIsItemOp = InJson.GetProperty("is_item_op").GetBoolean();
        // The bounds come from the nested "bounds" object, which is required even though Region is
        // declared nullable.
        Region = Helpers.GetRegionFromData(InJson.GetProperty("bounds"));

        if (InJson.TryGetProperty("item", out var itemData) && itemData.ValueKind != JsonValueKind.Null)
        {
            // Items attached to a menu entry get slot -1.
            Item = new(itemData, -1);
        }

        if (InJson.TryGetProperty("npc", out var npcData) && npcData.ValueKind != JsonValueKind.Null)
        {
            NPC = new(npcData);
        }

        if (InJson.TryGetProperty("player", out var playerData) && playerData.ValueKind != JsonValueKind.Null)
        {
            RemotePlayer = new(playerData);
        }
    }
}
