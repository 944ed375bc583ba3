/*
 * Settings screen backing a toggle for allowing incoming connections. Each activation reloads the
 * stored state into the property. Toggling treats the property's current value as the new state.
 * It publishes a matching user-journey event, then saves that value through the settings manager.
 * If the save throws, the property is flipped back and the error is logged.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Settings;

namespace LorbeRel.Application.ViewModels.Settings.AllowIncomingConnectionsBlock
{
    public class AllowIncomingConnectionViewModel : Screen
    {
        private readonly IAllowIncomingConnectionsSettingsManager _settingsManager;
        private readonly IEventFacade _eventFacade;
        private readonly ILogger _log;
        private bool _isAllowingIncomingConnections;

        public AllowIncomingConnectionViewModel(IAllowIncomingConnectionsSettingsManager settingsManager,
                                                IEventFacade eventFacade,
                                                ILogger<AllowIncomingConnectionViewModel> log)
        {
            _settingsManager = settingsManager;
            _eventFacade = eventFacade;
            _log = log;
        }

        public bool IsAllowingIncomingConnections
        {
            get => _isAllowingIncomingConnections;
            set
            {
                // Skips the change notification when the value is unchanged, so a failed-save
                // rollback or a reload with the same value does not re-raise bindings.
                if (_isAllowingIncomingConnections == value)
                {
                    return;
                }

                _isAllowingIncomingConnections = value;
                NotifyOfPropertyChange(nameof(IsAllowingIncomingConnections));
            }
        }

        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            await base.OnActivateAsync(cancellationToken);

            // Read on every activation, so the toggle reflects the stored value even if it was
            // changed elsewhere while the screen was inactive.
            IsAllowingIncomingConnections = _settingsManager.GetAllowIncomingConnectionsBlockStatus();
        }

        public async Task ToggleAllowIncomingConnectionBlock()
        {
            // False publishes the toggled-off event and true publishes toggled-on. The event goes
            // out before the save, so it is sent even when the save fails.
            _eventFacade.PublishAndForget(!IsAllowingIncomingConnections
                ? (IUserJourneyEvent)new IncomingConnectionBlockToggledOff()
                : new IncomingConnectionBlockToggledOn());

            try
            {
                await _settingsManager.SetAllowIncomingConnectionsBlock(IsAllowingIncomingConnections);
            }
            catch (System.Exception exc)
            {
                // Reverts through the setter so the UI gets a change notification and shows the
                // state that is still stored.
                IsAllowingIncomingConnections = !IsAllowingIncomingConnections;
                _log.LogError(exc, "Failed to change allow incoming connections state");
            }
        }
    }
}
