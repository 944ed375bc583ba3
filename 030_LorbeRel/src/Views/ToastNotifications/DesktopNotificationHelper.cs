using System;
using Microsoft.Win32;
using LorbeRel.Core.Interfaces.NotificationCenter;

namespace LorbeRel.Views.ToastNotifications
{
    /// <summary>
    /// Tells whether Windows can show toast notifications, and registers the protocol that toast
    /// actions launch the app with ("&lt;protocol&gt;:&lt;args&gt;" as the first argument, read by
    /// ToastArgsInitializeStrategy).
    /// </summary>
    public class DesktopNotificationHelper : IDesktopNotificationHelper
    {
        /// <summary>
        /// Action center toasts need Windows 10 or later; before it the tray icon shows
        /// notifications.
        /// </summary>
        public bool CanShowToastNotification => OperatingSystem.IsWindowsVersionAtLeast(10);

        /// <summary>
        /// Registers the protocol for the current user, pointing at the running executable.
        /// </summary>
        public void RegisterProtocol(string protocol)
        {
            using var key = Registry.CurrentUser.CreateSubKey($@"Software\Classes\{protocol}");
            key.SetValue(string.Empty, $"URL:{protocol}");
            key.SetValue("URL Protocol", string.Empty);

            using var command = key.CreateSubKey(@"shell\open\command");
            command.SetValue(string.Empty, $"\"{Environment.ProcessPath}\" \"%1\"");
        }
    }
}
