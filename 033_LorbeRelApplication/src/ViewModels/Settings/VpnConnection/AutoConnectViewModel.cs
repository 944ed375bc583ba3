/*
 * Backs the auto-connect settings page: five toggle properties choose which connection situations
 * trigger auto-connect, and IsAlwaysEnabled reads and writes all five at once. Each toggle setter
 * raises change notifications for itself, the combined property and the matching click command,
 * and the unsecured-Wi-Fi and all-Wi-Fi toggles keep each other consistent. On activation, and on
 * WiFiCapabilitiesAccessChanged or TrustWifiChanged UI events, it refreshes the
 * location-permission alerts from the Wi-Fi capability facade and the trusted-network count from
 * the trusted Wi-Fi manager. Toggle commands record clicks through the UI events sink, and the
 * other commands open the Windows location privacy page, request location access or navigate to
 * the trusted networks tab.
 */
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using FendaTo.Core.Enums;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using LorbeRel.Application.Services.TrustedWifi;
using LorbeRel.Core.Messages.TrustedWifi;
using LorbeRel.Core.Interfaces.Shell;
using FendaTo.BridaLia.Interfaces;
using LorbeRel.Infrastructure.AppCapabilities;
using WiFiCapabilityAccessStatus = Windows.Security.Authorization.AppCapabilityAccess.AppCapabilityAccessStatus;
using LorbeRel.Core.Enums;

namespace LorbeRel.Application.ViewModels.Settings.VpnConnection;

