/*
 * Connection settings tab that groups protocol selection, trusted Wi-Fi, local network, incoming
 * connection, DNS and auto-connect child view models, plus the app version, and supplies the tab's
 * settings metadata. The constructor conducts six children with this screen so their lifecycle
 * follows it; AppVersion is not conducted. Through IWithAction, a caller can pass an action name
 * that expands the matching section, either auto-connect or DNS.
 */
using Caliburn.Micro;
using LorbeRel.Application.ViewModels.Settings.AllowIncomingConnectionsBlock;
using LorbeRel.Application.ViewModels.Settings.LocalNetworkBlock;
using LorbeRel.Resources;
using LorbeRel.Application.Localization.Extensions;
using Melranex.UI.Controls.Controls.Icons;
using LorbeRel.Application.ViewModels.Settings.AllowIncomingConnectionsBlock;
using LorbeRel.Application.ViewModels.Settings.LocalNetworkBlock;
using static Melranex.UI.Controls.Controls.Icons.IconTypes;

namespace LorbeRel.Application.ViewModels.Settings.Connection;

public class ConnectionSettingsViewModel : Screen, ISettingsTab, IWithAction
{
    /// <summary>
    /// Backing fields for the five replaceable children; their setters raise a change notification
    /// only when the new value differs.
    /// </summary>
    private TrustedWifiViewModel _trustedWifiSettings;
    private LocalNetworkBlockSettingsViewModel _localNetworkSettings;
    private AllowIncomingConnectionViewModel _allowIncomingConnection;
    private DnsSettingViewModel _dnsSettings;
    private AutoConnectSettingViewModel _autoConnectSetting;

    public ConnectionSettingsViewModel(
        ProtocolSelectionViewModel protocolSelection,
        TrustedWifiViewModel trustedWifiSettings,
        LocalNetworkBlockSettingsViewModel localNetworkSettings,
        AllowIncomingConnectionViewModel allowIncomingConnectionSettings,
        DnsSettingViewModel dnsSettings,
        AutoConnectSettingViewModel autoConnectSetting,
        AppVersionViewModel appVersion)
    {
        ProtocolSelection = protocolSelection;
        TrustedWifiSettings = trustedWifiSettings;
        LocalNetworkSettings = localNetworkSettings;
        AllowIncomingConnectionSettings = allowIncomingConnectionSettings;
        DnsSettings = dnsSettings;
        AutoConnectSetting = autoConnectSetting;
        AppVersion = appVersion;

        // Only the instances passed to the constructor are conducted; a child assigned later
        // through its property setter is not.
        ProtocolSelection.ConductWith(this);
        TrustedWifiSettings.ConductWith(this);
        LocalNetworkSettings.ConductWith(this);
        AllowIncomingConnectionSettings.ConductWith(this);
        DnsSettings.ConductWith(this);
        AutoConnectSetting.ConductWith(this);
    }

    public ProtocolSelectionViewModel ProtocolSelection { get; }

    public TrustedWifiViewModel TrustedWifiSettings
    {
        get => _trustedWifiSettings;
        set
        {
            // Static object.Equals uses the type's own equality, which for a class without an
            // override is reference identity, so assigning the same instance raises nothing.
            if (Equals(_trustedWifiSettings, value))
            {
                return;
            }

            _trustedWifiSettings = value;
            NotifyOfPropertyChange();
        }
    }

    public LocalNetworkBlockSettingsViewModel LocalNetworkSettings
    {
        get => _localNetworkSettings;
        set
        {
            if (Equals(_localNetworkSettings, value))
            {
                return;
            }

            _localNetworkSettings = value;
            NotifyOfPropertyChange();
        }
    }

    public AllowIncomingConnectionViewModel AllowIncomingConnectionSettings
    {
        get => _allowIncomingConnection;
        set
        {
            if (Equals(_allowIncomingConnection, value))
            {
                return;
            }

            _allowIncomingConnection = value;
            NotifyOfPropertyChange();
        }
    }

    public DnsSettingViewModel DnsSettings
    {
        get => _dnsSettings;
        set
        {
            if (Equals(_dnsSettings, value))
            {
                return;
            }

            _dnsSettings = value;
            NotifyOfPropertyChange();
        }
    }

    public AutoConnectSettingViewModel AutoConnectSetting
    {
        get => _autoConnectSetting;
        set
        {
            if (Equals(_autoConnectSetting, value))
            {
                return;
            }

            _autoConnectSetting = value;
            NotifyOfPropertyChange();
        }
    }

    public AppVersionViewModel AppVersion { get; }

    /// <summary>
    /// Static, so it is read from the type rather than from a tab instance.
    /// </summary>
    public static string AnalyticsItemName => "connection_settings";

    public string UserJourneyEvent => UserJourney.Settings.ConnectionSettingsSelected;

    public TranslationKeys Title => TranslationKeys.SideMenuConnectionSettingHeader;

    public IconTypes Icon => Turn;

    /// <summary>
    /// Sort order value; the general tab uses 10 and the account tab 20.
    /// </summary>
    public int Order => 30;

    public string AutomationId => "ConnectionSettings";

    /// <summary>
    /// Matching is exact and case-sensitive; any other name, including null, falls to default and
    /// changes nothing. Actions only expand a section and never collapse it: ShowDnsSettings sets
    /// DnsSettingsBarExpanded to true even if it is already true.
    /// </summary>
    public void SetAction(string action)
    {
        switch (action)
        {
            case "ShowAutoConnectSettings":
                AutoConnectSetting.AutoConnectSettingsBarExpanded = true;
                break;
            case "ShowDnsSettings":
                DnsSettings.DnsSettingsBarExpanded = true;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Same format as the other tabs: the title key's GetEnumValue result followed by a period.
    /// </summary>
    public override string ToString() => $"{Title.GetEnumValue()}.";
}
