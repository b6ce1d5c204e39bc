/*
 * Holds one chat message read from a JSON object: the sender, the text, a numeric type cast to
 * EChatMessageType, and an integer timestamp.
 */
using OSRSHelpers.Types;
using Portal.Utility;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class ChatMessageData
{
    public string Sender { get; init; }
    public string Message { get; init; }
    public EChatMessageType Type { get; init; }
    public int Timestamp { get;init; }

    public ChatMessageData(JsonElement InJson)
    {
        Sender = InJson.GetProperty("sender").GetString() ?? "";
        Message = InJson.GetProperty("message").GetString() ?? "";
        // The integer is cast without a range check, so a number with no matching EChatMessageType
        // member is kept as an undefined enum value.
        Type = (EChatMessageType)InJson.GetProperty("type").GetInt32();
        Timestamp = InJson.GetProperty("timestamp").GetInt32();
    }
}
