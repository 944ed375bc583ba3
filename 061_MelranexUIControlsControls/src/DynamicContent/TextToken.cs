namespace Melranex.UI.Controls.Controls.DynamicContent;

/// <summary>
/// A piece of rich text: its text and the range of the source text it covers.
/// </summary>
public abstract class TextToken
{
    public string Text { get; set; } = string.Empty;

    public int StartIndex { get; set; }

    public int EndIndex { get; set; }
}

/// <summary>
/// Text shown as it is.
/// </summary>
public class PlainTextToken : TextToken
{
}

/// <summary>
/// Text shown in bold.
/// </summary>
public class BoldTextToken : TextToken
{
}

/// <summary>
/// Text shown as a link to Link; AnalyticsKey names the click in analytics.
/// </summary>
public class HyperlinkTextToken : TextToken
{
    public string Link { get; set; } = string.Empty;

    public string AnalyticsKey { get; set; } = string.Empty;
}
