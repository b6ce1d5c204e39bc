// Stand-in for the Portal host's printing API: writes each line to the console.
namespace Portal.Printing;

public class PrintOptions
{
    public string Tag { get; }

    public PrintOptions(string InTag)
    {
        Tag = InTag;
    }

    public static implicit operator PrintOptions(string InTag) => new(InTag);
}

public static class PrintManager
{
    public static void PrintMinor(string InMessage, PrintOptions? InOptions = null) => Print("Minor", InMessage, InOptions);

    public static void PrintInfo(string InMessage, PrintOptions? InOptions = null) => Print("Info", InMessage, InOptions);

    public static void PrintError(string InMessage, PrintOptions? InOptions = null) => Print("Error", InMessage, InOptions);

    public static void PrintException(Exception InException) => Print("Exception", InException.ToString(), null);

    private static void Print(string InLevel, string InMessage, PrintOptions? InOptions)
    {
        Console.WriteLine(InOptions == null ? $"[{InLevel}] {InMessage}" : $"[{InLevel}] [{InOptions.Tag}] {InMessage}");
    }
}
