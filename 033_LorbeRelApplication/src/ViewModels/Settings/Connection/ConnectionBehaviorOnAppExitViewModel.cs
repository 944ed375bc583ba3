/*
 * Settings screen offering one dropdown entry per ConnectionBehaviorOnAppExit value. Each
 * activation rebuilds the entries from the enum and selects the one matching the manager's current
 * behavior. Any change to SelectedValue saves the chosen behavior through the manager. An
 * analytics event for the chosen option is published only when UserInteractionChecker reports a UI
 * click. Because the activation-time selection also goes through the setter, it saves the current
 * value again.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.SystemHelpers;
using LorbeRel.Application.ViewModels.Settings.Models;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Settings.Connection
{
    public class ConnectionBehaviorOnAppExitViewModel : Screen
    {
        private readonly IStayConnectedToVpnManager _stayConnectedToVpnManager;
        private readonly ITranslationProvider _translationProvider;
        private readonly IEventFacade _eventFacade;

        private ConnectionBehaviorOnAppExitListEntry _selectedValue;

        public ConnectionBehaviorOnAppExitListEntry SelectedValue
        {
            get => _selectedValue;
            set
            {
                // Equal entries cause neither a save nor an event, so reselecting the same option
                // does nothing.
                if (Equals(_selectedValue, value))
                {
                    return;
                }

                _selectedValue = value;
                // Saving and publishing happen before the property-changed notification, so
                // bindings see the new value only after it has been stored.
                OnSelectedValueChanged();
                NotifyOfPropertyChange(nameof(SelectedValue));
            }
        }

        public ObservableCollection<ConnectionBehaviorOnAppExitListEntry> Values { get; } = new();

        public ConnectionBehaviorOnAppExitViewModel(ITranslationProvider translationProvider,
                                                    IStayConnectedToVpnManager stayConnectedToVpnManager,
                                                    IEventFacade eventFacade)
        {
            _translationProvider = translationProvider;
            _stayConnectedToVpnManager = stayConnectedToVpnManager;
            _eventFacade = eventFacade;
        }

        /// <summary>
        /// NoInlining keeps this method as its own call frame. Its name is what SendUIEvents hands
        /// to UserInteractionChecker.IsUiClick.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void UpdateListValues()
        {
            // One entry is created per enum value, in declaration order. Each entry is given the
            // translation provider for its label.
            Values.Update(Enum.GetValues(typeof(ConnectionBehaviorOnAppExit))
                              .Cast<ConnectionBehaviorOnAppExit>()
                              .Select(e => new ConnectionBehaviorOnAppExitListEntry(_translationProvider, e))
                              .ToList());
            // If no entry matches the stored behavior, SelectedValue becomes null, and
            // OnSelectedValueChanged then neither saves nor publishes.
            SelectedValue = Values.FirstOrDefault(x => x.ConnectionBehaviorOnAppExit
                                                       == _stayConnectedToVpnManager.CurrentConnectionBehaviorOnAppExit);
        }

        private void SendUIEvents(ConnectionBehaviorOnAppExit? connectionBehaviorOnAppExit)
        {
            // Returns without publishing unless IsUiClick, given UpdateListValues' name, reports a
            // UI click.
            if (!UserInteractionChecker.IsUiClick(nameof(UpdateListValues)))
            {
                return;
            }

            if (connectionBehaviorOnAppExit.HasValue)
            {
                // Each of the three known values maps to its own event. Any other value publishes
                // nothing.
                switch (connectionBehaviorOnAppExit.Value)
                {
                    case ConnectionBehaviorOnAppExit.Stay:
                        _eventFacade.PublishAndForget(new ConnectionBehaviourOnExitStaySelected());
                        break;
                    case ConnectionBehaviorOnAppExit.Ask:
                        _eventFacade.PublishAndForget(new ConnectionBehaviourOnExitAskSelected());
                        break;
                    case ConnectionBehaviorOnAppExit.Disconnect:
                        _eventFacade.PublishAndForget(new ConnectionBehaviourOnExitDisconnectSelected());
                        break;
                }
            }
        }

        protected override Task OnActivateAsync(CancellationToken cancellationToken)
        {
            // The list is rebuilt and the selection restored before the base activation runs.
            UpdateListValues();

            return base.OnActivateAsync(cancellationToken);
        }

        private void OnSelectedValueChanged()
        {
            var connectionBehaviorOnAppExit = SelectedValue?.ConnectionBehaviorOnAppExit;

            // A null selection, for example when nothing matched in UpdateListValues, leaves the
            // stored setting untouched.
            if (connectionBehaviorOnAppExit is null)
            {
                return;
            }

            _stayConnectedToVpnManager.Save(SelectedValue.ConnectionBehaviorOnAppExit);
            SendUIEvents(SelectedValue?.ConnectionBehaviorOnAppExit);
        }
    }
}
