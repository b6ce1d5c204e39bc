using System.Collections.Concurrent;
using GameClient;
using OSRSHelpers.DataTypes;
using Portal;
using Portal.Script;
using static OSRSHelpers.Tests.TestData;

namespace OSRSHelpers.Tests;

/// <summary>
/// Against the game client stand-in on ws://localhost:9420, serving a state file that each test
/// writes. The script is stopped after each test.
/// </summary>
public class GameClientTests : IDisposable
{
    private readonly string StatePath = Path.GetTempFileName();
    private readonly CancellationTokenSource StandInStop = new();
    private readonly Task StandIn;
    private readonly OSRSExtension Extension = new();

    public GameClientTests()
    {
        WriteState(Slayer(31, "Lumbridge"));
        StandIn = GameClientStandIn.Run(StatePath, StandInStop.Token);
        Extension.OnLoaded();
    }

    public void Dispose()
    {
        ScriptManager.StopScript();
        StandInStop.Cancel();
        StandIn.Wait();
        File.Delete(StatePath);
    }

    private void WriteState(string InState) => File.WriteAllText(StatePath, InState);

    private static string Slayer(int InAmount, string InLocation) =>
        $$$"""{"slayer":{"name":"Goblins","amount":{{{InAmount}}},"location":"{{{InLocation}}}"}}""";

    private static void WaitUntil(Func<bool> InCondition)
    {
        var deadline = DateTime.UtcNow.AddSeconds(10);
        while (!InCondition() && DateTime.UtcNow < deadline)
            Thread.Sleep(20);
        Assert.True(InCondition());
    }

    /// <summary>
    /// As the host starts a script; the start hook returns once the client is connected.
    /// </summary>
    private void StartScript()
    {
        ScriptManager.StartScript();
        // The start hook blocks until the client connects, so it runs on a pool thread, and a
        // failed connection fails the assert after 10 seconds.
        Assert.True(Task.Run(() =>
        {
            Extension.OnBeforeScriptStart();
            Extension.OnAfterScriptStart();
        }).Wait(TimeSpan.FromSeconds(10)), "The client did not connect.");
    }

    private void StopScript()
    {
        Extension.OnBeforeScriptStop();
        ScriptManager.StopScript();
        Extension.OnAfterScriptStop();
    }

    [Fact]
    public void Lifecycle_DataReachesTheHandlers_AndASecondStartGetsDataAgain()
    {
        StartScript();
        WaitUntil(() => Shared.SlayerInfo.Amount == 31);
        StopScript();

        StartScript();
        // Written after the restart, so 32 can only arrive through the subscriptions made on the
        // second start.
        WriteState(Slayer(32, "Lumbridge"));
        WaitUntil(() => Shared.SlayerInfo.Amount == 32);
        StopScript();
    }

    [Fact]
    public void SendMessage_ReturnsTheRepliedContainer_OrNullWithoutWaiting()
    {
        StartScript();

        var reply = Shared.Client.SendMessage("get slayer", true);
        Assert.Equal(31, reply!.Value.GetProperty("amount").GetInt32());
        Assert.Null(Shared.Client.SendMessage("get slayer", false));
        StopScript();
    }

    [Fact]
    public void Subscribe_FiresOnTheFirstValueThenOnlyOnAChange_UntilUnsubscribed()
    {
        var container = new ConcurrentQueue<string>();
        var amount = new ConcurrentQueue<string>();
        var location = new ConcurrentQueue<string>();
        var client = new GodlikeClient();
        client.Subscribe("slayer", container.Enqueue);
        client.Subscribe("slayer", "amount", amount.Enqueue);
        client.Subscribe("slayer", "location", location.Enqueue);
        ScriptManager.StartScript();
        client.Start();
        client.WaitForConnection();
        WaitUntil(() => location.Count == 1);
        // A key subscriber gets the key's value as text, once.
        Assert.Equal(["31"], amount);

        // Only the location changes, so the container and location callbacks fire again but the
        // amount callback does not.
        WriteState(Slayer(31, "Karamja"));
        WaitUntil(() => location.Count == 2);
        Assert.Equal(2, container.Count);
        Assert.Single(amount);

        // A new method-group delegate equals the subscribed one, since delegates compare target
        // and method.
        client.Unsubscribe("slayer", container.Enqueue);
        client.Unsubscribe("slayer", "amount", amount.Enqueue);
        WriteState(Slayer(30, "Morytania"));
        WaitUntil(() => location.Count == 3);
        Assert.Equal(2, container.Count);
        Assert.Single(amount);
        client.Stop();
    }

    [Fact]
    public void AContainerThatAHandlerCannotRead_IsSkipped_AndLaterDataStillArrives()
    {
        // The slayer handler reads the name, then throws on the missing amount.
        WriteState("""{"slayer":{"name":"Orcs"}}""");
        StartScript();
        // The name assigned before the throw stays, so this wait confirms that the failing
        // container was reached.
        WaitUntil(() => Shared.SlayerInfo.Name == "Orcs");

        WriteState(Slayer(33, "Lumbridge"));
        WaitUntil(() => Shared.SlayerInfo.Amount == 33);
        StopScript();
    }

    [Fact]
    public void Subscribe_WhileACallbackRuns_LetsTheRestOfTheMessageReachItsSubscribers()
    {
        var entered = new ManualResetEventSlim();
        var release = new ManualResetEventSlim();
        var amount = new ConcurrentQueue<string>();
        var client = new GodlikeClient();
        client.Subscribe("slayer", _ =>
        {
            entered.Set();
            release.Wait(TimeSpan.FromSeconds(10));
        });
        client.Subscribe("slayer", "amount", amount.Enqueue);
        ScriptManager.StartScript();
        client.Start();
        Assert.True(entered.Wait(TimeSpan.FromSeconds(10)));

        // Subscribing while the first callback is blocked must not stop the amount subscriber from
        // getting the same message.
        client.Subscribe("slayer", _ => { });
        release.Set();
        WaitUntil(() => amount.Count == 1);
        client.Stop();
    }

    [Fact]
    public void ForceUpdate_AsTheMenuClickDoesByDefault_AppliesTheReply()
    {
        WriteState($$"""{"menu":{{Menu(true, MenuOption(0, "Attack", "Goblin", 168))}}}""");
        StartScript();
        var menu = new UIMenu("menu", new ThreadSafeWrapper());
        // Only the served container has Attack, so a successful click shows the forced update
        // replaced this Walk here menu before the search.
        menu.SetFromJSON(Menu(true, MenuOption(0, "Walk here", "", 183)));

        Assert.True(Click(() => menu.TryClickOption("Attack")).Item1);
        Assert.Equal("Goblin", menu.MenuOptions[0].Target);
        StopScript();
    }
}
