using OSRSHelpers.DataTypes;
using Portal;

namespace OSRSHelpers;

/// <summary>
/// One client and one set of handlers for the whole load. Each handler reads the game client's
/// container of the data ID it is given.
/// </summary>
public static class Shared
{
    public static GodlikeClient Client { get; } = new();
    public static ThreadSafeWrapper Wrapper { get; } = new();

    public static StatusHandler StatusInfo { get; } = new("status", Wrapper);
    public static SkillsHandler SkillsInfo { get; } = new("skills", Wrapper);
    public static NPCHandler NPCInfo { get; } = new("npc", Wrapper);
    public static ProjectileHandler ProjectilesInfo { get; } = new("projectiles", Wrapper);
    public static ShopHandler ShopInfo { get; } = new("shop", Wrapper);
    public static SlayerHandler SlayerInfo { get; } = new("slayer", Wrapper);
    public static UIMenu MenuInfo { get; } = new("menu", Wrapper);
    public static Viewport ViewportInfo { get; } = new("viewport", Wrapper);
    public static CameraHandler CameraInfo { get; } = new("camera", Wrapper);
    public static GameHandler GameInfo { get; } = new("game", Wrapper);

    private static BaseHandler[] Handlers =>
        [StatusInfo, SkillsInfo, NPCInfo, ProjectilesInfo, ShopInfo, SlayerInfo, MenuInfo, ViewportInfo, CameraInfo, GameInfo];

    public static void OnLoaded() { }

    /// <summary>
    /// The client's Stop clears its subscribers, so each start subscribes the handlers again.
    /// </summary>
    public static void OnBeforeScriptStart()
    {
        foreach (var handler in Handlers)
            Client.Subscribe(handler.DataID, handler.SetFromJSON);

        Client.Start();
        Client.WaitForConnection();
    }

    public static void OnAfterScriptStart() { }

    public static void OnBeforeScriptStop()
    {
        Client.Stop();
    }

    public static void OnAfterScriptStop() { }
}
