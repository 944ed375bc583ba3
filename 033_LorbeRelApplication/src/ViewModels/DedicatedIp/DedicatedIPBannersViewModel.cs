/*
 * View model that tells the view which dedicated-IP banner to show and handles clicks on those
 * banners. The banner state comes from IDedicatedIPBannersHelper. It is fetched on initialization,
 * again whenever a DedicatedIpUiUpdateRequested event is handled, and again after the upsell
 * banner is closed. Clicking the upsell banner or the setup banner only publishes an event through
 * the event facade. Closing the upsell banner saves a settings flag that the helper reads, so the
 * next fetch no longer reports the upsell.
 */
using System;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.UIServices;
using LorbeRel.Application.UIServices.OnboardingSetup;
using LorbeRel.Application.ViewModels.DedicatedIp.Helpers;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Messages.Dialog;
using LorbeRel.Core.Messages.DedicatedIp;
using LorbeRel.Application.Commands;
using System.Threading;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Application.ViewModels.DedicatedIp.Enums;

namespace LorbeRel.Application.ViewModels.DedicatedIp
{
    public class DedicatedIPBannersViewModel : Screen, IUiEventHandler<DedicatedIpUiUpdateRequested>
    {
        private readonly IDedicatedIPBannersHelper _dedicatedIPBannersHelper;
        private readonly IEventFacade _eventFacade;
        private readonly IAppSettingsManager _appSettingsManager;

        private DedicatedIPBannersState _bannersState;

        public IAsyncRelayCommand CloseUpsellBannerCommand { get; }
        public IAsyncRelayCommand UpsellBannerClickedCommand { get; }
        public IAsyncRelayCommand SetupBannerClickedCommand { get; }

        public DedicatedIPBannersState BannersState
        {
            get => _bannersState;
            set
            {
                // Equal values return early, so a fetch that returns the same state raises no
                // PropertyChanged.
                if (_bannersState == value)
                {
                    return;
                }
                _bannersState = value;
                NotifyOfPropertyChange(nameof(BannersState));
            }
        }

        public DedicatedIPBannersViewModel(IDedicatedIPBannersHelper dedicatedIPBannersHelper, IEventFacade eventFacade, 
            IAppSettingsManager appSettingsManager, ICommandFactory commandFactory)
        {
            _dedicatedIPBannersHelper = dedicatedIPBannersHelper;
            _eventFacade = eventFacade;
            _appSettingsManager = appSettingsManager;
            // Each command wraps a method that takes a CancellationToken, and each is registered
            // under its own property name.
            CloseUpsellBannerCommand = commandFactory.Create(nameof(CloseUpsellBannerCommand), CloseUpsellBanner);
            UpsellBannerClickedCommand = commandFactory.Create(nameof(UpsellBannerClickedCommand), OpenBuyDialog);
            SetupBannerClickedCommand = commandFactory.Create(nameof(SetupBannerClickedCommand), NavigateToSetup);
        }

        protected override async Task OnInitializeAsync(CancellationToken cancellationToken)
        {
            await base.OnInitializeAsync(cancellationToken);
            // This sets the first state; later changes come only through Handle and
            // CloseUpsellBanner.
            BannersState = await _dedicatedIPBannersHelper.GetBannerState();
        }

        public async Task Handle(DedicatedIpUiUpdateRequested notification, CancellationToken ct)
        {
            BannersState = await _dedicatedIPBannersHelper.GetBannerState();
        }
        public async Task OpenBuyDialog(CancellationToken ct)
        {
            // The upsell dialog is requested through an event, not opened here, and the command's
            // token goes to the publish call.
            await _eventFacade.PublishAsync(new ModalDialogShowRequested(DialogService.DedicatedIpUpsell, "", null), ct);
        }
        public async Task CloseUpsellBanner(CancellationToken ct)
        {
            // The flag must be saved before the fetch below, because GetBannerState reads it from
            // settings. In the other order the fetch would still return ShowUpsell.
            _appSettingsManager.Save(delegate (SettingsDto x)
            {
                x.DedicatedIpUpsellBannerClosed = true;
            });
            BannersState = await _dedicatedIPBannersHelper.GetBannerState();
        }
        public async Task NavigateToSetup(CancellationToken ct)
        {
            // This method does no navigation itself; it only publishes the click event.
            await _eventFacade.PublishAsync(new DedicatedIpSelectLocationButtonClicked(), ct);
        }
    }
}
