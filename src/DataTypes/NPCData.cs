/*
 * Holds the mutable state of one NPC read from JSON. The public constructor and ApplyNewData share
 * one parsing path, so an existing instance can be refreshed in place with a newer snapshot while
 * references to it stay valid.
 */
using OSRSHelpers.Types;
using Portal;
using Portal.Utility;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class NPCData
{
    public string Name { get; set; } = "";
    public int ID { get; set; }
    public int Hash { get; set; }
    public int HealthCur { get; set; }
    public int HealthMax { get; set; }
    public int CombatLevel { get; set; }
    public bool bIsDead { get; set; }
    public bool bHasBeenTagged { get; set; }
    public int Animation { get; set; }
    public int AnimationPose { get; set; }
    public GamePoint? Position { get; set; } = null;
    public LocalPosition LocalPosition { get; set; } = default;
    public WorldPosition WorldPosition { get; set; } = default;

    /// <summary>
    /// Leaves every property at its default, so a fresh instance has ID 0 and bIsDead false until
    /// ApplyNewData runs.
    /// </summary>
    internal NPCData() { }

    public NPCData(JsonElement InJson)
    {
        ApplyNewData(InJson);
    }

    /// <summary>
    /// Overwrites every property in order. If a key is missing, GetProperty throws partway through
    /// and the properties assigned before it keep their new values.
    /// </summary>
    public void ApplyNewData(JsonElement InJson)
    {
        Name        = InJson.GetProperty("name").GetString() ?? "";
        ID          = InJson.GetProperty("id").GetInt32();
        Hash        = InJson.GetProperty("hash").GetInt32();
        HealthCur   = InJson.GetProperty("health_cur").GetInt32();
        HealthMax   = InJson.GetProperty("health_max").GetInt32();
        CombatLevel = InJson.GetProperty("combat_level").GetInt32();

        // The NPC counts as dead if the flag says so, if its current health is zero or below, or
        // if its ID is zero or below. For example, health_cur 0 with is_dead false still gives
        // true.
        bIsDead           = InJson.GetProperty("is_dead").GetBoolean() || HealthCur <= 0 || ID <= 0;
        bHasBeenTagged    = InJson.GetProperty("has_been_tagged").GetBoolean();

        Animation        = InJson.GetProperty("animation").GetInt32();
        AnimationPose    = InJson.GetProperty("animation_pose").GetInt32();

        Position      = Helpers.GetPositionFromData(InJson);
        LocalPosition = new LocalPosition(InJson.GetProperty("x_local").GetInt32(), InJson.GetProperty("y_local").GetInt32(), InJson.GetProperty("tile_height").GetInt32());
        WorldPosition = new WorldPosition(InJson.GetProperty("x_world").GetInt32(), InJson.GetProperty("y_world").GetInt32(), InJson.GetProperty("plane").GetInt32());
    }
}
