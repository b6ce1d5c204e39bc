/*
 * Keeps a snapshot of a game menu read from JSON: whether it is open, its bounds, and its options
 * keyed by each option's own index. InternalSetFromJSON replaces that snapshot and then raises
 * OnUIMenuChanged with the handler itself. Both TryClickOption overloads read the snapshot. They
 * pick one option, either by index or by regex match on its option and target text, and left-click
 * around that option's centre through InputManager. Each overload prints an info message and
 * returns false when the menu is closed or no option is found.
 */
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using System.Text.RegularExpressions;
using OSRSHelpers.DataTypes;
using Portal;
using Portal.Input;
using Portal.Printing;
using Portal.Utility;

namespace OSRSHelpers.DataTypes;

public class UIMenu : BaseHandler {
  /// <summary>
  /// Replaced by a new dictionary on each update rather than edited in place, so a caller holding
  /// the old dictionary keeps the old options.
  /// </summary>
  public ConcurrentDictionary<int, DataTypes.MenuOptionData> MenuOptions { get; private set; } = new();
  public UIMenu(string InDataID, ThreadSafeWrapper InWrapper) : base(InDataID, InWrapper) { }

  /** Whether the menu is open */
  public bool bIsMenuOpen { get; private set; }
  /** Position of the menu */
  public GameRegion Position { get; private set; }

  protected override void InternalSetFromJSON(JsonElement InData) {
    bIsMenuOpen = InData.GetProperty("is_menu_open").GetBoolean();
    // A missing bounds property throws, while bounds that produce no region fall back to the
    // default region.
    Position = Helpers.GetRegionFromData(InData.GetProperty("bounds")) ?? default;
    
    // When menu_buttons is absent, the previous options stay in place. Null array entries are
    // skipped. ToDictionary throws on two entries with the same index, which leaves the old
    // options in place even though the open flag and bounds were already updated.
    if (InData.TryGetProperty("menu_buttons", out JsonElement MenuButtons)) {
      MenuOptions = new ConcurrentDictionary<int, DataTypes.MenuOptionData>(
        MenuButtons.EnumerateArray()
          .Where(x => x.ValueKind != JsonValueKind.Null)
          .Select(x => new DataTypes.MenuOptionData(x))
          .ToDictionary(x => x.Index, x => x));

    }
    
    // Raised only after the open flag, bounds and options are all set, so handlers see one
    // complete update.
    Signals.OnUIMenuChanged.Trigger(this);
  }

  /**
   * Tries to click a menu option at the specified index.
   * <param name="InMouseMoveOptions">Optional mouse move options.</param>
   * <param name="InIndex">The index of the menu option to click.</param>
   * <param name="InbShouldForceUpdate">Whether to force an update.</param>
   * <returns>True if the menu option was clicked, false otherwise.</returns>
   */
  public bool TryClickOption(int InIndex, MouseMoveOptions? InMouseMoveOptions = null, bool InbShouldForceUpdate = true) {
    // This check uses the open flag held before any forced update below.
    if (!bIsMenuOpen) {
      PrintManager.PrintInfo("Failed to click menu option: Menu is not open.", "UIMenu");
      return false;
    }

    if (InbShouldForceUpdate) {
      ForceUpdate();
    }

    // Keys are the index values given in the JSON, not positions in the array.
    if (!MenuOptions.TryGetValue(InIndex, out DataTypes.MenuOptionData? MenuOption)) {
      PrintManager.PrintInfo("Failed to click menu option: Couldn't find option.", "UIMenu");
      return false;
    }
    
    GameRegion OptionRegion = MenuOption.Region ?? default;
    MouseMoveOptions Options = InMouseMoveOptions ?? new MouseMoveOptions();
    Options.Destination = OptionRegion.Center;
    // The range is a third of the option's width and height, truncated; a 120 by 15 option gives a
    // range of (40, 5).
    Options.DestRange = new Point(MathHelpers.Trunc(OptionRegion.Width / 3d), MathHelpers.Trunc(OptionRegion.Height / 3d));
    
    InputManager.Click(EMouseKey.Left, Options);
    return true;
  }
  
