/*
 * Backs the personal devices tab, which keeps only non-empty local devices. It also shows the
 * current mesh user's identity. When a MeshnetStateChanged notification reports ON or CONNECTING,
 * Handle reads the peer renaming flag and the current mesh user. It stores the IP, MagicDns and
 * nickname, then derives EmailPart and MelranexName from them. Every bindable property raises a
 * change notice only when its value really changes, so a repeated state event carrying the same
 * data causes no UI updates.
 */
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.ViewModels.Meshnet.FileSharing.Utilities;
using LorbeRel.Application.ViewModels.Meshnet.Models;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Interfaces.Meshnet;
using LorbeRel.Core.Messages.Meshnet;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Meshnet;
using LorbeRel.Core.Models.Meshnet;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.Application.ViewModels.Meshnet.Utilities;
using IMeshnetDocumentationUrlsHandler = LorbeRel.Application.ViewModels.Meshnet.Utilities.IMeshnetDocumentationUrlsHandler;

namespace LorbeRel.Application.ViewModels.Meshnet.Lists
{
    public sealed class MeshnetMyDevicesListViewModel : DeviceListViewModel, IUiEventHandler<MeshnetStateChanged>
    {
        private readonly IMeshnetDocumentationUrlsHandler _documentationUrlsHandler;
        private readonly IMeshnetService _meshnetService;
        private readonly IEventFacade _eventFacade;
        private readonly IMeshnetFeatureConfig _meshnetFeatureConfig;
        /// <summary>
        /// The identity fields start as empty strings and stay that way until the first ON or
        /// CONNECTING notification is handled.
        /// </summary>
        private string _name = TranslationKeys.MeshnetMyDevices.GetValue();
        private string _magicDns = string.Empty;
        private string _emailPart = string.Empty;
        private string _melranexName = string.Empty;
        private string _deviceIp = string.Empty;
        private bool _isPeerRenamingEnabled;
        private string _nickname = string.Empty;

        public override string AutomationId => "MeshnetPersonalDevicesTab";

        public override string Name
        {
            get => _name;
            set
            {
                if (string.Equals(_name, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _name = value;
                NotifyOfPropertyChange();
            }
        }

        public string MagicDns
        {
            get => _magicDns;
            set
            {
                if (string.Equals(_magicDns, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _magicDns = value;
                NotifyOfPropertyChange();
            }
        }

        public string EmailPart
        {
            get => _emailPart;
            set
            {
                if (string.Equals(_emailPart, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _emailPart = value;
                NotifyOfPropertyChange();
            }
        }

        public string MelranexName
        {
            get => _melranexName;
            set
            {
                if (string.Equals(_melranexName, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _melranexName = value;
                NotifyOfPropertyChange();
            }
        }

        public string DeviceIp
        {
            get => _deviceIp;
            set
            {
                if (string.Equals(_deviceIp, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _deviceIp = value;
                NotifyOfPropertyChange();
            }
        }

        public bool IsPeerRenamingEnabled
        {
            get => _isPeerRenamingEnabled;
            set
            {
                if (_isPeerRenamingEnabled == value)
                {
                    return;
                }

                _isPeerRenamingEnabled = value;
                NotifyOfPropertyChange();
            }
        }

        public string Nickname
        {
            get => _nickname;
            set
            {
                if (string.Equals(_nickname, value, System.StringComparison.Ordinal))
                {
                    return;
                }

                _nickname = value;
                NotifyOfPropertyChange();
            }
        }

        public MeshnetMyDevicesListViewModel(MeshnetDeviceModelList devices,
                                            IEventFacade eventFacade,
                                            ITranslationProvider translationProvider,
                                            IMeshnetDocumentationUrlsHandler documentationUrlsHandler,
                                            IMeshnetService meshnetService,
                                            IMeshnetDeviceHandler meshnetDeviceHandler,
                                            IMeshnetFeatureConfig meshnetFeatureConfig)
            : base(devices, eventFacade, translationProvider, meshnetDeviceHandler)
        {
            _eventFacade = eventFacade;
            _documentationUrlsHandler = documentationUrlsHandler;
            _meshnetService = meshnetService;
            _meshnetFeatureConfig = meshnetFeatureConfig;
        }

        public async Task OpenMeshnetDeviceLinkingPage()
        {
            // The interaction event is published without awaiting, and only then is the linking
            // page opened.
            _eventFacade.Publish(new MeshnetMyDeviceLearnMoreHyperlinkClicked()).SafeIgnore();

            await _documentationUrlsHandler.OpenMeshnetDeviceLinkingPage();
        }

        internal override bool FilterAll(MeshnetDeviceModel device)
        {
            // This is the opposite of the external list on IsLocal. Empty devices fail both
            // filters and appear in neither tab.
            return device is { IsEmpty: false, IsLocal: true };
        }

        internal override bool Filter(MeshnetDeviceModel device)
        {
            return FilterAll(device);
        }

        /// <summary>
        /// There is no default branch, so every other state leaves all identity fields and the
        /// renaming flag as they were. The awaits run one after another: the feature flag first,
        /// then the user lookup.
        /// </summary>
        public async Task Handle(MeshnetStateChanged notification, CancellationToken ct)
        {
            switch (notification.State)
            {
                case LorbeRel.Core.Models.Meshnet.MeshnetState.ON:
                case LorbeRel.Core.Models.Meshnet.MeshnetState.CONNECTING:
                    // The handler's token is not passed on. The flag lookup always runs with
                    // CancellationToken.None, even if ct is cancelled.
                    IsPeerRenamingEnabled = await _meshnetFeatureConfig.IsMeshnetPeerRenamingEnabled(CancellationToken.None);
                    var currentUser = await _meshnetService.CurrentMeshUser();
                    DeviceIp = currentUser.IpAddress;
                    MagicDns = currentUser.MagicDns;
                    // MagicDns and Nickname must be assigned before the lines below, because the
                    // split and both helpers read these properties and so see the freshly loaded
                    // values.
                    Nickname = currentUser.Nickname;

                    // Splits the stored MagicDns. Its two parts are combined with Nickname to
                    // build the displayed EmailPart and MelranexName.
                    MeshnetViewHelpers.SplitMagicDnsToEmailAndMelranexName(MagicDns, out var emailPart, out var melranexName);

                    EmailPart = MeshnetViewHelpers.Coalesce(Nickname, emailPart);
                    MelranexName = MeshnetViewHelpers.OrStringEmptyWhenEmpty(melranexName, Nickname);
                    break;
            }
        }

        public async Task RenameDevice()
        {
        }
    }
}
