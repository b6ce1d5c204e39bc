/*
 * Describes one item read from JSON and tagged with a slot index the caller supplies. The
 * slot-only constructor builds a placeholder whose Name is empty and whose ID, Quantity and Hash
 * are -1.
 */
using Portal;
using Portal.Utility;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class ItemData
{
    public string Name { get; init; } = "";
    public int ID { get; init; } = -1;
    public int Quantity { get; init; } = -1;
    public int GePrice { get; init; }
    public int Hash { get; init; } = -1;
    public int Slot { get; init; }

    public ItemData(int InSlot)
    {
        Slot = InSlot;
    }

    /// <summary>
    /// Every key read here is required, because GetProperty throws KeyNotFoundException when one is
    /// missing. A null name string becomes empty.
    /// </summary>
    public ItemData(JsonElement InJson, int InItemSlot)
	{
        Name = InJson.GetProperty("name").GetString() ?? "";
        ID = InJson.GetProperty("id").GetInt32();
        Hash = InJson.GetProperty("hash").GetInt32();
        GePrice = InJson.GetProperty("ge_price").GetInt32();
        Quantity = InJson.GetProperty("quantity").GetInt32();
        Slot = InItemSlot;
    }
}