public sealed partial class AutoConnectViewModel : Caliburn.Micro.Screen,
    IUiEventHandler<WiFiCapabilitiesAccessChanged>,
    IUiEventHandler<TrustWifiChanged>
{
    /// <summary>
    /// Windows settings URI launched through shell execute by OpenLocationSettings.
    /// </summary>
    private const string DeepLinkToLocationPrivacySettings = "ms-settings:privacy-location";
    /// <summary>
    /// Route handed to NavigateToSettingsTab by OpenTrustedNetworks.
    /// </summary>
    private const string TrustedNetworksNavigation = "vpn_connection/trusted_networks";
    /// <summary>
    /// Context value sent with every ItemClicked call made by this view model.
    /// </summary>
    private const string AutoConnectContext = "auto_connect";
    private readonly IBridaLiaUiEvents _uiEvents;
    private readonly IWiFiCapabilityFacade _wifiCapabilityFacade;
    private readonly IProcessLauncher _processLauncher;
    private readonly INavigator _navigator;
    private readonly ITrustedWifiManager _trustedWifiManager;
    /// <summary>
    /// Backing fields for the five toggles; they start false, so IsAlwaysEnabled starts false too.
    /// </summary>
    private bool _isUnsecuredWifiEnabled;
    private bool _isAllWifiEnabled;
    private bool _isMobileDataEnabled;
    private bool _isEthernetEnabled;
    private bool _isAppLaunchEnabled;
    /// <summary>
    /// While both alert flags are false, IsTrustedNetworksVisible is true.
    /// </summary>
    private bool _isLocationServicesAlertVisible;
    private bool _isAppLocationAccessAlertVisible;
    private int _trustedNetworksCount;

    public AutoConnectViewModel(
        IBridaLiaUiEvents uiEvents,
        IWiFiCapabilityFacade wifiCapabilityFacade,
        IProcessLauncher processLauncher,
        INavigator navigator,
        ITrustedWifiManager trustedWifiManager)
    {
        _uiEvents = uiEvents;
        _wifiCapabilityFacade = wifiCapabilityFacade;
        _processLauncher = processLauncher;
        _navigator = navigator;
        _trustedWifiManager = trustedWifiManager;
    }

    /// <summary>
    /// Has no field of its own: true only when all five toggles are true, so four on and one off
    /// reads as false.
    /// </summary>
    public bool IsAlwaysEnabled
    {
        get => IsUnsecuredWifiEnabled && IsAllWifiEnabled && IsMobileDataEnabled && IsEthernetEnabled && IsAppLaunchEnabled;
        set
        {
            // Setting false while any toggle is already off returns here, so a partial selection
            // is left as it is.
            if (IsAlwaysEnabled == value)
            {
                return;
            }

            // Unsecured Wi-Fi is set first: when value is false its hook already clears all-Wi-Fi,
            // and when value is true all-Wi-Fi finds it already on, so the two hooks never fight.
            IsUnsecuredWifiEnabled = value;
            IsAllWifiEnabled = value;
            IsMobileDataEnabled = value;
            IsEthernetEnabled = value;
            IsAppLaunchEnabled = value;
            // The per-toggle setters notified IsAlwaysEnabled while only some toggles had changed;
            // raising it again here gives bindings the final combined state.
            NotifyOfPropertyChange(nameof(AlwaysClickedCommand));
            NotifyOfPropertyChange(nameof(IsAlwaysEnabled));
        }
    }

    public bool IsUnsecuredWifiEnabled
    {
        get => _isUnsecuredWifiEnabled;
        set
        {
            if (_isUnsecuredWifiEnabled == value)
            {
                return;
            }

            _isUnsecuredWifiEnabled = value;
            // The combined toggle and the click commands depend on this value, so they are
            // notified as well.
            NotifyOfPropertyChange(nameof(IsAlwaysEnabled));
            NotifyOfPropertyChange(nameof(AlwaysClickedCommand));
            NotifyOfPropertyChange(nameof(UnsecuredWifiClickedCommand));
            // Runs after the field changes but before this property's own notification, so turning
            // this off notifies IsAllWifiEnabled first.
            OnUnsecuredWifiChanged();
            NotifyOfPropertyChange(nameof(IsUnsecuredWifiEnabled));
        }
    }

    public bool IsAllWifiEnabled
    {
        get => _isAllWifiEnabled;
        set
        {
            if (_isAllWifiEnabled == value)
            {
                return;
            }

            _isAllWifiEnabled = value;
            NotifyOfPropertyChange(nameof(IsAlwaysEnabled));
            NotifyOfPropertyChange(nameof(AlwaysClickedCommand));
            NotifyOfPropertyChange(nameof(AllWifiClickedCommand));
            // Turning all-Wi-Fi on forces unsecured Wi-Fi on; that setter's hook then does nothing
            // because the value is true, so the two hooks cannot recurse.
            OnAllWifiChanged();
            NotifyOfPropertyChange(nameof(IsAllWifiEnabled));
        }
    }

    /// <summary>
    /// Unlike the two Wi-Fi toggles, this toggle changes no other toggle.
    /// </summary>
    public bool IsMobileDataEnabled
    {
        get => _isMobileDataEnabled;
        set
        {
            if (_isMobileDataEnabled == value)
            {
                return;
            }

            _isMobileDataEnabled = value;
            NotifyOfPropertyChange(nameof(IsAlwaysEnabled));
            NotifyOfPropertyChange(nameof(AlwaysClickedCommand));
            NotifyOfPropertyChange(nameof(MobileDataClickedCommand));
            NotifyOfPropertyChange(nameof(IsMobileDataEnabled));
        }
    }

    public bool IsEthernetEnabled
    {
        get => _isEthernetEnabled;
        set
        {
            if (_isEthernetEnabled == value)
            {
                return;
            }

            _isEthernetEnabled = value;
            NotifyOfPropertyChange(nameof(IsAlwaysEnabled));
            NotifyOfPropertyChange(nameof(AlwaysClickedCommand));
            NotifyOfPropertyChange(nameof(EthernetClickedCommand));
            NotifyOfPropertyChange(nameof(IsEthernetEnabled));
        }
    }

    public bool IsAppLaunchEnabled
    {
        get => _isAppLaunchEnabled;
        set
        {
            if (_isAppLaunchEnabled == value)
            {
                return;
            }

            _isAppLaunchEnabled = value;
            NotifyOfPropertyChange(nameof(IsAlwaysEnabled));
            NotifyOfPropertyChange(nameof(AlwaysClickedCommand));
            NotifyOfPropertyChange(nameof(AppLaunchClickedCommand));
            NotifyOfPropertyChange(nameof(IsAppLaunchEnabled));
        }
    }

    public bool IsLocationServicesAlertVisible
    {
        get => _isLocationServicesAlertVisible;
        private set
        {
            if (_isLocationServicesAlertVisible == value)
            {
                return;
            }

            _isLocationServicesAlertVisible = value;
            // IsTrustedNetworksVisible is derived from both alert flags, so it is notified
            // whenever either one changes.
            NotifyOfPropertyChange(nameof(IsTrustedNetworksVisible));
            NotifyOfPropertyChange(nameof(IsLocationServicesAlertVisible));
        }
    }

    public bool IsAppLocationAccessAlertVisible
    {
        get => _isAppLocationAccessAlertVisible;
        private set
        {
            if (_isAppLocationAccessAlertVisible == value)
            {
                return;
            }

            _isAppLocationAccessAlertVisible = value;
            NotifyOfPropertyChange(nameof(IsTrustedNetworksVisible));
            NotifyOfPropertyChange(nameof(IsAppLocationAccessAlertVisible));
        }
    }

    /// <summary>
    /// The trusted networks section is shown only when neither location alert is up.
    /// </summary>
    public bool IsTrustedNetworksVisible => !IsLocationServicesAlertVisible && !IsAppLocationAccessAlertVisible;

    /// <summary>
    /// Read-only to the view; set by UpdateTrustedNetworksCount.
    /// </summary>
    public int TrustedNetworksCount
    {
        get => _trustedNetworksCount;
        private set
        {
            if (_trustedNetworksCount == value)
            {
                return;
            }

            _trustedNetworksCount = value;
            NotifyOfPropertyChange(nameof(TrustedNetworksCount));
        }
    }

    /// <summary>
    /// Both refreshes finish, one after the other, before base activation runs.
    /// </summary>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await UpdateLocationPermissionAlerts();
        await UpdateTrustedNetworksCount();
        await base.OnActivateAsync(cancellationToken);
    }

    /// <summary>
    /// A change in location capability access repeats the same alert refresh used on activation.
    /// </summary>
    public Task Handle(WiFiCapabilitiesAccessChanged notification, CancellationToken cancellationToken) =>
        UpdateLocationPermissionAlerts();

    public Task Handle(TrustWifiChanged notification, CancellationToken cancellationToken) =>
        UpdateTrustedNetworksCount();

    /// <summary>
    /// DeniedByUser shows only the app access alert, Allowed shows neither, and any other status,
    /// such as DeniedBySystem or UserPromptRequired, shows only the location services alert, so the
    /// two alerts never show together.
    /// </summary>
    private async Task UpdateLocationPermissionAlerts()
    {
        var accessStatus = await _wifiCapabilityFacade.CheckAccess();
        IsAppLocationAccessAlertVisible = accessStatus == WiFiCapabilityAccessStatus.DeniedByUser;
        IsLocationServicesAlertVisible = accessStatus is not (WiFiCapabilityAccessStatus.DeniedByUser or WiFiCapabilityAccessStatus.Allowed);
    }

    /// <summary>
    /// Counts by enumerating the whole returned sequence.
    /// </summary>
    private async Task UpdateTrustedNetworksCount() =>
        TrustedNetworksCount = (await _trustedWifiManager.GetTrustedWifiNetworks()).Count();

    /// <summary>
    /// Keeps the rule that all-Wi-Fi on implies unsecured Wi-Fi on; OnAllWifiChanged enforces the
    /// same rule from the other side.
    /// </summary>
    private void OnUnsecuredWifiChanged()
    {
        if (!IsUnsecuredWifiEnabled)
        {
            IsAllWifiEnabled = false;
        }
    }

    private void OnAllWifiChanged()
    {
        if (IsAllWifiEnabled)
        {
            IsUnsecuredWifiEnabled = true;
        }
    }

    /// <summary>
    /// RelayCommand generates AlwaysClickedCommand from this method; it reports the combined state
    /// as it is when the command runs.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [RelayCommand]
    private void AlwaysClicked() => SendToggleClicked(IsAlwaysEnabled, "always");

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [RelayCommand]
    private void UnsecuredWifiClicked() => SendToggleClicked(IsUnsecuredWifiEnabled, "unsecure_wifi");

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [RelayCommand]
    private void AllWifiClicked() => SendToggleClicked(IsAllWifiEnabled, "wifi");

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [RelayCommand]
    private void MobileDataClicked() => SendToggleClicked(IsMobileDataEnabled, "mobile_data");

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [RelayCommand]
    private void EthernetClicked() => SendToggleClicked(IsEthernetEnabled, "ethernet");

    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [RelayCommand]
    private void AppLaunchClicked() => SendToggleClicked(IsAppLaunchEnabled, "app_launch");

    /// <summary>
    /// Records the click, then opens the location privacy settings through the shell.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [RelayCommand]
    private void OpenLocationSettings()
    {
        _uiEvents.ItemClicked(AutoConnectContext, "open_windows_settings", UIItemType.Button, string.Empty);
        _processLauncher.ShellExecute(DeepLinkToLocationPrivacySettings, string.Empty, ShellExecuteVerb.Default);
    }

    /// <summary>
    /// Re-reads the alerts after the request, so the page updates even if no
    /// WiFiCapabilitiesAccessChanged event arrives.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [RelayCommand]
    private async Task AllowLocationAccess()
    {
        _uiEvents.ItemClicked(AutoConnectContext, "allow_location_access", UIItemType.Button, string.Empty);
        await _wifiCapabilityFacade.RequestAccessAsync();
        await UpdateLocationPermissionAlerts();
    }

    /// <summary>
    /// The generated async command supplies the cancellation token that is passed to navigation.
    /// </summary>
    [SuppressMessage("ReSharper", "InconsistentNaming")]
    [RelayCommand]
    private Task OpenTrustedNetworks(CancellationToken cancellationToken) =>
        _navigator.NavigateToSettingsTab(TrustedNetworksNavigation, cancellationToken);

    /// <summary>
    /// The item name comes from the toggle's current value and the trigger names the toggle; mobile
    /// data switched off, for example, sends "auto_connect_disable" with "mobile_data".
    /// </summary>
    private void SendToggleClicked(bool isEnabled, string trigger) =>
        _uiEvents.ItemClicked(
            AutoConnectContext,
            isEnabled ? "auto_connect_enable" : "auto_connect_disable",
            UIItemType.Button,
            trigger);
}
