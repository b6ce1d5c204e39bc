/*
 * Feeds hand-built JSON into the handlers that Shared holds. It then checks the values they
 * expose, the signals they raise and, for the menu, the clicks they print. The handlers are shared
 * objects, so each test sets the state it needs before reading it. Record collects what one signal
 * fires during a single action, and Click from TestData collects console output during a single
 * click.
 */
using OSRSHelpers.DataTypes;
using OSRSHelpers.Types;
using Portal;
using static OSRSHelpers.Tests.TestData;

namespace OSRSHelpers.Tests;

/// <summary>
/// Each handler as Shared holds it: a container's JSON in, values, signals and clicks out.
/// </summary>
public class HandlerTests
{
    /// <summary>
    /// Subscribes the list's Add to the signal, runs the action, then unsubscribes in finally so
    /// the listener is removed even if the action fails; the list holds each fired value in order.
    /// </summary>
    private static List<T> Record<T>(Signal<T> InSignal, Action InAction)
    {
        var fired = new List<T>();
        InSignal.Subscribe(fired.Add);
        try
        {
            InAction();
        }
        finally
        {
            InSignal.Unsubscribe(fired.Add);
        }

        return fired;
    }

    /// <summary>
    /// Builds a status container where only idle and current health vary. Health 0 checks that
    /// bIsDead follows health even though is_dead stays false.
    /// </summary>
    private static string Status(bool InbIdle, int InHealth = 60) =>
        $$"""{"health_cur":{{InHealth}},"health_max":70,"health_percent":85,"prayer_cur":50,"prayer_max":60,"prayer_percent":83,"is_quick_prayer_enabled":true,"active_prayers":[4118,4129],"run_energy":80,"weight":12,"is_run_enabled":true,"combat_level":85,"attack_style":1,"special_attack":100,"is_dead":false,"is_idle":{{(InbIdle ? "true" : "false")}},"is_walking":false,"is_running":false,"animation":-1,"animation_pose":808,"overhead_icon":2,{{Position}}}""";

    [Fact]
    public void Status_ReadsPrayersAndDeadRule_AndSignalsIdleOnlyOnAChange()
    {
        var status = Shared.StatusInfo;
        // A known non-idle state set first makes the first idle reading inside Record a real
        // change, whatever earlier tests left.
        status.SetFromJSON(Status(false));

        var idle = Record(Signals.OnIdleChanged, () =>
        {
            status.SetFromJSON(Status(true));
            status.SetFromJSON(Status(true));
            status.SetFromJSON(Status(false, InHealth: 0));
        });

        // false to true fires true, the repeated true fires nothing, and true to false fires
        // false, so exactly two values arrive.
        Assert.Equal([true, false], idle);
        Assert.True(status.IsPrayerActive([EPrayer.PROTECT_FROM_MELEE, EPrayer.PIETY]));
        Assert.False(status.IsPrayerActive(EPrayer.SMITE));
        Assert.Equal(EHeadIcon.MAGIC, status.HeadIcon);
        // is_dead is false in the JSON, so health 0 alone marks the status dead, and the next
        // reading with health 60 clears it.
        Assert.True(status.bIsDead);
        status.SetFromJSON(Status(false));
        Assert.False(status.bIsDead);
    }

    /// <summary>
    /// Writes one entry per ESkillType name in lower case, with boosted level one below level and
    /// experience 100 times level. Total is 23 times level unless left out, so 50 gives 49, 5000
    /// and 1150.
    /// </summary>
    private static string Skills(int InLevel, bool InbTotal = true) =>
        "{" + string.Join(',', Enum.GetNames<ESkillType>().Select(x =>
            $"\"{x.ToLowerInvariant()}\":{{\"level\":{InLevel},\"boosted_level\":{InLevel - 1},\"experience\":{InLevel * 100}}}")) +
        (InbTotal ? $",\"total\":{InLevel * 23}}}" : "}");

