using System;
using System.Diagnostics;
using System.Threading.Tasks;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.Application;
using ObteMex.Windows;

namespace LorbeRel.Views.Shell
{
    /// <summary>
    /// Opens links in the default browser. When the shell cannot open one, the failure is logged
    /// and a new BrowserOpenFailureWindow tells the user, instead of the error reaching the caller.
    /// </summary>
    public class FaultHandlingDefaultBrowser : IBrowser
    {
        private readonly Func<BrowserOpenFailureWindow> _failureWindowFactory;
        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public FaultHandlingDefaultBrowser(Func<BrowserOpenFailureWindow> failureWindowFactory)
        {
            _failureWindowFactory = failureWindowFactory;
        }

        public Task<bool> Open(string url)
        {
            try
            {
                // UseShellExecute hands the link to the handler registered for its scheme.
                using (Process.Start(new ProcessStartInfo(url) { UseShellExecute = true }))
                {
                }

                return Task.FromResult(true);
            }
            catch (Exception ex)
            {
                _log.ErrorException($"Failed to open {url} in the default browser.", ex);
                ShowFailureWindow();
                return Task.FromResult(false);
            }
        }

        public Task OpenTrustedUrl(string url)
        {
            return Open(url);
        }

        private void ShowFailureWindow()
        {
            // The window is a UI element, so it is created and shown on the UI thread.
            System.Windows.Application.Current?.Dispatcher.InvokeAsync(() => _failureWindowFactory().Show());
        }
    }
}
