/*
 * Shows and edits which network types trigger auto-connect, mirroring a list of AutoConnectType
 * values held by the injected setting manager. Activation and both handled UI events reload that
 * list and derive four flags plus a summary text from it. A Default entry shows a keep-default
 * text, all three network types show an all-networks text, and otherwise the text joins one label
 * per stored type. A click goes through AutoConnectTypeChanged, which refreshes the flags from
 * storage, logs a journey event, writes the toggled value and reloads, so each write starts from
 * the stored list rather than from flags that may be out of date.
 */
using System;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.Infrastructure.Logging.Extensions;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Core.Interfaces.AutoConnect;
using LorbeRel.Core.Messages.AutoConnect;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using EnableAutoConnect = BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications.EnableAutoConnect;

namespace LorbeRel.Application.ViewModels.Settings.Connection;

public sealed class AutoConnectSettingViewModel : Screen,
    IUiEventHandler<EnableAutoConnect>,
    IUiEventHandler<AutoConnectSettingsWereChanged>
{
    /// <summary>
    /// Journey event names logged by SendAutoConnectTypeUIEvents. The suffix names the state a
    /// click moves to, so clicking a flag that is currently on logs the Unselected name.
    /// </summary>
    private const string AutoConnectTypeAllSelected = "AutoConnectTypeAllSelected";
    private const string AutoConnectTypeAllUnselected = "AutoConnectTypeAllUnselected";
    private const string AutoConnectOnUntrustedWifiSelected = "AutoConnectOnUntrustedWifiSelected";
    private const string AutoConnectOnUntrustedWifiUnselected = "AutoConnectOnUntrustedWifiUnselected";
    private const string AutoConnectOnEthernetSelected = "AutoConnectOnEthernetSelected";
    private const string AutoConnectOnEthernetUnselected = "AutoConnectOnEthernetUnselected";
    private const string AutoConnectOnMobileNetworksSelected = "AutoConnectOnMobileNetworksSelected";
    private const string AutoConnectOnMobileNetworksUnselected = "AutoConnectOnMobileNetworksUnselected";

    /// <summary>
    /// Reads and writes the auto-connect type list: GetCurrentAutoConnectTypes reads it, while
    /// ChangeListByValue and SetMultipleAutoConnectType write it.
    /// </summary>
    private readonly LorbeRel.Core.Interfaces.AutoConnect.IAutoConnectSettingManager _autoConnectSettingManager;
    private readonly ILogger<AutoConnectSettingViewModel> _logger;

    /// <summary>
    /// Summary text shown for the current list. It is null until the first load and empty when no
    /// type is stored.
    /// </summary>
    private string? _autoConnectText;
    private bool _autoConnectSettingsBarExpanded;
    /// <summary>
    /// Set by RefreshAutoConnectValues to the AND of the three network flags, and by SetAll.
    /// </summary>
    private bool _autoConnectAll;
    private bool _autoConnectOnUntrustedWifi;
    private bool _autoConnectOnEthernet;
    private bool _autoConnectOnMobileNetworks;

    public AutoConnectSettingViewModel(
        IAutoConnectSettingManager autoConnectSettingManager,
        ILogger<AutoConnectSettingViewModel> logger)
    {
        _autoConnectSettingManager = autoConnectSettingManager;
        _logger = logger;
    }

    /// <summary>
    /// The ordinal comparison means a change notification is raised only when the text actually
    /// differs. The bool setters below use the same guard.
    /// </summary>
    public string? AutoConnectText
    {
        get => _autoConnectText;
        set
        {
            if (string.Equals(_autoConnectText, value, StringComparison.Ordinal))
            {
                return;
            }

            _autoConnectText = value;
            NotifyOfPropertyChange(nameof(AutoConnectText));
        }
    }

    public bool AutoConnectSettingsBarExpanded
    {
        get => _autoConnectSettingsBarExpanded;
        set
        {
            if (_autoConnectSettingsBarExpanded == value)
            {
                return;
            }

            _autoConnectSettingsBarExpanded = value;
            NotifyOfPropertyChange(nameof(AutoConnectSettingsBarExpanded));
        }
    }

    public bool AutoConnectAll
    {
        get => _autoConnectAll;
        set
        {
            if (_autoConnectAll == value)
            {
                return;
            }

            _autoConnectAll = value;
            NotifyOfPropertyChange(nameof(AutoConnectAll));
        }
    }

    public bool AutoConnectOnUntrustedWifi
    {
        get => _autoConnectOnUntrustedWifi;
        set
        {
            if (_autoConnectOnUntrustedWifi == value)
            {
                return;
            }

            _autoConnectOnUntrustedWifi = value;
            NotifyOfPropertyChange(nameof(AutoConnectOnUntrustedWifi));
        }
    }

    public bool AutoConnectOnEthernet
    {
        get => _autoConnectOnEthernet;
        set
        {
            if (_autoConnectOnEthernet == value)
            {
                return;
            }

            _autoConnectOnEthernet = value;
            NotifyOfPropertyChange(nameof(AutoConnectOnEthernet));
        }
    }

    public bool AutoConnectOnMobileNetworks
    {
        get => _autoConnectOnMobileNetworks;
        set
        {
            if (_autoConnectOnMobileNetworks == value)
            {
                return;
            }

            _autoConnectOnMobileNetworks = value;
            NotifyOfPropertyChange(nameof(AutoConnectOnMobileNetworks));
        }
    }

    /// <summary>
    /// Reloads the flags and text every time the screen activates, so changes made elsewhere show
    /// when the page opens.
    /// </summary>
    protected override Task OnActivateAsync(CancellationToken ct)
        => SetAutoConnectionValues();

    public async Task Handle(EnableAutoConnect message, CancellationToken cancellationToken)
    {
        // Turns untrusted Wi-Fi on in the stored list, with a reason naming the message, then
        // reloads so the page reflects the stored result.
        await _autoConnectSettingManager.ChangeListByValue(AutoConnectType.UntrustedWiFi, true, "EnableAutoConnect message");
        await SetAutoConnectionValues();
    }

    public async Task Handle(AutoConnectSettingsWereChanged message, CancellationToken cancellationToken)
    {
        // Forcing every flag to true and then to false makes each setter raise a change
        // notification; SetAutoConnectionValues then sets the flags from the stored types.
        AutoConnectAll = AutoConnectOnUntrustedWifi = AutoConnectOnEthernet = AutoConnectOnMobileNetworks = true;
        AutoConnectAll = AutoConnectOnUntrustedWifi = AutoConnectOnEthernet = AutoConnectOnMobileNetworks = false;
        await SetAutoConnectionValues();
    }

    public async Task AutoConnectTypeChanged(AutoConnectType autoConnectType)
    {
        await _autoConnectSettingManager.GetCurrentAutoConnectTypes();
        // Runs before the refresh, so the event name is chosen from the flags as last shown on the
        // page.
        SendAutoConnectTypeUIEvents(autoConnectType);
        // Re-reads storage so that the negations below start from the stored state. For example,
        // when Ethernet is stored, AutoConnectOnEthernet becomes true and the Ethernet case passes
        // false.
        await RefreshAutoConnectValues();

        // Default stands for the all-networks toggle. Each network case writes the opposite of its
        // freshly refreshed flag.
        switch (autoConnectType)
        {
            case AutoConnectType.Default:
                {
                    await AutoConnectTypeChangeAll("User selection");
                    break;
                }
            case AutoConnectType.UntrustedWiFi:
                {
                    await _autoConnectSettingManager.ChangeListByValue(autoConnectType, !AutoConnectOnUntrustedWifi, "User selection");
                    break;
                }
            case AutoConnectType.Ethernet:
                {
                    await _autoConnectSettingManager.ChangeListByValue(autoConnectType, !AutoConnectOnEthernet, "User selection");
                    break;
                }
            case AutoConnectType.MobileNetwork:
                {
                    await _autoConnectSettingManager.ChangeListByValue(autoConnectType, !AutoConnectOnMobileNetworks, "User selection");
                    break;
                }
        }

        // The refresh must come before SetAutoConnectionValues. For a list holding only Default,
        // the refresh clears all four flags, and SetAutoConnectionValues returns early on Default
        // without touching them.
        await RefreshAutoConnectValues();
        await SetAutoConnectionValues();
    }

    private async Task SetAutoConnectionValues()
    {
        var autoConnectTypes = await _autoConnectSettingManager.GetCurrentAutoConnectTypes();
        // Default takes precedence over any network types in the list. The text becomes the
        // keep-default label and the flags are left as they are.
        if (autoConnectTypes.Contains(AutoConnectType.Default))
        {
            AutoConnectText = LorbeRel.Resources.TranslationKeys.KeepDefaultSetting.GetEnumValue();
            return;
        }

        // With all three network types stored, the flags are all set and a single all-settings
        // label replaces the per-type list.
        if (AreAllAutoConnectTypesSelected(autoConnectTypes))
        {
            SetAll(true);
            AutoConnectText = LorbeRel.Resources.TranslationKeys.AutoconnectAllSettings.GetEnumValue();
            return;
        }

        UpdateSelectedValues(autoConnectTypes);
    }

    /// <summary>
    /// Clears everything, then rebuilds from the list. Example: with UntrustedWiFi and
    /// MobileNetwork stored, the text is the Wi-Fi label followed by ", " and the mobile label,
    /// those two flags are true, and Ethernet and AutoConnectAll are false. An empty list leaves
    /// empty text and all flags false.
    /// </summary>
    private void UpdateSelectedValues(AutoConnectType[] autoConnectTypes)
    {
        SetAll(false);
        AutoConnectText = string.Empty;

        if (autoConnectTypes.Contains(AutoConnectType.UntrustedWiFi))
        {
            AutoConnectText = AddStringForAutoConnect(
                AutoConnectText,
                LorbeRel.Resources.TranslationKeys.WifiNotInTheList.GetEnumValue());

            AutoConnectOnUntrustedWifi = true;
        }

        if (autoConnectTypes.Contains(AutoConnectType.Ethernet))
        {
            AutoConnectText = AddStringForAutoConnect(
                AutoConnectText,
                LorbeRel.Resources.TranslationKeys.Ethernet.GetEnumValue());

            AutoConnectOnEthernet = true;
        }

        if (autoConnectTypes.Contains(AutoConnectType.MobileNetwork))
        {
            AutoConnectText = AddStringForAutoConnect(
                AutoConnectText,
                LorbeRel.Resources.TranslationKeys.MobileNetwork.GetEnumValue());

            AutoConnectOnMobileNetworks = true;
        }

        // SetAll(false) has already made AutoConnectAll false, but its setter stays silent if the
        // value was false before. This line raises the notification regardless.
        NotifyOfPropertyChange(nameof(AutoConnectAll));
    }

    /// <summary>
    /// A chained assignment that gives each property the same value. Each setter raises a
    /// notification only if its own value changed.
    /// </summary>
    private void SetAll(bool value) => AutoConnectAll = AutoConnectOnUntrustedWifi = AutoConnectOnEthernet = AutoConnectOnMobileNetworks = value;

    /// <summary>
    /// The three concrete network types, without Default. Both the all-selected check and the write
    /// of every type in AutoConnectTypeChangeAll use this array.
    /// </summary>
    private static readonly AutoConnectType[] NetworkTypes = [AutoConnectType.UntrustedWiFi, AutoConnectType.Ethernet, AutoConnectType.MobileNetwork];

    /// <summary>
    /// All selected when each of the three network types is in the list.
    /// </summary>
    private static bool AreAllAutoConnectTypesSelected(AutoConnectType[] autoConnectTypes)
        => NetworkTypes.All(autoConnectTypes.Contains);

    /// <summary>
    /// Appends with a ", " separator. A null or empty start yields addString alone, so the first
    /// label gets no leading comma.
    /// </summary>
    private static string? AddStringForAutoConnect(string? oldText, string addString)
        => !string.IsNullOrEmpty(oldText) ? $"{oldText}, {addString}" : addString;

    /// <summary>
    /// When AutoConnectAll is true, the list is replaced by Default alone. When it is false and at
    /// least one type is off, the three network types are stored. When all three types are already
    /// on, nothing is written.
    /// </summary>
    private async Task AutoConnectTypeChangeAll(string reason)
    {
        // This runs after the refresh in AutoConnectTypeChanged, so AutoConnectAll reflects
        // storage. With all three types stored, the list becomes Default alone; with only Ethernet
        // stored, all three network types are written.
        switch (AutoConnectAll)
        {
            case true:
                {
                    await _autoConnectSettingManager.SetMultipleAutoConnectType(new AutoConnectType[] { AutoConnectType.Default }, reason);
                    break;
                }
            case false when !AutoConnectOnUntrustedWifi || !AutoConnectOnEthernet || !AutoConnectOnMobileNetworks:
                {
                    await _autoConnectSettingManager.SetMultipleAutoConnectType(NetworkTypes, reason);
                    break;
                }
        }
    }

    /// <summary>
    /// Sets each flag from membership in the stored list and AutoConnectAll from their AND. Unlike
    /// SetAutoConnectionValues, it leaves the text alone and gives Default no special treatment, so
    /// a list of only Default yields four false flags.
    /// </summary>
    private async Task RefreshAutoConnectValues()
    {
        var autoConnectTypes = await _autoConnectSettingManager.GetCurrentAutoConnectTypes();
        AutoConnectOnUntrustedWifi = autoConnectTypes.Contains(AutoConnectType.UntrustedWiFi);
        AutoConnectOnEthernet = autoConnectTypes.Contains(AutoConnectType.Ethernet);
        AutoConnectOnMobileNetworks = autoConnectTypes.Contains(AutoConnectType.MobileNetwork);
        AutoConnectAll = AutoConnectOnUntrustedWifi
                         && AutoConnectOnEthernet
                         && AutoConnectOnMobileNetworks;
    }

    private void SendAutoConnectTypeUIEvents(AutoConnectType autoConnectType)
    {
        // Example: clicking Ethernet while AutoConnectOnEthernet is true logs the Ethernet
        // Unselected name. Any type outside these four maps to null, and nothing is logged.
        string? uiEvent = autoConnectType switch
        {
            AutoConnectType.Default => AutoConnectAll ? AutoConnectTypeAllUnselected
                : !AutoConnectAll ? AutoConnectTypeAllSelected
                : null,
            AutoConnectType.UntrustedWiFi => AutoConnectOnUntrustedWifi ? AutoConnectOnUntrustedWifiUnselected
                : !AutoConnectOnUntrustedWifi ? AutoConnectOnUntrustedWifiSelected
                : null,
            AutoConnectType.Ethernet => AutoConnectOnEthernet ? AutoConnectOnEthernetUnselected
                : !AutoConnectOnEthernet ? AutoConnectOnEthernetSelected
                : null,
            AutoConnectType.MobileNetwork => AutoConnectOnMobileNetworks ? AutoConnectOnMobileNetworksUnselected
                : !AutoConnectOnMobileNetworks ? AutoConnectOnMobileNetworksSelected
                : null,
            _ => null,
        };

        if (uiEvent is not null)
        {
            _logger.LogUserJourneyEvent(uiEvent);
        }
    }
}
