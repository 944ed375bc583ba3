/*
 * Shows a warning dialog for diagnostics collection as a WPF window and its Caliburn.Micro screen.
 * The screen holds an IncludeInstalledApps flag with change notification for the bound view.
 * Continue closes the screen with a true result. OpenPrivacyPolicy hands the fixed privacy address
 * to the shell, and a failed launch is logged rather than thrown.
 */
using System;
using System.Diagnostics;
using System.Diagnostics.CodeAnalysis;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;

namespace LorbeRel.DiagnosticsTool.UI
{
    [SuppressMessage("ReSharper", "RedundantExtendsListEntry")]
    public partial class DiagnosticsWarningView : Window
    {
        public DiagnosticsWarningView()
        {
            InitializeComponent();
        }
    }

    public class DiagnosticsWarningViewModel : Screen
    {
        public bool IncludeInstalledApps
        {
            get => _includeInstalledApps;
            set
            {
                _includeInstalledApps = value;
                // With no argument, the property name is taken from the caller, so this notifies
                // for IncludeInstalledApps. It fires on every assignment, even when the value does
                // not change.
                NotifyOfPropertyChange();
            }
        }

        public DiagnosticsWarningViewModel(ILoggerFactory loggerFactory)
        {
            _logger = loggerFactory.CreateLogger<DiagnosticsWarningViewModel>();
        }
        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
            // The title text the window manager can show for this screen.
            DisplayName = "Diagnostics";
        }

        public async Task Continue()
        {
            // Passing true closes the screen with a positive dialog result, so a caller waiting on
            // ShowDialogAsync receives true.
            await TryCloseAsync(true);
        }

        public void OpenPrivacyPolicy()
        {
            LaunchWebAddress(PrivacyPolicyUrl);
        }

        private void LaunchWebAddress(string url)
        {
            try
            {
                // The URL is started through the shell, which opens it with the default browser.
                using var process = new Process();
                process.StartInfo.FileName = url;
                process.StartInfo.UseShellExecute = true;
                process.Start();
            }
            catch (Exception ex)
            {
                // Any launch failure, for example no handler for the address, ends here. The
                // dialog stays open and no exception reaches the caller.
                _logger.LogError("Failed to open {url} via browser: {error}", url, ex);
            }
        }

        private const string PrivacyPolicyUrl = "https://portal.example/legal/privacy-policy/";
        private bool _includeInstalledApps;
        private readonly ILogger<DiagnosticsWarningViewModel> _logger;
    }
}
