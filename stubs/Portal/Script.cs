// Stand-in for the Portal host's script API: one script at a time, started and stopped by the host's part.
namespace Portal.Script;

public static class ScriptManager
{
    private static volatile bool bIsRunning;
    private static CancellationTokenSource TokenSource = new();

    /// <summary>
    /// Cancelled when the script stops.
    /// </summary>
    public static CancellationToken ScriptThreadCancellationToken => TokenSource.Token;

    /// <summary>
    /// The stand-in runs one script, so the thread check of the bool is not made.
    /// </summary>
    public static bool IsScriptRunning(bool InbCheckThread) => bIsRunning;

    public static void AssertScriptRunning(bool InbCheckThread)
    {
        if (!IsScriptRunning(InbCheckThread))
            throw new OperationCanceledException("The script has stopped.");
    }

    public static void StartScript()
    {
        TokenSource = new CancellationTokenSource();
        bIsRunning = true;
    }

    public static void StopScript()
    {
        bIsRunning = false;
        TokenSource.Cancel();
    }
}

public static class ScriptStatics
{
    /// <summary>
    /// With InbAssertScriptRunning, throws after the wait once the script has stopped.
    /// </summary>
    public static void Wait(int InMilliseconds, bool InbAssertScriptRunning)
    {
        Thread.Sleep(InMilliseconds);
        if (InbAssertScriptRunning)
            ScriptManager.AssertScriptRunning(false);
    }
}
