/*
 * Reads the camera container into five doubles each time BaseHandler applies an update under its
 * wrapper; Shared builds it with the data ID "camera".
 */
using Portal;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

/// <summary>
/// The camera's position in local coordinates, with pitch and yaw in radians.
/// </summary>
public class CameraHandler : BaseHandler
{
    public CameraHandler(string InDataID, ThreadSafeWrapper InWrapper) :
        base(InDataID, InWrapper)
    { }

    public double FP_X { get; private set; }
    public double FP_Y { get; private set; }
    public double FP_Z { get; private set; }
    public double FP_Pitch { get; private set; }
    public double FP_Yaw { get; private set; }

    protected override void InternalSetFromJSON(JsonElement InData)
    {
        // Every key is required and must be a number; a missing or wrong key throws, and the
        // values already assigned before it stay changed.
        FP_X = InData.GetProperty("fp_x").GetDouble();
        FP_Y = InData.GetProperty("fp_y").GetDouble();
        FP_Z = InData.GetProperty("fp_z").GetDouble();
        FP_Pitch = InData.GetProperty("fp_pitch").GetDouble();
        FP_Yaw = InData.GetProperty("fp_yaw").GetDouble();
    }
}