    [Fact]
    public void Skills_ReadEachSkill_AndAMissingTotalThrowsAfterTheSkillsChangedWithNoSignal()
    {
        var skills = Shared.SkillsInfo;
        var fired = Record(Signals.OnSkillsChanged, () => skills.SetFromJSON(Skills(50)));
        Assert.Single(fired);
        Assert.Equal((50, 49, 5000), (skills.Farming.Level, skills.Farming.BoostedLevel, skills.Farming.Experience));
        Assert.Equal(1150, skills.Total);

        // Without total the handler throws KeyNotFoundException, yet the skills read before that
        // already hold 60, while Total keeps 1150 and no signal fires.
        fired = Record(Signals.OnSkillsChanged,
            () => Assert.Throws<KeyNotFoundException>(() => skills.SetFromJSON(Skills(60, InbTotal: false))));
        Assert.Empty(fired);
        Assert.Equal(60, skills.Attack.Level);
        Assert.Equal(1150, skills.Total);
    }

    [Fact]
    public void NPC_IsUpdatedInPlace()
    {
        // The NpcData reference is taken before the updates, so Assert.Same shows both updates
        // wrote into that same object.
        var held = Shared.NPCInfo.NpcData;
        var fired = Record(Signals.OnNPCChanged, () =>
        {
            Shared.NPCInfo.SetFromJSON(Npc("Goblin"));
            Shared.NPCInfo.SetFromJSON(Npc("Guard", InHealth: 0));
        });

        Assert.Equal(2, fired.Count);
        Assert.Same(held, Shared.NPCInfo.NpcData);
        Assert.Equal("Guard", held.Name);
        Assert.True(Shared.NPCInfo.bIsDead);
        // The shared position has x 10 and y 20, which the window offsets of 4 and 27 turn into 14
        // and 47.
        Assert.Equal(GamePoint.MakeFromGameCoordsClamped(14, 47), Shared.NPCInfo.Position);
    }

    [Fact]
    public void Projectiles_AreReplaced_AndAnAbsentKeyKeepsTheListWithNoSignal()
    {
        const string projectile = """{"id":27,"hash":1,"cycle_start":100,"cycle_end":130,"cycle_remaining":12,"velocity_x":1,"velocity_y":-0.5,"velocity_z":0,"start_x":1,"start_y":2,"start_x_local":3,"start_y_local":4,"start_height":5,"start_x_world":6,"start_y_world":7,"start_plane":0,"target_x":8,"target_y":9,"target_x_local":10,"target_y_local":11,"target_height":12,"target_x_world":13,"target_y_world":14,"target_plane":0,"x":15,"y":16,"x_local":17,"y_local":18,"height":19,"x_world":20,"y_world":21,"plane":0}""";
        var handler = Shared.ProjectilesInfo;
        // Two copies of the same projectile give two entries and one signal.
        var fired = Record(Signals.OnProjectilesChanged, () => handler.SetFromJSON($$"""{"projectiles":[{{projectile}},{{projectile}}]}"""));
        Assert.Single(fired);
        var projectiles = handler.Projectiles;
        Assert.Equal(2, projectiles.Count);

        // A container without the projectiles key keeps the existing list instance and raises no
        // signal.
        fired = Record(Signals.OnProjectilesChanged, () => handler.SetFromJSON("{}"));
        Assert.Empty(fired);
        Assert.Same(projectiles, handler.Projectiles);
    }

    [Fact]
    public void Shop_ReadsItemsAndEmptySlots_AndAbsentItemsKeepTheOpenStateWithNoSignal()
    {
        var shop = Shared.ShopInfo;
        // The null middle slot still becomes an item, and the slots are numbered 0 to 2 in order.
        var fired = Record(Signals.OnShopChanged, () => shop.SetFromJSON(
            $$"""{"is_open":true,"shop_bounds":{"x":10,"y":20,"width":30,"height":40},"items":[{{Item("Pot", 3, 10)}},null,{{Item("Pickaxe", 20, 5)}}]}"""));

        Assert.Single(fired);
        Assert.True(shop.CheckIsOpen());
        Assert.Equal(new GameRegion(14, 47, 30, 40), shop.ShopRegion);
        Assert.Equal([0, 1, 2], shop.Items.Select(x => x.Slot));
        // An empty slot reads as ID -1 with an empty name.
        Assert.Equal((-1, ""), (shop.Items[1].ID, shop.Items[1].Name));
        // ItemCount skips the empty slot, and GEPrice sums price times quantity: 3 x 10 + 20 x 5 =
        // 130.
        Assert.Equal((2, false, 130L), (shop.ItemCount, shop.bIsEmpty, shop.GEPrice));

        // With no items key, closing clears the region but leaves the items and raises no signal.
        fired = Record(Signals.OnShopChanged, () => shop.SetFromJSON("""{"is_open":false}"""));
        Assert.Empty(fired);
        Assert.False(shop.bIsOpen);
        Assert.Null(shop.ShopRegion);
        Assert.Equal(2, shop.ItemCount);

        // A list holding only an empty slot makes the shop empty.
        shop.SetFromJSON("""{"items":[null]}""");
        Assert.True(shop.bIsEmpty);
    }

