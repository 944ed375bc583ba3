/*
 * Composes the tray popup from the quick connect, recents, threat protection and app controls view
 * models. The constructor tags quick connect and its pause and auto connection parts with the tray
 * analytics name. It then conducts each child with this screen, so Caliburn.Micro activates and
 * deactivates them together with it. Closing is signalled by CloseRequested, raised by Close or by
 * a CloseTrayMessage from elsewhere.
 */
using PauseConnectionViewModel = LorbeRel.Application.ViewModels.SidePanel.Connection.PauseConnectionViewModel;
using AutoConnectionViewModel = LorbeRel.Application.ViewModels.SidePanel.Connection.AutoConnectionViewModel;
using System;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.SidePanel.Connection;
using LorbeRel.Core.Messages.Tray;
using System.Threading.Tasks;

namespace LorbeRel.Application.Core.ViewModels.Tray
{
    public class TrayPopupViewModel : Screen, IHandle<CloseTrayMessage>
    {
        /// <summary>
        /// Starts true. The setter raises no change notification; NotifyIfServiceRunning does that
        /// explicitly.
        /// </summary>
        public bool IsServiceRunning { get; set; } = true;

        public TrayPopupViewModel(
            RecentsViewModel recentsViewModel,
            TrayPopupAppControlsViewModel appControlsViewModel,
            ThreatProtectionTrayViewModel threatProtectionTrayViewModel,
            QuickConnectViewModel quickConnect)
        {
            RecentsViewModel = recentsViewModel;
            ThreatProtectionTrayViewModel = threatProtectionTrayViewModel;
            AppControls = appControlsViewModel;
            QuickConnect = quickConnect;
            QuickConnect.AnalyticsItemName = "tray";
            QuickConnect.PauseConnection.AnalyticsItemName = "tray";
            QuickConnect.AutoConnection.AnalyticsItemName = "tray";

            // Through ConductWith, activating this popup also activates the children, which is
            // when the threat protection switch loads its state.
            QuickConnect.ConductWith(this);
            recentsViewModel.ConductWith(this);
            appControlsViewModel.ConductWith(this);
            threatProtectionTrayViewModel.ConductWith(this);
        }

        public QuickConnectViewModel QuickConnect { get; }

        public event EventHandler CloseRequested;

        public RecentsViewModel RecentsViewModel { get; }

        public ThreatProtectionTrayViewModel ThreatProtectionTrayViewModel { get; }

        public TrayPopupAppControlsViewModel AppControls { get; }

        public void Close()
        {
            RaiseCloseRequested();
        }

        /// <summary>
        /// Close tray by external class
        /// </summary>
        public async Task HandleAsync(CloseTrayMessage message, System.Threading.CancellationToken cancellationToken)
        {
            RaiseCloseRequested();
            await Task.CompletedTask;
        }

        private void RaiseCloseRequested()
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
        
        public void NotifyIfServiceRunning(bool isServiceRunning)
        {
            IsServiceRunning = isServiceRunning;
            NotifyOfPropertyChange(() => IsServiceRunning);
        }
    }
}
