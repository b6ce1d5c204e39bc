/*
 * Mirrors a status snapshot from the feed: health, prayer, run energy, weight, combat details,
 * movement, animation, overhead icon, active prayers and position. Every update overwrites all of
 * these fields. It then compares the new idle flag with the previous one, raising OnIdleChanged
 * only on a change, and finally raises OnStatusChanged every time. IsPrayerActive answers queries
 * against the prayer list from the last update.
 */
using OSRSHelpers.Types;
using Portal;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class StatusHandler : BaseHandler
{
    /// <summary>
    /// Replaced with a new list on every update rather than changed in place.
    /// </summary>
    public List<EPrayer> ActivePrayers { get; private set; } = [];
    public EHeadIcon HeadIcon { get; private set; } = EHeadIcon.NONE;
    public StatusHandler(string InDataID, ThreadSafeWrapper InWrapper) :
        base(InDataID, InWrapper)
    { }

    public int HealthCur { get; private set; }
    public int HealthMax { get; private set; }
    /// <summary>
    /// The percentages come from the feed and are not computed from the current and maximum values.
    /// </summary>
    public int HealthPercent { get; private set; }
    public int PrayerCur { get; private set; }
    public int PrayerMax { get; private set; }
    public int PrayerPercent { get; private set; }
    public bool bIsQuickPrayerEnabled { get; private set; }
    public int RunEnergy { get; private set; }
    public int Weight { get; private set; }
    public bool bIsRunEnabled { get; private set; }
    public int CombatLevel { get; private set; }
    public int AttackStyle { get; private set; }
    public int SpecialAttack { get; private set; }
    public bool bIsDead { get; private set; }
    public bool bIsIdle { get; private set; }
    public bool bIsWalking { get; private set; }
    public bool bIsRunning { get; private set; }
    public int Animation { get; private set; }
    public int AnimationPose { get; private set; }
    public GamePoint? Position { get; private set; } = null;
    public LocalPosition LocalPosition { get; private set; } = default;
    public WorldPosition WorldPosition { get; private set; } = default;
    

    protected override void InternalSetFromJSON(JsonElement InData)
    {
        HealthCur = InData.GetProperty("health_cur").GetInt32();
        HealthMax = InData.GetProperty("health_max").GetInt32();
        HealthPercent = InData.GetProperty("health_percent").GetInt32();

        PrayerCur = InData.GetProperty("prayer_cur").GetInt32();
        PrayerMax = InData.GetProperty("prayer_max").GetInt32();
        PrayerPercent = InData.GetProperty("prayer_percent").GetInt32();
        bIsQuickPrayerEnabled = InData.GetProperty("is_quick_prayer_enabled").GetBoolean();
        // Each array entry is cast to EPrayer without validation, so unknown numbers are kept as
        // undefined enum values.
        ActivePrayers = InData.GetProperty("active_prayers").EnumerateArray().Select(x => (EPrayer)x.GetInt32()).ToList();

        RunEnergy = InData.GetProperty("run_energy").GetInt32();
        Weight = InData.GetProperty("weight").GetInt32();
        bIsRunEnabled = InData.GetProperty("is_run_enabled").GetBoolean();

        CombatLevel = InData.GetProperty("combat_level").GetInt32();
        AttackStyle = InData.GetProperty("attack_style").GetInt32();
        SpecialAttack = InData.GetProperty("special_attack").GetInt32();
        // The player counts as dead if the flag says so or current health is zero or below. For
        // example, is_dead false with health_cur 0 gives true. Unlike NPCData, no ID check is
        // involved.
        bIsDead = InData.GetProperty("is_dead").GetBoolean() || !(HealthCur > 0);

        bIsWalking = InData.GetProperty("is_walking").GetBoolean();
        bIsRunning = InData.GetProperty("is_running").GetBoolean();

        Animation = InData.GetProperty("animation").GetInt32();
        AnimationPose = InData.GetProperty("animation_pose").GetInt32();
        HeadIcon = (EHeadIcon)InData.GetProperty("overhead_icon").GetInt32();

        Position = Helpers.GetPositionFromData(InData);
        LocalPosition = new LocalPosition(InData.GetProperty("x_local").GetInt32(), InData.GetProperty("y_local").GetInt32(), InData.GetProperty("tile_height").GetInt32());
        WorldPosition = new WorldPosition(InData.GetProperty("x_world").GetInt32(), InData.GetProperty("y_world").GetInt32(), InData.GetProperty("plane").GetInt32());

        // The old value has to be saved before is_idle is read, because the comparison below needs
        // both values.
        bool bPreviousIdle = bIsIdle;
        bIsIdle = InData.GetProperty("is_idle").GetBoolean();
        // Only a change fires OnIdleChanged: false to true sends true, true to false sends false,
        // and an unchanged flag sends nothing. Because bIsIdle starts false, a first snapshot that
        // is already idle fires true.
        if (bIsIdle && !bPreviousIdle)
        {
            Signals.OnIdleChanged.Trigger(true);
        }
        else if (!bIsIdle && bPreviousIdle)
        {
            Signals.OnIdleChanged.Trigger(false);
        }

        // Fires on every update, after any idle signal has been raised.
        Signals.OnStatusChanged.Trigger(this);
    }

    public bool IsPrayerActive(EPrayer InPrayer)
    {
        return ActivePrayers.Contains(InPrayer);
    }

    /// <summary>
    /// Returns true only when every listed prayer is active. An empty sequence returns true,
    /// because All is true when there are no elements.
    /// </summary>
    public bool IsPrayerActive(IEnumerable<EPrayer> InPrayers)
    {
        return InPrayers.All(IsPrayerActive);
    }
}
