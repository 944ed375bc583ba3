using LorbeRel.Core.Tools;

namespace LorbeRel.Core.Models.ToastNotifications.Notifications;

/// <summary>
/// Reads and packs a toast's action arguments.
/// </summary>
public static class NotificationActionArgsExtensions
{
    /// <summary>
    /// The argument key whose value is the in-app navigation address a toast click opens.
    /// </summary>
    public const string NavigationUriKey = "navigationUri";

    /// <summary>
    /// The compressed text form the toast carries as its arguments; ObjectCompressor reads it back.
    /// </summary>
    public static string CompressObject(this NotificationActionArgs args) => ObjectCompressor.CompressObject(args);

    public static bool IsNavigation(this NotificationActionArgs args) =>
        args.Arguments?.ContainsKey(NavigationUriKey) == true;

    /// <summary>
    /// Null when the arguments carry no navigation address.
    /// </summary>
    public static string? GetNavigationUri(this NotificationActionArgs args) =>
        args.Arguments is not null && args.Arguments.TryGetValue(NavigationUriKey, out var uri) ? uri : null;
}
