// Stand-in for Hardcodet.NotifyIcon.Wpf (not served on NuGet): only the members the client calls.
namespace Hardcodet.Wpf.TaskbarNotification
{
    /// <summary>
    /// The symbol a standard balloon tip shows beside its title.
    /// </summary>
    public enum BalloonIcon
    {
        None,
        Info,
        Warning,
        Error
    }
}
