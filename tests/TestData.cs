/*
 * Builds the JSON containers that several handler tests share, and captures console output during
 * a click. Test parallelization is off for the assembly because the tests set and read the same
 * handlers in Shared and swap Console.Out, which is process-wide.
 */
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace OSRSHelpers.Tests;

/// <summary>
/// JSON pieces that several containers share, and a way to see the stand-in mouse's clicks.
/// </summary>
internal static class TestData
{
    /// <summary>
    /// Screen x 10 and y 20 become 14 and 47 once the window offsets are added.
    /// </summary>
    public const string Position = "\"x\":10,\"y\":20,\"x_local\":6464,\"y_local\":6592,\"tile_height\":-8,\"x_world\":3222,\"y_world\":3218,\"plane\":1";

    public static string Npc(string InName, int InHealth = 5, int InID = 3029) =>
        $$"""{"name":"{{InName}}","id":{{InID}},"hash":7,"health_cur":{{InHealth}},"health_max":5,"combat_level":2,"is_dead":false,"has_been_tagged":true,"animation":-1,"animation_pose":808,{{Position}}}""";

    /// <summary>
    /// The ID is derived from the price, so items with different prices get different IDs.
    /// </summary>
    public static string Item(string InName, int InPrice, int InQuantity) =>
        $$"""{"name":"{{InName}}","id":{{InPrice + 1000}},"hash":3,"ge_price":{{InPrice}},"quantity":{{InQuantity}}}""";

    /// <summary>
    /// Every option shares x 240 and a 120 by 15 size, and only y varies. The identifier is the
    /// index plus 10, and InExtra is appended inside the object to add fields.
    /// </summary>
    public static string MenuOption(int InIndex, string InOption, string InTarget, int InY, string InExtra = "") =>
        $$"""{"index":{{InIndex}},"option":"{{InOption}}","target":"{{InTarget}}","identifier":{{InIndex + 10}},"type":10,"param0":52,"param1":54,"is_force_left_click":false,"is_deprioritized":true,"is_item_op":false,"bounds":{"x":240,"y":{{InY}},"width":120,"height":15}{{InExtra}}}""";

    /// <summary>
    /// The menu bounds stay at 240,150, 120 by 49, whether the menu is open or not.
    /// </summary>
    public static string Menu(bool InbOpen, params string[] InOptions) =>
        $$"""{"is_menu_open":{{(InbOpen ? "true" : "false")}},"bounds":{"x":240,"y":150,"width":120,"height":49},"menu_buttons":[{{string.Join(',', InOptions)}}]}""";

    /// <summary>
    /// Runs a click and returns what it returned with what the stand-in mouse printed meanwhile.
    /// </summary>
    public static (bool, string) Click(Func<bool> InClick)
    {
        // The current writer is saved so finally can restore it even if the click throws, and the
        // returned text holds only what this click wrote.
        var previous = Console.Out;
        var output = new StringWriter();
        Console.SetOut(output);
        try
        {
            return (InClick(), output.ToString());
        }
        finally
        {
            Console.SetOut(previous);
        }
    }
}