  /**
   * Tries to click a menu option at the specified name and target.
   * <param name="InName">The name of the menu option to click.</param>
   * <param name="InTarget">The target of the menu option to click.</param>
   * <param name="InMouseMoveOptions">Optional mouse move options.</param>
   * <param name="InbShouldForceUpdate">Whether to force an update.</param>
   * <returns>True if the menu option was clicked, false otherwise.</returns>
   */
  public bool TryClickOption(string InName, string? InTarget = null, MouseMoveOptions? InMouseMoveOptions = null, bool InbShouldForceUpdate = true) {
    if (!bIsMenuOpen) {
      PrintManager.PrintInfo("Failed to click menu option: Menu is not open.", "UIMenu");
      return false;
    }

    if (InbShouldForceUpdate) {
      ForceUpdate();
    }

    // InName and InTarget are regular expression patterns matched anywhere in the text, so "Take"
    // also matches "Take-all", and special characters act as regex syntax. An invalid pattern
    // throws. A null target accepts any target. The loop clicks the first match and returns.
    // ConcurrentDictionary does not promise an enumeration order, so when several options match,
    // which one is clicked is not fixed.
    foreach (KeyValuePair<int,DataTypes.MenuOptionData> Option in MenuOptions.Where(x => Regex.IsMatch(x.Value.Option, InName) && (InTarget == null || Regex.IsMatch(x.Value.Target, InTarget)))) {
      GameRegion OptionRegion = Option.Value.Region ?? default;
      MouseMoveOptions Options = InMouseMoveOptions ?? new MouseMoveOptions();
      Options.Destination = OptionRegion.Center;
      Options.DestRange = new Point(MathHelpers.Trunc(OptionRegion.Width / 3d), MathHelpers.Trunc(OptionRegion.Height / 3d));
      InputManager.Click(EMouseKey.Left, Options);
      return true;
    }
    
    PrintManager.PrintInfo("Failed to click menu option: Couldn't find option.", "UIMenu");
    return false;
  }

  /// <summary>
  /// One menu entry as read from JSON; every property is init-only, so it does not change after
  /// construction.
  /// </summary>
  public class MenuOptionData {
    public int Index { get; init; }
    public string Option { get; init; } = "";
    public string Target { get; init; } = "";
    public int Identifier { get; init; }
    public int Type { get; init; }
    public int Param0 { get; init; }
    public int Param1 { get; init; }
    public bool bIsForceLeftClick { get; init; }
    public bool bIsDeprioritized { get; init; }
    public bool bIsItemOp { get; init; }
    public GameRegion Position { get; init; }
    public ItemData? Item { get; init; }
    public NPCData? NPC { get; init; }
    public RemotePlayerData? RemotePlayer { get; init; }

    internal MenuOptionData() { }
    
    /// <summary>
    /// Every property read with GetProperty must be present.
    /// </summary>
    public MenuOptionData(JsonElement InJson) {
      Index = InJson.GetProperty("index").GetInt32();
      Option = InJson.GetProperty("option").GetString() ?? "";
      Target = InJson.GetProperty("target").GetString() ?? "";
      Identifier = InJson.GetProperty("identifier").GetInt32();
      Type = InJson.GetProperty("type").GetInt32();
      Param0 = InJson.GetProperty("param0").GetInt32();
      Param1 = InJson.GetProperty("param1").GetInt32();
      bIsForceLeftClick = InJson.GetProperty("is_force_left_click").GetBoolean();
      bIsDeprioritized = InJson.GetProperty("is_deprioritized").GetBoolean();
      bIsItemOp = InJson.GetProperty("is_item_op").GetBoolean();
      Position = Helpers.GetRegionFromData(InJson.GetProperty("bounds")) ?? default;
      // The item, npc and player keys are optional; a missing key or a JSON null leaves the
      // matching property null.
      if (InJson.TryGetProperty("item", out JsonElement ItemData) && ItemData.ValueKind != JsonValueKind.Null) {
        Item = new DataTypes.ItemData(ItemData, -1);
      }
      if (InJson.TryGetProperty("npc", out JsonElement NPCData) && NPCData.ValueKind != JsonValueKind.Null) {
        NPC = new DataTypes.NPCData(NPCData);
      }

      if (InJson.TryGetProperty("player", out JsonElement RemotePlayerData) && RemotePlayerData.ValueKind != JsonValueKind.Null) {
        RemotePlayer = new DataTypes.RemotePlayerData(RemotePlayerData);
      }
    }
  }
}
