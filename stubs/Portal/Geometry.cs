// Stand-in for the Portal host's screen types; the host program can't be had here.
namespace Portal;

public readonly record struct Point(int X, int Y);

public readonly record struct GamePoint(int X, int Y)
{
    /// <summary>
    /// Coordinates below 0 are raised to 0.
    /// </summary>
    public static GamePoint MakeFromGameCoordsClamped(int InX, int InY)
    {
        return new GamePoint(Math.Max(0, InX), Math.Max(0, InY));
    }
}

public readonly record struct GameRegion(int Left, int Top, int Width, int Height)
{
    public GamePoint Center => new(Left + Width / 2, Top + Height / 2);

    /// <summary>
    /// Corners below 0 are raised to 0 before the size is taken.
    /// </summary>
    public static GameRegion MakeFromGameCoordsClamped(int InLeft, int InTop, int InRight, int InBottom)
    {
        var topLeft = GamePoint.MakeFromGameCoordsClamped(InLeft, InTop);
        var bottomRight = GamePoint.MakeFromGameCoordsClamped(InRight, InBottom);
        return new GameRegion(topLeft.X, topLeft.Y, bottomRight.X - topLeft.X, bottomRight.Y - topLeft.Y);
    }
}

/// <summary>
/// Runs each action under its own lock, so actions handed to one wrapper never overlap.
/// </summary>
public class ThreadSafeWrapper
{
    private readonly object Lock = new();

    public void Run(Action InAction)
    {
        lock (Lock)
            InAction();
    }
}
