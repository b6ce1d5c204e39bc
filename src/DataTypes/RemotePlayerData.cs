/*
 * Builds one other player from a JSON object, such as a menu option's "player" entry, reading each
 * value once in the constructor.
 */
using OSRSHelpers.Types;
using Portal;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

/// <summary>
/// Another player, read as NPCData reads an NPC. Every key is required.
/// </summary>
public class RemotePlayerData
{
    public string Name { get; init; }
    public int CombatLevel { get; init; }
    public GamePoint? Position { get; init; }
    public LocalPosition LocalPosition { get; init; }
    public WorldPosition WorldPosition { get; init; }

    public RemotePlayerData(JsonElement InJson)
    {
        // A JSON null name becomes an empty string; an absent name throws.
        Name = InJson.GetProperty("name").GetString() ?? "";
        CombatLevel = InJson.GetProperty("combat_level").GetInt32();
        Position = Helpers.GetPositionFromData(InJson);
        // The local position takes its height from "tile_height", and the world position takes its
        // plane from "plane".
        LocalPosition = new LocalPosition(InJson.GetProperty("x_local").GetInt32(), InJson.GetProperty("y_local").GetInt32(), InJson.GetProperty("tile_height").GetInt32());
        WorldPosition = new WorldPosition(InJson.GetProperty("x_world").GetInt32(), InJson.GetProperty("y_world").GetInt32(), InJson.GetProperty("plane").GetInt32());
    }
}
