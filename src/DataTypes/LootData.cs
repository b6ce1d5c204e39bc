/*
 * Describes an item lying on the ground, built from one JSON object. The item is nested under
 * "item", while the screen point, the local tile position and the world position sit at the top
 * level.
 */
using OSRSHelpers.Types;
using Portal;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class LootData
{
    public ItemData Item { get; init; }
    public GamePoint? Position { get; init; }
    public LocalPosition LocalPosition { get; init; }
    public WorldPosition WorldPosition { get; init; }

    public LootData(JsonElement InJson)
    {
        // The nested item is given slot -1, the same value MenuOptionData passes for items that
        // are not read with a slot index.
        Item = new(InJson.GetProperty("item"), -1);
        Position = Helpers.GetPositionFromData(InJson);
        // The local position takes x_local, y_local and tile_height. The world position below
        // takes x_world, y_world and plane.
        LocalPosition = new LocalPosition(InJson.GetProperty("x_local").GetInt32(), InJson.GetProperty("y_local").GetInt32(), InJson.GetProperty("tile_height").GetInt32());
        WorldPosition = new WorldPosition(InJson.GetProperty("x_world").GetInt32(), InJson.GetProperty("y_world").GetInt32(), InJson.GetProperty("plane").GetInt32());
    }
}
