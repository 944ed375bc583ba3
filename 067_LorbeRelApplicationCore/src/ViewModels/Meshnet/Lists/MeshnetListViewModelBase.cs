/*
 * Holds the state shared by Meshnet device list screens as bindable Caliburn.Micro properties: the
 * row collection, an emptiness flag and whether local network access is shown. The local network
 * flag is refreshed from the shared feature config every time the screen activates, before base
 * activation runs.
 */
using System.Threading;
using System.Threading.Tasks;
using AutoMapper;
using Caliburn.Micro;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Interfaces.Meshnet.Service;
using LorbeRel.Core.Interfaces.MessageBoxes;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.UiStates;
using LorbeRel.Core.Interfaces.Vpn;
using MeshnetDeviceModel = LorbeRel.Application.ViewModels.Meshnet.Models.MeshnetDeviceModel;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Lists
{
    /// <summary>
    /// Shared part of the Meshnet device list screens: the rows, whether the list is empty, and the
    /// local network access flag the rows are built with (read on each activation).
    /// </summary>
    public class MeshnetListViewModelBase : Screen
    {
        private readonly ISharedFeatureConfig _sharedFeatureConfig;
        /// <summary>
        /// Starts as true, so a screen that has not yet filled its rows shows as empty.
        /// </summary>
        private bool _isListEmpty = true;
        private bool _showLocalNetworkAccess;

        public MeshnetListViewModelBase(IMeshnetServiceDevices meshnetServiceDevices,
            IEventFacade eventFacade,
            IAppSettingsManager appSettingsManager,
            IMapper mapper,
            IMeshnetErrorInformer meshnetErrorInformer,
            IVpnConnection vpnConnection,
            IUiVpnConnection uiVpnConnection,
            IMessageBoxesHandler messageBoxesHandler,
            ISharedFeatureConfig sharedFeatureConfig)
        {
            _sharedFeatureConfig = sharedFeatureConfig;
        }

        /// <summary>
        /// Rows are MeshnetDeviceModel instances, and BindableCollection notifies bound views of
        /// each add and remove.
        /// </summary>
        public BindableCollection<MeshnetDeviceModel> ListItemModels { get; } = new();

        public bool IsListEmpty
        {
            get => _isListEmpty;
            // Set raises a change notification only when the value actually differs.
            set => Set(ref _isListEmpty, value);
        }

        public bool ShowLocalNetworkAccess
        {
            get => _showLocalNetworkAccess;
            set => Set(ref _showLocalNetworkAccess, value);
        }

        /// <summary>
        /// The feature config is awaited before base.OnActivateAsync, so the flag already holds the
        /// current value by the time activation finishes.
        /// </summary>
        protected override async Task OnActivateAsync(CancellationToken cancellationToken)
        {
            ShowLocalNetworkAccess = await _sharedFeatureConfig.IsLocalNetworkAccessEnabled(cancellationToken);
            await base.OnActivateAsync(cancellationToken);
        }
    }
}
