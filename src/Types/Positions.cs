namespace OSRSHelpers.Types;

/// <summary>
/// A position in the client's local coordinates, with the tile's height.
/// </summary>
public readonly record struct LocalPosition(int X, int Y, int Height);

/// <summary>
/// A position on the world map, with its plane.
/// </summary>
public readonly record struct WorldPosition(int X, int Y, int Plane);
