using Portal;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

/// <summary>
/// A container of item slots, such as a shop. Items holds every slot in order; an empty slot is an
/// ItemData with ID -1 and adds nothing to GEPrice.
/// </summary>
public abstract class ItemContainerHandler : BaseHandler
{
    public List<ItemData> Items { get; private set; } = [];

    protected ItemContainerHandler(string InDataID, ThreadSafeWrapper InWrapper) :
        base(InDataID, InWrapper)
    { }

    public int ItemCount => Items.Count(x => x.ID != -1);
    public bool bIsEmpty => ItemCount == 0;
    public long GEPrice => Items.Sum(x => (long)x.GePrice * x.Quantity);

    public abstract bool CheckIsOpen();

    /// <summary>
    /// Returns false, keeping the previous items, when "items" is absent. A null entry is an empty
    /// slot.
    /// </summary>
    protected bool ItemContainerSetFromJSON(JsonElement InData)
    {
        if (!InData.TryGetProperty("items", out var items))
            return false;

        Items = items.EnumerateArray()
            .Select((x, slot) => x.ValueKind == JsonValueKind.Null ? new ItemData(slot) : new ItemData(x, slot))
            .ToList();
        return true;
    }
}
