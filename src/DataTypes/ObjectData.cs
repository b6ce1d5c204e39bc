/*
 * Describes one game object read from JSON: its name, ID, hash, screen point, local tile position
 * and world position. Nullable warnings are disabled for this file, and a null name string becomes
 * empty.
 */
using OSRSHelpers.Types;
using Portal;
using System.Text.Json;

#nullable disable
namespace OSRSHelpers.DataTypes;

public class ObjectData
{
    public string Name { get; init; }
    public int ID { get; init; }
    public int Hash { get; init; }
    public GamePoint? Position { get; init; }
    public LocalPosition LocalPosition { get; init; }
    public WorldPosition WorldPosition { get; init; }

    /// <summary>
    /// Every key read here is required, because GetProperty throws on a missing one.
    /// </summary>
    public ObjectData(JsonElement InData)
    {
        Name = InData.GetProperty("name").GetString() ?? "";
        ID = InData.GetProperty("id").GetInt32();
        Hash = InData.GetProperty("hash").GetInt32();
        Position = Helpers.GetPositionFromData(InData);
        LocalPosition = new LocalPosition(InData.GetProperty("x_local").GetInt32(), InData.GetProperty("y_local").GetInt32(), InData.GetProperty("tile_height").GetInt32());
        WorldPosition = new WorldPosition(InData.GetProperty("x_world").GetInt32(), InData.GetProperty("y_world").GetInt32(), InData.GetProperty("plane").GetInt32());
    }
}
