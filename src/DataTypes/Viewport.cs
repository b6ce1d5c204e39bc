using Portal;
using Portal.Utility;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class Viewport : BaseHandler {
    public Viewport(string InDataID, ThreadSafeWrapper InWrapper) : base(InDataID, InWrapper) {
    }
    
    /** Left in game coordinates (X coordinate of the west of the viewport) */
    public int X { get; private set; }
    /** Y coordinate of the viewport's origin in game coordinates */
    public int Y { get; private set; }
    /** Width in game coordinates (East to West span of viewport) */
    public int Width { get; private set; }
    /** Height in game coordinates (North to South span of viewport) */
    public int Height { get; private set; }
    /** The viewport as a region, without the canvas offsets; null until the first data arrives */
    public GameRegion? Region { get; private set; }

    protected override void InternalSetFromJSON(JsonElement InData) {
      X = InData.GetProperty("x").GetInt32();
      Y = InData.GetProperty("y").GetInt32();
      Width = InData.GetProperty("width").GetInt32();
      Height = InData.GetProperty("height").GetInt32();
      Region = GameRegion.MakeFromGameCoordsClamped(X, Y, X + Width, Y + Height);

      // Raised only after all fields are updated.
      Signals.OnViewportChanged.Trigger(this);

    }

    /// <summary>
    /// Both edges are inclusive. With X = 3200 and Width = 10, any X from 3200 to 3210 counts,
    /// which is Width + 1 columns.
    /// </summary>
    public bool ContainsGamePoint(GamePoint InPoint) {
      return InPoint.X >= X && InPoint.X <= X + Width && InPoint.Y >= Y && InPoint.Y <= Y + Height;
    }
}
