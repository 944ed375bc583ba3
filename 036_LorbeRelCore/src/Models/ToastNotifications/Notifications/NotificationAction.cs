/*
 * Button on a toast notification with a label, arguments and colours. Every constructor chains to
 * the first, which fills the default colours; the five-argument form then overwrites them.
 */
namespace LorbeRel.Core.Models.ToastNotifications.Notifications;

public class NotificationAction
{
    public NotificationAction(string content, string arguments)
    {
        Content = content;
        Arguments = arguments;
        ForegroundColour = "#ffffff";
        BackgroundColour = "#3075bb";
        HoverColour = "#903075bb";
    }
    
    /// <summary>
    /// Keeps the default colours and only adds the deep-link flag.
    /// </summary>
    public NotificationAction(string content, string arguments, bool useDeepLink) : this(content, arguments)
    {
        UseDeepLink = useDeepLink;
    }

    public NotificationAction(string content, string arguments, string foregroundColour, string backgroundColour, string hoverColour) : this(content, arguments)
    {
        ForegroundColour = foregroundColour;
        BackgroundColour = backgroundColour;
        HoverColour = hoverColour;
    }

    public string Content { get; }
    public string Arguments { get; }
    public string ForegroundColour { get; }
    public string BackgroundColour { get; }
    public string HoverColour { get; }
    public bool UseDeepLink { get; }
    /// <summary>
    /// Defaults to true; only an object initializer, such as the one in Create, can change it.
    /// </summary>
    public bool ShowButton { get; init; } = true;
    /// <summary>
    /// The button's colour while pressed; null leaves it to the toast's own style.
    /// </summary>
    public string? PressedColour { get; init; }
    public override bool Equals(object obj)
    {
        var other = obj as NotificationAction;
        // Compares only the text, the arguments and the three colours. UseDeepLink, ShowButton and
        // PressedColour are not compared, so two actions that differ only in those count as equal.
        return Equals(Content, other?.Content)
               && Equals(Arguments, other?.Arguments)
               && Equals(ForegroundColour, other?.ForegroundColour)
               && Equals(BackgroundColour, other?.BackgroundColour)
               && Equals(HoverColour, other?.HoverColour);
    }

    public override int GetHashCode()
    {
        return (Content, Arguments, ForegroundColour, BackgroundColour, HoverColour).GetHashCode();
    }

    /// <summary>
    /// Builds an action with the default colours and no deep link, and sets ShowButton through its
    /// init accessor.
    /// </summary>
    public static NotificationAction Create(string content, string arguments, bool showButton)
    {
        return new NotificationAction(content, arguments) { ShowButton = showButton };
    }
}
