/*
 * Keeps four auto-connect toggles (all networks, Wi-Fi, Ethernet, mobile) consistent for
 * onboarding and builds a translated summary text from them. Each toggle request first publishes a
 * selected or unselected event based on the old state. It then flips the flags, rebuilds the text,
 * rewrites the feature's item list and publishes whether any network remains enabled. The summary
 * text is rebuilt whenever the language changes, until Dispose removes that callback.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.OnboardingSetup.Features;
using LorbeRel.Core;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Messages.Onboarding;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Resources;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Onboarding;

namespace LorbeRel.Application.ViewModels.Onboarding;

public class AutoConnectOnboardingFeatureViewModel : Screen, IDisposable
{
    private readonly IEventFacade _eventFacade;
    private readonly ITranslationProvider _translationProvider;
    /// <summary>
    /// The "all" flag is kept equal to the three network flags all being true: toggles on "all" set
    /// all four together, and any single toggle recomputes it.
    /// </summary>
    private string _autoConnectText = string.Empty;
    private bool _autoConnectAlways;
    private bool _autoConnectOnWifi;
    private bool _autoConnectOnEthernet;
    private bool _autoConnectOnMobileNetworks;

    public AutoConnectOnboardingFeature AutoConnect { get; }

    public AutoConnectOnboardingFeatureViewModel(
        AutoConnectOnboardingFeature autoConnectOnboardingFeature,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider)
    {
        AutoConnect = autoConnectOnboardingFeature;
        _eventFacade = eventFacade;
        _translationProvider = translationProvider;
        // All flags start false, so this sets all four to true and the text that follows becomes
        // the all-networks title.
        SetAutoConnectAllValues();
        SetAutoConnectText();
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    public string AutoConnectText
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

    public bool AutoConnectAlways
    {
        get => _autoConnectAlways;
        set
        {
            if (_autoConnectAlways == value)
            {
                return;
            }

            _autoConnectAlways = value;
            NotifyOfPropertyChange(nameof(AutoConnectAlways));
        }
    }

    public bool AutoConnectOnWifi
    {
        get => _autoConnectOnWifi;
        set
        {
            if (_autoConnectOnWifi == value)
            {
                return;
            }

            _autoConnectOnWifi = value;
            NotifyOfPropertyChange(nameof(AutoConnectOnWifi));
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

    private void HandleLanguageChanged(object? sender, EventArgs e)
    {
        SetAutoConnectText();
    }

    private void SetAutoConnectText()
    {
        // Clears the text first so the per-network titles below are joined onto an empty string
        // rather than onto the old summary.
        AutoConnectText = string.Empty;

        // When "all" is set, only the all-networks title is shown, without the separate network
        // titles.
        if (AutoConnectAlways)
        {
            AutoConnectText = TranslationKeys.AutoconnectAllNetworksTitle.GetValue();
            return;
        }

        // With no network enabled, the text becomes the "off" title.
        if (!AutoConnectOnEthernet && !AutoConnectOnWifi && !AutoConnectOnMobileNetworks)
        {
            AutoConnectAlways = false;
            AutoConnectText = TranslationKeys.AutoconnectOffTitle.GetValue();
            return;
        }

        // Titles are appended in Wi-Fi, Ethernet, mobile order; with Wi-Fi and mobile on and
        // Ethernet off the text is "<Wi-Fi title>, <mobile title>".
        if (AutoConnectOnWifi)
        {
            AutoConnectText = AddStringForAutoConnect(
                AutoConnectText,
                TranslationKeys.AutoconnectWifiNetworksTitle.GetValue());
        }

        if (AutoConnectOnEthernet)
        {
            AutoConnectText = AddStringForAutoConnect(
                AutoConnectText,
                TranslationKeys.AutoconnectEthernetNetworkTitle.GetValue());
        }

        if (AutoConnectOnMobileNetworks)
        {
            AutoConnectText = AddStringForAutoConnect(
                AutoConnectText,
                TranslationKeys.AutoconnectMobileNetworkTitle.GetValue());
        }
    }

    /// <summary>
    /// Events must be sent before the flags flip, because they read the old state; the text and
    /// item list are then rebuilt from the new state before the aggregate value is published.
    /// </summary>
    public async Task AutoConnectTypeChanged(AutoConnectType autoConnectType)
    {
        SendAutoConnectTypeUIEvents(autoConnectType);
        SetListValuesByType(autoConnectType);
        SetAutoConnectText();

        SetAutoConnectSelectedValues();

        await NotifyOfValueChange();
    }

    private void SendAutoConnectTypeUIEvents(AutoConnectType autoConnectType)
    {
        // A flag that is false before the toggle will turn on, so it produces the Selected event,
        // and a true flag produces Unselected.
        switch (autoConnectType)
        {
            case AutoConnectType.All:
                if (!AutoConnectAlways)
                {
                    _eventFacade.PublishAndForget<OnboardingAutoConnectTypeAllSelected>();
                }
                else
                {
                    _eventFacade.PublishAndForget<OnboardingAutoConnectTypeAllUnselected>();
                }

                break;
            case AutoConnectType.Wifi:
                if (!AutoConnectOnWifi)
                {
                    _eventFacade.PublishAndForget<OnboardingAutoConnectOnUntrustedWifiSelected>();
                }
                else
                {
                    _eventFacade.PublishAndForget<OnboardingAutoConnectOnUntrustedWifiUnselected>();
                }

                break;
            case AutoConnectType.Ethernet:
                if (!AutoConnectOnEthernet)
                {
                    _eventFacade.PublishAndForget<OnboardingAutoConnectOnEthernetSelected>();
                }
                else
                {
                    _eventFacade.PublishAndForget<OnboardingAutoConnectOnEthernetUnselected>();
                }

                break;
            case AutoConnectType.MobileNetwork:
                if (!AutoConnectOnMobileNetworks)
                {
                    _eventFacade.PublishAndForget<OnboardingAutoConnectOnMobileNetworksSelected>();
                }
                else
                {
                    _eventFacade.PublishAndForget<OnboardingAutoConnectOnMobileNetworksUnselected>();
                }

                break;
        }
    }

    private void SetAutoConnectAllValues()
    {
        // The chained assignment computes !AutoConnectAlways once and gives it to all four flags:
        // "all" on turns everything off, and "all" off turns everything on.
        AutoConnectAlways =
            AutoConnectOnEthernet =
                AutoConnectOnWifi =
                    AutoConnectOnMobileNetworks = !AutoConnectAlways;
    }

    private void SetListValuesByType(AutoConnectType type)
    {
        switch (type)
        {
            case AutoConnectType.All:
                SetAutoConnectAllValues();
                // Returns early because all four flags are already consistent and need no
                // recomputation below.
                return;
            case AutoConnectType.Wifi:
                AutoConnectOnWifi = !AutoConnectOnWifi;
                break;
            case AutoConnectType.MobileNetwork:
                AutoConnectOnMobileNetworks = !AutoConnectOnMobileNetworks;
                break;
            case AutoConnectType.Ethernet:
                AutoConnectOnEthernet = !AutoConnectOnEthernet;
                break;
        }

        // For example, turning Wi-Fi on while Ethernet and mobile are on sets "all" to true;
        // turning any one off sets it to false. An unlisted type toggles nothing and only
        // recomputes this.
        AutoConnectAlways = AutoConnectOnEthernet && AutoConnectOnWifi && AutoConnectOnMobileNetworks;
    }

    /// <summary>
    /// The first title is returned alone and later ones are added after ", ", so the text never
    /// starts with a separator.
    /// </summary>
    private string AddStringForAutoConnect(string oldText, string addString)
    {
        return string.IsNullOrEmpty(oldText)
            ? addString
            : $"{oldText}, {addString}";
    }

    private void SetAutoConnectSelectedValues()
    {
        // Replaces the list with a new empty one on each call, so the items show only the current
        // state, in Ethernet, Wi-Fi, mobile order.
        AutoConnect.Items = [];

        if (AutoConnectOnEthernet)
        {
            AutoConnect.Items.Add(AutoConnectType.Ethernet);
        }

        if (AutoConnectOnWifi)
        {
            AutoConnect.Items.Add(AutoConnectType.Wifi);
        }

        if (AutoConnectOnMobileNetworks)
        {
            AutoConnect.Items.Add(AutoConnectType.MobileNetwork);
        }

        // With every network off, the list holds All as its only entry instead of staying empty.
        if (!AutoConnectOnEthernet && !AutoConnectOnWifi && !AutoConnectOnMobileNetworks)
        {
            AutoConnect.Items.Add(AutoConnectType.All);
        }
    }

    private async Task NotifyOfValueChange()
    {
        // True when at least one network flag is set.
        bool value = AutoConnectOnWifi || AutoConnectOnEthernet || AutoConnectOnMobileNetworks;
        await _eventFacade.PublishAsync(new AutoConnectValueChanged(value));
    }

    public void Dispose()
    {
        // Removes the language-change callback registered in the constructor.
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