    [Fact]
    public void Slayer_ReadsTheTask()
    {
        var fired = Record(Signals.OnSlayerChanged,
            () => Shared.SlayerInfo.SetFromJSON("""{"name":"Goblins","amount":45,"location":null}"""));

        Assert.Single(fired);
        // A null location reads as an empty string.
        Assert.Equal(("Goblins", 45, ""), (Shared.SlayerInfo.Name, Shared.SlayerInfo.Amount, Shared.SlayerInfo.Location));
    }

    [Fact]
    public void Menu_ClicksAnOptionByIndexOrByNameAtItsCentre()
    {
        var menu = Shared.MenuInfo;
        var fired = Record(Signals.OnUIMenuChanged, () => menu.SetFromJSON(Menu(true,
            MenuOption(0, "Attack", "<col=ffff00>Goblin</col>  (level-2)", 168),
            MenuOption(1, "Walk here", "", 183))));
        Assert.Single(fired);
        // Menu bounds at 240,150 gain the window offsets and become 244,177.
        Assert.Equal(new GameRegion(244, 177, 120, 49), menu.Position);

        // Option 1 has bounds x 240, y 183, 120 by 15, so its centre 300,190 plus offsets 4,27
        // gives 304,217. Option 0 at y 168 gives 304,202 the same way, and its coloured target
        // matches the pattern once the col tags are dropped.
        Assert.Equal((true, "[Input] Click Left at (304, 217) within (40, 5)"),
            Normalise(Click(() => menu.TryClickOption(1, null, false))));
        Assert.Equal((true, "[Input] Click Left at (304, 202) within (40, 5)"),
            Normalise(Click(() => menu.TryClickOption("Attack", "^Goblin  \\(level-2\\)$", null, false))));
    }

    [Fact]
    public void Menu_ClicksNothingWhenClosedOrWithNoSuchOption()
    {
        var menu = Shared.MenuInfo;
        menu.SetFromJSON(Menu(true, MenuOption(0, "Attack", "Goblin", 168)));
        // Index 3 is past the only option and Guard matches no target, so nothing is clicked and
        // false comes back.
        Assert.Equal((false, ""), Normalise(Click(() => menu.TryClickOption(3, null, false))));
        Assert.Equal((false, ""), Normalise(Click(() => menu.TryClickOption("Attack", "Guard", null, false))));

        // With the menu closed, even an existing option is not clicked by index or by name.
        menu.SetFromJSON(Menu(false, MenuOption(0, "Attack", "Goblin", 168)));
        Assert.Equal((false, ""), Normalise(Click(() => menu.TryClickOption(0, null, false))));
        Assert.Equal((false, ""), Normalise(Click(() => menu.TryClickOption("Attack", null, null, false))));
    }

    /// <summary>
    /// Keeps only the click lines, so the printed failure reasons don't count.
    /// </summary>
    private static (bool, string) Normalise((bool, string) InClick) =>
        (InClick.Item1, string.Join('\n', InClick.Item2.Split('\n', StringSplitOptions.TrimEntries).Where(x => x.StartsWith("[Input]"))));

    [Fact]
    public void Viewport_CountsBothEdges_AndGivesItsRegion()
    {
        var viewport = Shared.ViewportInfo;
        var fired = Record(Signals.OnViewportChanged, () => viewport.SetFromJSON("""{"x":10,"y":20,"width":100,"height":50}"""));

        Assert.Single(fired);
        // The viewport region is taken as given, without the window offsets that other bounds
        // receive.
        Assert.Equal(new GameRegion(10, 20, 100, 50), viewport.Region);
        Assert.True(viewport.ContainsGamePoint(new GamePoint(10, 20)));
        // Both edges count: x from 10 to 110 and y from 20 to 70 lie inside, so 111 and 9 fall
        // outside.
        Assert.True(viewport.ContainsGamePoint(new GamePoint(110, 70)));
        Assert.False(viewport.ContainsGamePoint(new GamePoint(111, 70)));
        Assert.False(viewport.ContainsGamePoint(new GamePoint(9, 20)));
    }
}
