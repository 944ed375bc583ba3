/*
 * Presents one server category as a side-panel item, with a translated label, an icon, an optional
 * right-arrow button that opens a servers popup, and a caption about the user's dedicated IP
 * state. The constructor sets the label and registers for language changes. It then works out the
 * button and caption and subscribes to DedicatedIpUiUpdateRequested, which re-runs that update
 * through the dispatcher. Connect schedules a delayed background connect using the category's
 * query at the moment the delay ends. OnServerGroupChanged swaps that category, and the swap also
 * affects later popups. Dispose unregisters the language handler.
 */
using Melranex.UI.Controls.Controls.Buttons;
using Melranex.UI.Controls.Controls.Icons;
using System;
using System.Windows.Input;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Vpn.Contracts.Interfaces;
using LorbeRel.Application.ViewModels.SidePanel;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Core.Messages.DedicatedIp;
using LorbeRel.Core.Messages.Servers;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Resources;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using LorbeRel.Shared;

namespace LorbeRel.Application.ViewModels.Servers
{
    public class CategoryViewModel
        : SidePanelItemViewModel,
            IListenServerGroupChanged<ICategoryServerGroup>
    {
        private readonly IEventFacade _eventFacade;
        private readonly IVpnConnectionController _vpnConnectionController;
        private readonly ITranslationProvider _translationProvider;
        private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
        private readonly IDispatcher _dispatcher;
        /// <summary>
        /// Held as a field rather than read-only because OnServerGroupChanged replaces it;
        /// ConnectAfterDelay and More read whichever group is current.
        /// </summary>
        private ICategoryServerGroup? _category;
        private bool _isRunning;

        public CategoryViewModel(
            ICategoryServerGroup category,
            IEventFacade eventFacade,
            IVpnConnectionController groupStates,
            SidePanelGroupDescriptor group,
            ServerGroup serverGroup,
            ITranslationProvider translationProvider,
            IUserDedicatedIpProvider userDedicatedIpProvider,
            IDispatcher dispatcher)
            : base(
                group,
                serverGroup,
                translationProvider)
        {
            _category = category;

            _eventFacade = eventFacade;
            _vpnConnectionController = groupStates;
            _translationProvider = translationProvider;
            _userDedicatedIpProvider = userDedicatedIpProvider;
            _dispatcher = dispatcher;
            // Has to be set before the next line, because LanguageChangedHandler and the caption
            // and button rules all read ServerGroupType.
            ServerGroupType = serverGroup;

            LanguageChangedHandler(this, EventArgs.Empty);
            // The icon comes from the group reported by the category's query, not from the
            // serverGroup argument, and is set only here.
            LeftIconType = GetCategoryIconType(category.Query().ServerGroup);
            _translationProvider.ExecuteOnLanguageChanged(LanguageChangedHandler);
            UpdateCaptionAndRightButtonVisibility();

            SubscribeToEvents();
        }

        private void SubscribeToEvents()
        {
            _eventFacade.Subscribe<DedicatedIpUiUpdateRequested>(Handle);
        }

        /// <summary>
        /// Drops the message and token and moves the update onto the UI dispatcher, since the
        /// update creates a WPF IconButton, which belongs to the thread that creates it.
        /// </summary>
        private Task Handle(DedicatedIpUiUpdateRequested _, CancellationToken __)
        {
            return _dispatcher.InvokeAsync(UpdateCaptionAndRightButtonVisibility);
        }

        /// <summary>
        /// Id, Text and Name all get the same translated group name. The caption is then rebuilt
        /// because its text also comes from translation keys.
        /// </summary>
        private void LanguageChangedHandler(object? sender, EventArgs e)
        {
            var translation = ServerGroupType.GetTranslation();
            Id = translation;
            Text = translation;
            Name = translation;
            UpdateCaptionAndRightButtonVisibility();
        }

        public override void UpdateTranslationValues()
        {
            LanguageChangedHandler(this, EventArgs.Empty);
        }

        private ServerGroup _serverGroupType;

        public ServerGroup ServerGroupType
        {
            get => _serverGroupType;
            set
            {
                if (_serverGroupType == value)
                {
                    return;
                }

                _serverGroupType = value;
                NotifyOfPropertyChange(nameof(ServerGroupType));
            }
        }

        /// <summary>
        /// The clicked button is passed on as the popup target.
        /// </summary>
        private void ButtonPreviewMouseLeftButtonUp(object sender, System.Windows.RoutedEventArgs e)
        {
            More(sender);
        }

        private string _name;

        public string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                NotifyOfPropertyChange();
            }
        }

        private string _id;

        /// <summary>
        /// Gets or sets an Id for this control.
        /// </summary>
        public string Id
        {
            get => _id;
            set
            {
                if (string.Equals(_id, value, StringComparison.Ordinal))
                {
                    return;
                }

                _id = value;
                NotifyOfPropertyChange();
            }
        }

        /// <summary>
        /// Returns at once while an earlier delayed connect is pending. Otherwise it starts a
        /// background task that holds the flag through the 500 ms wait and the awaited connect, and
        /// clears it in finally even if connecting throws. The caller does not wait for the
        /// connection.
        /// </summary>
        public override async Task Connect()
        {
            if (_isRunning)
            {
                await Task.CompletedTask;
                return;
            }

            Task.Run(
                async () =>
                {
                    try
                    {
                        _isRunning = true;

                        // MND - 3817
                        // add a delay to handle window mouse leave events, thus quick connect may be triggered unintentionally
                        await Task.Delay(TimeSpan.FromMilliseconds(500));
                        await ConnectAfterDelay();
                    }
                    finally
                    {
                        _isRunning = false;
                    }
                })
                .SafeIgnore();

            await Task.CompletedTask;
        }

        private async Task ConnectAfterDelay()
        {
            // The query is taken when the delay ends, so a group swapped in by
            // OnServerGroupChanged during the wait is the one used. IsFromDashboard chooses the
            // dashboard or side-panel origin for analytics.
            await _vpnConnectionController.Connect(new UiConnectParameters
            {
                Query = _category!.Query(),
                ConnectionType = ConnectionType.Server,
                AnalyticsData = new ConnectAnalyticsData
                {
                    Origin = IsFromDashboard
                                ? ConnectOrigin.ApplicationDashboard
                                : ConnectOrigin.ApplicationSidePanel
                }
            });
        }

        /// <summary>
        /// Publishes the popup request without awaiting it, then activates this item.
        /// </summary>
        public override void More(object target)
        {
            _eventFacade.PublishAsync(new ShowServersPopup(_category!, target));
            Activate();
        }

        /// <summary>
        /// A null group is ignored and the previous category is kept.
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
        /// Any group not listed gets the generic Servers icon.
        /// </summary>
        private IconTypes GetCategoryIconType(ServerGroup serverGroup)
        {
            return serverGroup switch
            {
                ServerGroup.Specialty => IconTypes.TriangleExclamationMark,
                ServerGroup.CountryContinentOverride => IconTypes.Globe,
                ServerGroup.Dedicated => IconTypes.BuildingHouse,
                ServerGroup.Standard => IconTypes.MelranexLayer,
                ServerGroup.Africa_The_Middle_East_And_India => IconTypes.Flag,
                _ => IconTypes.Servers
            };
        }

        /// <summary>
        /// Only the Dedicated group gets a caption, and only when the user lacks dedicated IPs or
        /// lacks the subscription. With both present there is no caption.
        /// </summary>
        private bool ShouldShowCaption()
        {
            return ServerGroupType is ServerGroup.Dedicated
                && (!_userDedicatedIpProvider.UserHasDedicatedIps || !_userDedicatedIpProvider.UserHasDedicatedIpServiceSubscription);
        }

        /// <summary>
        /// For example, subscription without IPs gives the no-IP-picked text. IPs without
        /// subscription, or neither, falls through to the IP-assigned text.
        /// </summary>
        private bool ShouldShowCaptionForNoDedicatedIpPicked()
        {
            return _userDedicatedIpProvider is { } userDedicatedIpProvider
                && !userDedicatedIpProvider.UserHasDedicatedIps
                && userDedicatedIpProvider.UserHasDedicatedIpServiceSubscription;
        }

        private string GetCaptionForServerGroup()
        {
            return ServerGroupType switch
            {
                ServerGroup.Dedicated => ShouldShowCaptionForNoDedicatedIpPicked()
                                            ? TranslationKeys.FeatureNodeDedicatedIpNoIpPicked.GetValue()
                                            : TranslationKeys.FeatureNodeDedicatedIpIpAssigned.GetValue(),

                _ => string.Empty
            };
        }

        /// <summary>
        /// Groups other than Dedicated keep the button. Dedicated shows it only with both IPs and
        /// subscription, the opposite of ShouldShowCaption, so a Dedicated row shows either the
        /// caption or the button.
        /// </summary>
        private bool ShouldShowRightButton()
        {
            return ServerGroupType != ServerGroup.Dedicated
                   || (_userDedicatedIpProvider is { } userDedicatedIpProvider
                   && userDedicatedIpProvider.UserHasDedicatedIps
                   && userDedicatedIpProvider.UserHasDedicatedIpServiceSubscription);
        }

        /// <summary>
        /// When the button is wanted, a new IconButton is built and wired to open the popup. When
        /// it isn't, the existing one is unwired and cleared. It returns a completed Task so the
        /// dispatcher can invoke it.
        /// </summary>
        private Task UpdateCaptionAndRightButtonVisibility()
        {
            if (ShouldShowRightButton())
            {
                Button = new IconButton
                {
                    IconType = IconTypes.AngleRight,
                    Cursor = Cursors.Hand
                };
                Button.PreviewMouseLeftButtonUp += ButtonPreviewMouseLeftButtonUp;
            }
            else if (Button is not null)
            {
                Button.PreviewMouseLeftButtonUp -= ButtonPreviewMouseLeftButtonUp;
                Button = null;
            }

            Caption = ShouldShowCaption() ? GetCaptionForServerGroup() : string.Empty;

            return Task.CompletedTask;
        }

        /// <summary>
        /// Unregisters the language handler added in the constructor before the base cleanup.
        /// </summary>
        public override void Dispose()
        {
            _translationProvider.StopExecutingOnLanguageChanged(LanguageChangedHandler);
            base.Dispose();
        }
    }
}
