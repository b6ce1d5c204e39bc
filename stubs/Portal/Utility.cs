// Stand-in for the Portal host's utility API.
using System.Text.RegularExpressions;

namespace Portal.Utility;

public static class ThreadHelpers
{
    public static ValueTuple<T> WaitWithReturn<T>(Task<T> InTask)
    {
        return new ValueTuple<T>(InTask.GetAwaiter().GetResult());
    }
}

public static class MathHelpers
{
    public static int Trunc(double InValue) => (int)Math.Truncate(InValue);
}

public static partial class StringExtensions
{
    [GeneratedRegex("<[^>]*>")]
    private static partial Regex HtmlTag();

    public static string RemoveHtmlTags(this string InText) => HtmlTag().Replace(InText, "");
}
