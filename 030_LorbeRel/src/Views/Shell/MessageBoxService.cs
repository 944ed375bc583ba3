using System.Windows;
using LorbeRel.Core.Interfaces.Application;
using ObteMex.Windows;

namespace LorbeRel.Views.Shell
{
    /// <summary>
    /// Modal message boxes shown as the app's confirmation window, over the main window when it is
    /// visible. The answer is the window's ConfirmationResult: true for the first button, false
    /// for No, null for Cancel or a window closed without a button.
    /// </summary>
    public class MessageBoxService : IMessageBoxService
    {
        /// <summary>
        /// The confirmation window shows its message as plain text, so isCopyable (a message the
        /// user can copy) is not honoured.
        /// </summary>
        public void ShowOkayConfirmation(string text, bool isCopyable = false)
        {
            Show(new UserConfirmationWindow
            {
                ConfirmationMessage = text,
                ShowNoButton = false,
                ShowCancelButton = false
            });
        }

        public bool? ShowYesNoConfirmation(string text, string yesText, string noText)
        {
            return Show(new UserConfirmationWindow
            {
                ConfirmationMessage = text,
                OkButtonText = yesText,
                NoButtonText = noText,
                ShowCancelButton = false
            });
        }

        public bool? ShowYesCancelConfirmation(string text, string yesText)
        {
            return Show(new UserConfirmationWindow
            {
                ConfirmationMessage = text,
                OkButtonText = yesText,
                ShowNoButton = false
            });
        }

        private static bool? Show(UserConfirmationWindow window)
        {
            var mainWindow = System.Windows.Application.Current?.MainWindow;
            if (mainWindow != null && mainWindow != window && mainWindow.IsVisible)
            {
                window.Owner = mainWindow;
            }

            window.ShowDialog();
            return window.ConfirmationResult;
        }
    }
}
