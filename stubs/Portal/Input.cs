// Stand-in for the Portal host's input API: the mouse is a device, so a click is printed, not made.
namespace Portal.Input;

public enum EMouseKey
{
    Left,
}

public class MouseMoveOptions
{
    public GamePoint Destination { get; set; }
    public Point DestRange { get; set; }
}

public static class InputManager
{
    public static void Click(EMouseKey InKey, MouseMoveOptions InOptions)
    {
        Console.WriteLine($"[Input] Click {InKey} at ({InOptions.Destination.X}, {InOptions.Destination.Y}) " +
                          $"within ({InOptions.DestRange.X}, {InOptions.DestRange.Y})");
    }
}
