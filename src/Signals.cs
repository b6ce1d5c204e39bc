using OSRSHelpers.DataTypes;

namespace OSRSHelpers;

/// <summary>
/// A script subscribes an action to a signal, and the signal calls each action with what is
/// triggered. Adding the same action twice makes it run twice.
/// </summary>
public class Signal<T>
{
    private List<Action<T>> Actions { get; } = new();

    public void Subscribe(Action<T> InAction)
    {
        lock (Actions)
            Actions.Add(InAction);
    }

    public void Unsubscribe(Action<T> InAction)
    {
        lock (Actions)
            Actions.Remove(InAction);
    }

    public void Trigger(T InValue)
    {
        Action<T>[] actions;
        lock (Actions)
            actions = Actions.ToArray();

        foreach (var action in actions)
            action(InValue);
    }
}

/// <summary>
/// The signals that the handlers trigger once they have read new data.
/// </summary>
public static class Signals
{
    public static Signal<StatusHandler> OnStatusChanged { get; } = new();
    public static Signal<bool> OnIdleChanged { get; } = new();
    public static Signal<SkillsHandler> OnSkillsChanged { get; } = new();
    public static Signal<NPCHandler> OnNPCChanged { get; } = new();
    public static Signal<ProjectileHandler> OnProjectilesChanged { get; } = new();
    public static Signal<ShopHandler> OnShopChanged { get; } = new();
    public static Signal<SlayerHandler> OnSlayerChanged { get; } = new();
    public static Signal<UIMenu> OnUIMenuChanged { get; } = new();
    public static Signal<Viewport> OnViewportChanged { get; } = new();
}
