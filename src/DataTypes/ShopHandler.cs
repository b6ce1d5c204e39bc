/*
 * Tracks a shop's open state and screen bounds, and its contents through the inherited item
 * container logic. The open state and the bounds are updated on every call, even when
 * ItemContainerSetFromJSON returns false. Only a true result leads to the log line and
 * OnShopChanged.
 */
using Portal;
using Portal.Printing;
using System.Text.Json;

namespace OSRSHelpers.DataTypes;

public class ShopHandler : ItemContainerHandler
{
    public ShopHandler(string InDataID, ThreadSafeWrapper InWrapper) : 
        base(InDataID, InWrapper)
    { }

    public bool bIsOpen { get; private set; } = false;
    public GameRegion? ShopRegion { get; protected set; }

    protected override void InternalSetFromJSON(JsonElement InData)
    {
        // A missing or null is_open counts as closed.
        bIsOpen = InData.TryGetProperty("is_open", out var isOpen) &&
                  isOpen.ValueKind != JsonValueKind.Null &&
                  isOpen.GetBoolean();

        // The bounds become null when shop_bounds is missing or JSON null.
        ShopRegion = (InData.TryGetProperty("shop_bounds", out var shopBounds) &&
                      shopBounds.ValueKind != JsonValueKind.Null) ? 
                     Helpers.GetRegionFromData(shopBounds) :
                     null;

        // The container update runs after the flag and the bounds are set, so those two values are
        // already current when an early return happens.
        if (!ItemContainerSetFromJSON(InData))
        {
            return;
        }

        PrintManager.PrintInfo($"Shop changed, item count: {ItemCount}, is empty: {bIsEmpty}, GE price: {GEPrice}", "Shop");
        Signals.OnShopChanged.Trigger(this);
    }

    /// <summary>
    /// Reports the flag from the last update instead of looking anything up.
    /// </summary>
    public override bool CheckIsOpen()
    {
        return bIsOpen;
    }
}
