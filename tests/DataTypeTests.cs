/*
 * Builds each data type directly from a JSON literal, with no client, wrapper or handler, and
 * compares what it read. The Item, Npc, MenuOption and Position texts come from TestData; where
 * Position is spliced in, the reads come out as screen point (14, 47) with the Local and World
 * values below.
 */
using System.Text.Json;
using OSRSHelpers.DataTypes;
using OSRSHelpers.Types;
using Portal;
using static OSRSHelpers.Tests.TestData;

namespace OSRSHelpers.Tests;

/// <summary>
/// The data types as built from the client's JSON.
/// </summary>
public class DataTypeTests
{
    /// <summary>
    /// Returns the root element of a document that is never disposed, so the element stays readable
    /// for the whole test.
    /// </summary>
    private static JsonElement Json(string InJson) => JsonDocument.Parse(InJson).RootElement;

    private static readonly LocalPosition Local = new(6464, 6592, -8);
    private static readonly WorldPosition World = new(3222, 3218, 1);

    [Fact]
    public void ChatMessage_CastsTheTypeAndEmptiesANullSender()
    {
        // Type 2 must cast to PUBLICCHAT, so renumbering EChatMessageType changes this result.
        var message = new ChatMessageData(Json("""{"sender":null,"message":"Welcome","type":2,"timestamp":1700000000}"""));
        Assert.Equal(("", "Welcome", EChatMessageType.PUBLICCHAT, 1700000000), (message.Sender, message.Message, message.Type, message.Timestamp));
    }

    [Fact]
    public void ItemAndLoot_TakeTheSlotFromTheCaller()
    {
        // Slot 4 is the constructor argument; an item nested in loot or a menu option gets -1, as
        // the later asserts show.
        var item = new ItemData(Json(Item("Pot", 3, 10)), 4);
        Assert.Equal(("Pot", 1003, 3, 10, 4), (item.Name, item.ID, item.GePrice, item.Quantity, item.Slot));

        var loot = new LootData(Json($$"""{"item":{{Item("Bones", 100, 1)}},{{Position}}}"""));
        Assert.Equal(("Bones", -1), (loot.Item.Name, loot.Item.Slot));
        Assert.Equal((new GamePoint(14, 47), Local, World), (loot.Position, loot.LocalPosition, loot.WorldPosition));
    }

    [Fact]
    public void MenuOption_StripsTags_ReadsTheIdentifierAndParams_AndTheOptionalItemNPCAndPlayer()
    {
        // Both strings lose every <...> tag, including an unclosed one. "npc":null gives a null
        // NPC, just as the absent item and player keys do.
        var plain = new MenuOptionData(Json(MenuOption(2, "<col=ff>Attack</col>", "<col=ffff00>Goblin", 168, ",\"npc\":null")));
        Assert.Equal((2, "Attack", "Goblin", true), (plain.Index, plain.Option, plain.Target, plain.bIsDeprioritized));
        Assert.Equal((12, 52, 54), (plain.Identifier, plain.Param0, plain.Param1));
        Assert.Equal(new GameRegion(244, 195, 120, 15), plain.Region);
        Assert.Null(plain.Item);
        Assert.Null(plain.NPC);
        Assert.Null(plain.RemotePlayer);

        // The nested item, NPC and player objects are each parsed into their own types; the player
        // needs its name, its combat level and the position keys.
        var full = new MenuOptionData(Json(MenuOption(0, "Use", "Pot", 168,
            $$""","item":{{Item("Pot", 3, 1)}},"npc":{{Npc("Goblin")}},"player":{"name":"Zezima","combat_level":126,{{Position}}}""")));
        Assert.Equal(("Pot", -1), (full.Item!.Name, full.Item.Slot));
        Assert.Equal("Goblin", full.NPC!.Name);
        Assert.Equal(("Zezima", 126, Local, World), (full.RemotePlayer!.Name, full.RemotePlayer.CombatLevel,
            full.RemotePlayer.LocalPosition, full.RemotePlayer.WorldPosition));
    }

    [Fact]
    public void NPC_CountsAsDeadWhenFlaggedOrAtNoHealthOrWithNoID()
    {
        Assert.False(new NPCData(Json(Npc("Goblin"))).bIsDead);
        // Each dead case changes one input. The last relies on Npc emitting exactly
        // "is_dead":false, since otherwise the text replacement leaves the NPC alive and the
        // assert fails.
        Assert.True(new NPCData(Json(Npc("Goblin", InHealth: 0))).bIsDead);
        Assert.True(new NPCData(Json(Npc("Goblin", InID: 0))).bIsDead);
        Assert.True(new NPCData(Json(Npc("Goblin").Replace("\"is_dead\":false", "\"is_dead\":true"))).bIsDead);

        var npc = new NPCData(Json(Npc("Goblin")));
        Assert.Equal(("Goblin", 3029, 7, true, Local, World), (npc.Name, npc.ID, npc.Hash, npc.bHasBeenTagged, npc.LocalPosition, npc.WorldPosition));
    }

    [Fact]
    public void Object_ReadsItsPositions()
    {
        // A null name reads as an empty string here as well.
        var data = new ObjectData(Json($$"""{"name":null,"id":1276,"hash":9,{{Position}}}"""));
        Assert.Equal(("", 1276, new GamePoint(14, 47), Local, World), (data.Name, data.ID, data.Position, data.LocalPosition, data.WorldPosition));
    }

    [Fact]
    public void Projectile_ReadsPrefixedStartAndTarget_AndTheCurrentHeight()
    {
        var data = new ProjectileData(Json("""{"id":27,"hash":1,"cycle_start":100,"cycle_end":130,"cycle_remaining":12,"velocity_x":1,"velocity_y":-0.5,"velocity_z":0,"start_x":1,"start_y":2,"start_x_local":3,"start_y_local":4,"start_height":5,"start_x_world":6,"start_y_world":7,"start_plane":0,"target_x":-1,"target_y":9,"target_x_local":10,"target_y_local":11,"target_height":12,"target_x_world":13,"target_y_world":14,"target_plane":1,"x":15,"y":16,"x_local":17,"y_local":18,"height":19,"x_world":20,"y_world":21,"plane":2}"""));

        Assert.Equal((12, 1.0, -0.5), (data.CycleRemaining, data.VelocityX, data.VelocityY));
        Assert.Equal((new GamePoint(5, 29), new LocalPosition(3, 4, 5), new WorldPosition(6, 7, 0)),
            (data.StartPosition, data.StartLocalPosition, data.StartWorldPosition));
        // A target_x of -1 leaves the target screen point null, while its local and world
        // positions are still read.
        Assert.Equal(((GamePoint?)null, new LocalPosition(10, 11, 12), new WorldPosition(13, 14, 1)),
            (data.TargetPosition, data.TargetLocalPosition, data.TargetWorldPosition));
        // Unprefixed keys give the current position, with "height" as the local height.
        Assert.Equal((new GamePoint(19, 43), new LocalPosition(17, 18, 19), new WorldPosition(20, 21, 2)),
            (data.CurrentPosition, data.CurrentLocalPosition, data.CurrentWorldPosition));
    }
}
