/*
 * Replaces the whole projectile collection each time the feed sends data with a projectiles array,
 * then raises OnProjectilesChanged. Data without that key is ignored, and then no signal fires.
 */
using Portal;
using System.Collections.Concurrent;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class ProjectileHandler : BaseHandler
{
    public ConcurrentBag<ProjectileData> Projectiles { get; private set; } = [];

    public ProjectileHandler(string InDataID, ThreadSafeWrapper InWrapper) : 
        base(InDataID, InWrapper)
    { }

    protected override void InternalSetFromJSON(JsonElement InData)
    {
        if (!InData.TryGetProperty("projectiles", out var projectiles))
        {
            return;
        }

        // A new bag is built and assigned instead of clearing the old one, so a reader still
        // holding the previous bag keeps an unchanged snapshot.
        Projectiles = [..
            projectiles.EnumerateArray()
            .Select(x => new ProjectileData(x))
        ];

        Signals.OnProjectilesChanged.Trigger(this);
    }
}
