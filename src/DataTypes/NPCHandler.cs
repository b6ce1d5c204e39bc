/*
 * Keeps one NPCData instance updated from the data feed and exposes its fields as read-only
 * properties. Each update from the base handler refreshes that same instance in place, then raises
 * OnNPCChanged with this handler.
 */
using Portal;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class NPCHandler : BaseHandler
{
    /// <summary>
    /// Starts as an empty NPCData, so the forwarding properties below never dereference null before
    /// the first update.
    /// </summary>
    public NPCData NpcData { get; private set; } = new();

    public NPCHandler(string InDataID, ThreadSafeWrapper InWrapper):
        base(InDataID, InWrapper)
    {}

    public string Name => NpcData.Name;
    public int ID => NpcData.ID;
    public int Hash => NpcData.Hash;
    public int HealthCur => NpcData.HealthCur;
    public int HealthMax => NpcData.HealthMax;
    public int CombatLevel => NpcData.CombatLevel;
    public bool bIsDead => NpcData.bIsDead;
    public bool bHasBeenTagged => NpcData.bHasBeenTagged;
    public int Animation => NpcData.Animation;
    public int AnimationPose => NpcData.AnimationPose;
    public GamePoint? Position => NpcData.Position;

    protected override void InternalSetFromJSON(JsonElement InData)
    {
        NpcData.ApplyNewData(InData);
        // The signal is raised after ApplyNewData returns, so listeners see the fully refreshed
        // values.
        Signals.OnNPCChanged.Trigger(this);
    }
}
