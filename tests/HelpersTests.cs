/*
 * Checks how Helpers turns JSON into screen points and regions, and local coordinates into canvas
 * points. Screen values gain a window offset of 4 on x and 27 on y. LocalToCanvas reads the
 * viewport, camera and client scale that Shared holds, so the test sets all three before
 * projecting.
 */
using System.Text.Json;
using Portal;

namespace OSRSHelpers.Tests;

public class HelpersTests
{
    /// <summary>
    /// Parses one JSON text and returns its root element, the form Helpers reads.
    /// </summary>
    private static JsonElement Json(string InJson) => JsonDocument.Parse(InJson).RootElement;

    [Fact]
    public void ScreenPointsAndRegions_AddTheWindowOffsets_AndANegativeValueGivesNull()
    {
        Assert.Equal(new GameRegion(14, 47, 30, 40),
            Helpers.GetRegionFromData(Json("""{"x":10,"y":20,"width":30,"height":40}""")));
        Assert.Equal(new GamePoint(14, 47), Helpers.GetPositionFromData(Json("""{"x":10,"y":20}""")));
        // The prefix makes it read start_x and start_y, so 1,2 becomes 5,29.
        Assert.Equal(new GamePoint(5, 29), Helpers.GetPositionFromData(Json("""{"start_x":1,"start_y":2}"""), "start_"));

        // Any negative field gives null, as does a null element.
        Assert.Null(Helpers.GetRegionFromData(Json("""{"x":10,"y":20,"width":-1,"height":40}""")));
        Assert.Null(Helpers.GetPositionFromData(Json("""{"x":-1,"y":20}""")));
        Assert.Null(Helpers.GetPositionFromData(Json("""{"start_x":1,"start_y":-2}"""), "start_"));
        Assert.Null(Helpers.GetPositionFromData(null));
    }

    [Fact]
    public void LocalToCanvas_ProjectsThroughTheCameraIntoTheViewport()
    {
        // A 512 by 334 viewport at the origin puts the centre at 256,167 before offsets, and the
        // camera sits at the origin with no pitch or yaw.
        Shared.ViewportInfo.SetFromJSON("""{"x":0,"y":0,"width":512,"height":334}""");
        Shared.CameraInfo.SetFromJSON("""{"fp_x":0,"fp_y":0,"fp_z":0,"fp_pitch":0,"fp_yaw":0}""");
        Shared.GameInfo.SetFromJSON("""{"client_scale":500}""");

        // The example in LocalToCanvas: width 512, rotatedX 100, scale 500, depth 1000 gives x 306.
        Assert.Equal(new GamePoint(306 + 4, 167 + 27), Helpers.LocalToCanvas(100, 1000, 0));
        // A quarter turn of yaw swaps the axes.
        Shared.CameraInfo.SetFromJSON($$"""{"fp_x":0,"fp_y":0,"fp_z":0,"fp_pitch":0,"fp_yaw":{{Math.PI / 2}}}""");
        Assert.Equal(new GamePoint(306 + 4, 167 + 27), Helpers.LocalToCanvas(-1000, 100, 0));

        // Under 50 deep, or outside the local range, gives no point.
        Assert.Null(Helpers.LocalToCanvas(-49, 100, 0));
        Assert.Null(Helpers.LocalToCanvas(-5121, 100, 0));
    }
}
