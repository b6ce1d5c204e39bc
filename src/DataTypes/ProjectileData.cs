/*
 * Captures one projectile snapshot from JSON: its ID, hash, cycle timing, velocity, and its
 * position at three moments. The start, target and current positions each come as a screen point
 * plus local and world coordinates. The start and target sets read keys prefixed with start_ and
 * target_, while the current set reads unprefixed keys.
 */
using OSRSHelpers.Types;
using Portal;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class ProjectileData
{
    public int ID {  get; init; }
    public int Hash { get; init; }
    /// <summary>
    /// The cycle values are stored exactly as sent, and none of them is derived from the others
    /// here.
    /// </summary>
    public int CycleStart { get; init; }
    public int CycleEnd { get; init; }
    public int CycleRemaining { get; init; }
    /// <summary>
    /// The velocities are read as doubles, while every other numeric field is read as an int.
    /// </summary>
    public double VelocityX { get; init; }
    public double VelocityY { get; init; }
    public double VelocityZ { get; init; }

    // Position -- at start
    public GamePoint? StartPosition { get; init; }
    public LocalPosition StartLocalPosition { get; init; }
    public WorldPosition StartWorldPosition { get; init; }

    // Position -- at target/end
    public GamePoint? TargetPosition { get; init; }
    public LocalPosition TargetLocalPosition { get; init; }
    public WorldPosition TargetWorldPosition { get; init; }

    // Position -- realtime
    public GamePoint? CurrentPosition { get; init; }
    public LocalPosition CurrentLocalPosition { get; init; }
    public WorldPosition CurrentWorldPosition { get; init; }


    public ProjectileData(JsonElement InData)
    {
        ID                      = InData.GetProperty("id").GetInt32();
        Hash                    = InData.GetProperty("hash").GetInt32();
        CycleStart              = InData.GetProperty("cycle_start").GetInt32();
        CycleEnd                = InData.GetProperty("cycle_end").GetInt32();
        CycleRemaining          = InData.GetProperty("cycle_remaining").GetInt32();
        VelocityX               = InData.GetProperty("velocity_x").GetDouble();
        VelocityY               = InData.GetProperty("velocity_y").GetDouble();
        VelocityZ               = InData.GetProperty("velocity_z").GetDouble();

        // The string passed here is the same start_ prefix that the local and world keys on the
        // next two lines use.
        StartPosition           = Helpers.GetPositionFromData(InData, "start_");
        // The height keys here are start_height, target_height and height, not the tile_height key
        // that NPC, object and loot data read.
        StartLocalPosition      = new LocalPosition(InData.GetProperty("start_x_local").GetInt32(), InData.GetProperty("start_y_local").GetInt32(), InData.GetProperty("start_height").GetInt32());
        StartWorldPosition      = new WorldPosition(InData.GetProperty("start_x_world").GetInt32(), InData.GetProperty("start_y_world").GetInt32(), InData.GetProperty("start_plane").GetInt32());

        TargetPosition          = Helpers.GetPositionFromData(InData, "target_");
        TargetLocalPosition     = new LocalPosition(InData.GetProperty("target_x_local").GetInt32(), InData.GetProperty("target_y_local").GetInt32(), InData.GetProperty("target_height").GetInt32());
        TargetWorldPosition     = new WorldPosition(InData.GetProperty("target_x_world").GetInt32(), InData.GetProperty("target_y_world").GetInt32(), InData.GetProperty("target_plane").GetInt32());

        // No prefix is passed here, matching the unprefixed coordinate keys used below.
        CurrentPosition         = Helpers.GetPositionFromData(InData);
        CurrentLocalPosition    = new LocalPosition(InData.GetProperty("x_local").GetInt32(), InData.GetProperty("y_local").GetInt32(), InData.GetProperty("height").GetInt32());
        CurrentWorldPosition    = new WorldPosition(InData.GetProperty("x_world").GetInt32(), InData.GetProperty("y_world").GetInt32(), InData.GetProperty("plane").GetInt32());
    }
}
