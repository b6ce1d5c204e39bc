// Does what the Portal host does: loads the extension, starts one script, calls the hooks around it
// and stops it on Enter. Start the game client stand-in first.
using OSRSHelpers;
using Portal.Script;

var osrsExtension = new OSRSExtension();
osrsExtension.OnLoaded();

// The script: one line per signal as it fires. It subscribes before the hooks start the client, so
// the data sent on connection is printed too.
Signals.OnStatusChanged.Subscribe(x => Console.WriteLine($"Status: health {x.HealthCur}/{x.HealthMax}, prayers {string.Join(", ", x.ActivePrayers)}"));
Signals.OnIdleChanged.Subscribe(x => Console.WriteLine($"Idle: {x}"));
Signals.OnSkillsChanged.Subscribe(x => Console.WriteLine($"Skills: total {x.Total}, hitpoints {x.Hitpoints.BoostedLevel}/{x.Hitpoints.Level}"));
Signals.OnNPCChanged.Subscribe(x => Console.WriteLine($"NPC: {x.Name} ({x.HealthCur}/{x.HealthMax}) at {x.Position}"));
Signals.OnProjectilesChanged.Subscribe(x => Console.WriteLine($"Projectiles: {x.Projectiles.Count}"));
Signals.OnShopChanged.Subscribe(x => Console.WriteLine($"Shop: open {x.bIsOpen}, {x.ItemCount} items worth {x.GEPrice}"));
Signals.OnSlayerChanged.Subscribe(x => Console.WriteLine($"Slayer: {x.Amount} {x.Name} in {x.Location}"));
Signals.OnUIMenuChanged.Subscribe(x => Console.WriteLine($"Menu: open {x.bIsMenuOpen}, options {string.Join(", ", x.MenuOptions.Values.Select(o => $"{o.Option} {o.Target}"))}"));
Signals.OnViewportChanged.Subscribe(x => Console.WriteLine($"Viewport: {x.Region}"));

ScriptManager.StartScript();
osrsExtension.OnBeforeScriptStart();
osrsExtension.OnAfterScriptStart();

Console.WriteLine("Script running; press Enter to stop.");
Console.ReadLine();

osrsExtension.OnBeforeScriptStop();
ScriptManager.StopScript();
osrsExtension.OnAfterScriptStop();
