/*
 * Side-panel entry for a server category such as P2P or dedicated servers. The constructor picks a
 * left icon from the category's query and adds a button that opens the servers popup. It sets Name
 * and Id from the translated server group and refreshes them when the language changes. Connect is
 * debounced through a delayed task with a 500 ms interval. The delayed connect uses whatever
 * category is current when it fires, which OnServerGroupChanged may have replaced in the meantime.
 */
using System.Windows;
using System.Windows.Input;
using Melranex.UI.Controls.Controls.Buttons;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.Services.Localization;
using LorbeRel.Application.Core.ViewModels.SidePanel;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using System;
using System.Threading.Tasks;
using LorbeRel.Core.DelayedTasks;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Servers
{
    public class CategoryViewModel : SidePanelItemViewModel, IListenServerGroupChanged<ICategoryServerGroup>
    {
        private ICategoryServerGroup _category;
        private readonly IEventFacade _eventFacade;
        private readonly IUiVpnConnection _uiVpnConnection;
        private readonly IDelayedTask _connectWaitTimer;
        private string _name;
        private string _id;
        private ServerGroup _serverGroupType;

        public CategoryViewModel(ICategoryServerGroup category, IEventFacade eventFacade,
            IUiVpnConnection groupStates, SidePanelGroupDescriptor group, IDelayedTask connectWaitTimer,
            ServerGroup serverGroup, ITranslationProvider translationProvider) : base(group, serverGroup, translationProvider)
        {
            _category = category;
            _eventFacade = eventFacade;
            _uiVpnConnection = groupStates;
            _connectWaitTimer = connectWaitTimer;
            _connectWaitTimer.SetInterval(TimeSpan.FromMilliseconds(500));

            // The icon comes from the group in the category's query, while ServerGroupType below
            // comes from the serverGroup constructor argument.
            LeftIconType = GetCategoryIconType(category.Query().ServerGroup);
            
            Button = new IconButton
            {
                IconType = IconTypes.Arrows_Breadcrumb_Open,
                Cursor = Cursors.Hand
            };
            
            Button.PreviewMouseLeftButtonUp += ButtonPreviewMouseLeftButtonUp;

            ServerGroupType = serverGroup;
            
            Name = ServerGroupType.GetTranslation();
            // Name and Id hold the same translated text.
            Id = ServerGroupType.GetTranslation();

            // Both are recomputed on each language change, so the panel shows the label in the new
            // language.
            translationProvider.ExecuteOnLanguageChanged(() =>
            {
                Name = ServerGroupType.GetTranslation();
                Id = ServerGroupType.GetTranslation();
            });
        }

        public ServerGroup ServerGroupType
        {
            get => _serverGroupType;
            private set => Set(ref _serverGroupType, value);
        }

        private void ButtonPreviewMouseLeftButtonUp(object sender, RoutedEventArgs e)
        {
            More(sender);
        }

        public string Name
        {
            get => _name;
            private set => Set(ref _name, value);
        }

        public string Id
        {
            get => _id;
            private set => Set(ref _id, value);
        }

        /// <summary>
        /// While the wait timer reports running, a further call schedules nothing; otherwise
        /// ConnectAfterDelay is queued on the timer. For example, with two clicks 200 ms apart, the
        /// second arrives inside the 500 ms interval and is dropped, as long as the timer counts as
        /// running until it fires.
        /// </summary>
        public override async Task Connect()
        {
            if (_connectWaitTimer.Running())
            {
                await Task.CompletedTask;
                return;
            }
            _connectWaitTimer.Delay(ConnectAfterDelay);
            await Task.CompletedTask;
        }

        /// <summary>
        /// Reads the category's query when the delay ends and connects as a category auto-connect,
        /// tagged for analytics as coming from the left-hand panel.
        /// </summary>
        private async Task ConnectAfterDelay()
        {
            await _uiVpnConnection.Connect(new UiConnectParameters
            {
                Query = _category.Query(),
                ConnectionType = ConnectionType.CategoryAutoConnect,
                AnalyticsData = new AnalyticsData
                {
                    ConnectionAnalyticType = ConnectionAnalyticType.LeftHandPanel
                }
            });
        }

        /// <summary>
        /// Asks the UI thread to show the servers popup for this category, anchored at the target,
        /// then calls the base Activate. When called from the button handler, the target is the
        /// clicked button.
        /// </summary>
        public override void More(object target)
        {
            _eventFacade.PublishOnUIThreadAsync(new ShowServersPopupMessage(_category, target));
            Activate();
        }

        /// <summary>
        /// A null group is ignored, and the previous category is kept.
        /// </summary>
        public async Task OnServerGroupChanged(ICategoryServerGroup newGroup)
        {
            if (newGroup != null)
            {
                _category = newGroup;
            }
            await Task.CompletedTask;
        }

        /// <summary>
        /// Maps each listed server group to its icon; any group not listed gets the geo locations
        /// icon.
        /// </summary>
        private IconTypes GetCategoryIconType(ServerGroup serverGroup)
        {
            switch (serverGroup)
            {
                case ServerGroup.P2P:
                    return IconTypes.Servers_P_2_P;
                case ServerGroup.Dedicated:
                    return IconTypes.Servers_Dedicated_Servers;
                case ServerGroup.Onion:
                    return IconTypes.Servers_Onion_Diamond;
                case ServerGroup.Standard:
                    return IconTypes.Servers_Opacity_50;
                case ServerGroup.Double:
                    return IconTypes.Servers_Third_Party;
                default:
                    return IconTypes.Servers_Geo_Locations;
            }
        }
    }
}
