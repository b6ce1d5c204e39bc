/*
 * Turns JSON data from the client into screen positions: it reads x/y and width/height fields into
 * points and regions, and projects local 3D coordinates into canvas points through the shared
 * camera and viewport state. Every result is shifted by the canvas offsets and built with the
 * clamped factory methods. Absent data, negative fields or a point the projection rejects yield
 * null instead.
 */
using System.Text.Json;
using Portal;

namespace OSRSHelpers
{
    public static class Helpers
    {
        /// <summary>
        /// Where the client's canvas starts. Added to every x and y before a point or region is built.
        /// </summary>
        private const int CANVAS_OFFSET_X = 4;
        private const int CANVAS_OFFSET_Y = 27;

        /// <summary>
        /// Returns null both when the property is absent and when it is JSON null, so the result
        /// can be passed straight to the helpers below that take JsonElement?.
        /// </summary>
        public static JsonElement? TryGetProperty(this JsonElement InData, string InName)
        {
            if (!InData.TryGetProperty(InName, out var property) || property.ValueKind == JsonValueKind.Null)
                return null;

            return property;
        }

        public static GamePoint? GetPositionFromData(JsonElement? InData)
        {
            if (!InData.HasValue)
                return null;

            // A missing or non-integer field throws; only absent data as a whole gives null. For
            // example, {"x":100,"y":50} becomes the point (104, 77).
            var x = InData.Value.GetProperty("x").GetInt32();
            var y = InData.Value.GetProperty("y").GetInt32();

            if (x < 0 || y < 0)
                return null;

            return GamePoint.MakeFromGameCoordsClamped(x + CANVAS_OFFSET_X, y + CANVAS_OFFSET_Y);
        }

        public static GamePoint? GetPositionFromData(JsonElement? InData, string InPrefix)
        {
            if (!InData.HasValue)
                return null;

            // The prefix is put in front of the field names, so prefix "p" reads "px" and "py".
            var x = InData.Value.GetProperty(InPrefix + "x").GetInt32();
            var y = InData.Value.GetProperty(InPrefix + "y").GetInt32();

            if (x < 0 || y < 0)
                return null;

            return GamePoint.MakeFromGameCoordsClamped(x + CANVAS_OFFSET_X, y + CANVAS_OFFSET_Y);
        }

        public static GameRegion? GetRegionFromData(JsonElement? InData)
        {
            if (!InData.HasValue)
                return null;

            var x = InData.Value.GetProperty("x").GetInt32();
            var y = InData.Value.GetProperty("y").GetInt32();
            var width = InData.Value.GetProperty("width").GetInt32();
            var height = InData.Value.GetProperty("height").GetInt32();

            // Zero sizes are allowed; x 10, y 20, width 30, height 40 gives a region from (14, 47)
            // to (44, 87).
            if (x < 0 || y < 0 || width < 0 || height < 0)
                return null;

            return GameRegion.MakeFromGameCoordsClamped(x + CANVAS_OFFSET_X, y + CANVAS_OFFSET_Y,
                x + width + CANVAS_OFFSET_X, y + height + CANVAS_OFFSET_Y);
        }

        public static GamePoint? LocalToCanvas(int InX, int InY, int InTileHeight)
        {
            // Projection needs a known viewport region.
            if (!Shared.ViewportInfo.Region.HasValue)
                return null;

            // Coordinates outside -5120 to 18432 on either axis return null without projecting.
            if (InX >= -5120 && InY >= -5120 && InX <= 18432 && InY <= 18432)
            {
                var cameraX = Shared.CameraInfo.FP_X;
                var cameraY = Shared.CameraInfo.FP_Y;
                var cameraZ = Shared.CameraInfo.FP_Z;
                var cameraPitch = Shared.CameraInfo.FP_Pitch;
                var cameraYaw = Shared.CameraInfo.FP_Yaw;
                var tileViewLeft = Shared.ViewportInfo.Region.Value.Left;
                var tileViewTop = Shared.ViewportInfo.Region.Value.Top;
                var tileViewWidth = Shared.ViewportInfo.Region.Value.Width;
                var tileViewHeight = Shared.ViewportInfo.Region.Value.Height;
                var clientScale = Shared.GameInfo.ClientScale;

                // Moves the point relative to the camera, rotates it by yaw and then by pitch;
                // yRotCosHeight ends up as the depth along the view direction.
                var dx = InX - (float)cameraX;
                var dy = InY - (float)cameraY;
                var height = InTileHeight - (float)cameraZ;
                var xSin = (float)Math.Sin(cameraPitch);
                var xCos = (float)Math.Cos(cameraPitch);
                var ySin = (float)Math.Sin(cameraYaw);
                var yCos = (float)Math.Cos(cameraYaw);
                var rotatedX = dx * yCos + dy * ySin;
                var rotatedY = dy * yCos - dx * ySin;
                var yRotSinHeight = height * xCos - rotatedY * xSin;
                var yRotCosHeight = rotatedY * xCos + height * xSin;

                // Points with a depth below 50 return null.
                if (yRotCosHeight >= 50.0f)
                {
                    // Offset from the viewport centre is the rotated coordinate times ClientScale
                    // divided by depth; e.g. width 500, rotatedX 100, scale 512 and depth 1000
                    // give 250 + 51.2, rounded to 301.
                    var viewX = (int)Math.Round(tileViewWidth / 2f + rotatedX * clientScale / yRotCosHeight);
                    var viewY = (int)Math.Round(tileViewHeight / 2f + yRotSinHeight * clientScale / yRotCosHeight);

                    return GamePoint.MakeFromGameCoordsClamped(viewX + tileViewLeft + CANVAS_OFFSET_X,
                        viewY + tileViewTop + CANVAS_OFFSET_Y);
                }
            }

            return null;
        }
    }
}
