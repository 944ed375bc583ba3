/*
 * Keeps four auto-connect flags (always, Wi-Fi, Ethernet, mobile networks) for an onboarding step,
 * toggles them on user choice, and keeps a summary text and the feature's Items list in step with
 * them. AutoConnectTypeChanged is the entry point for a click. It publishes journey and analytics
 * events based on the state before the click, toggles the flags, rebuilds the text and Items, then
 * publishes AutoConnectValueChanged. The constructor starts with every flag on and subscribes to
 * language changes so the text is rebuilt in the new language; Dispose removes that subscription.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Localization.Interfaces;
using LorbeRel.Application.UIServices.OldOnboardingSetup.Features;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.OldOnboarding;
using LorbeRel.Core.Messages.UserJourney.InteractionEvents.Onboarding;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Settings;
using static LorbeRel.Resources.TranslationKeys;
using Screen = Caliburn.Micro.Screen;

namespace LorbeRel.Application.ViewModels.OldOnboarding;

public class OldAutoConnectOnboardingFeatureViewModel : Screen, IDisposable
{
    private readonly IEventFacade _eventFacade;
    private readonly ITranslationProvider _translationProvider;
    private string _autoConnectText;
    private bool _autoConnectAlways;
    private bool _autoConnectOnWifi;
    private bool _autoConnectOnEthernet;
    private bool _autoConnectOnMobileNetworks;
    /// <summary>
    /// Order matters: the flags are set before the text is built, so the first text is the "all"
    /// value. Every flag starts false, so SetAutoConnectAllValues turns all four on.
    /// </summary>
    public OldAutoConnectOnboardingFeatureViewModel(
        AutoConnectOldOnboardingFeature autoConnectOldOnboardingFeature,
        IEventFacade eventFacade,
        ITranslationProvider translationProvider)
    {
        AutoConnect = autoConnectOldOnboardingFeature;
        _eventFacade = eventFacade;
        _translationProvider = translationProvider;
        SetAutoConnectAllValues();
        SetAutoConnectText();
        _translationProvider.ExecuteOnLanguageChanged(HandleLanguageChanged);
    }

    public AutoConnectOldOnboardingFeature AutoConnect { get; }

    public string AutoConnectText
    {
        get => _autoConnectText;
        set
        {
            // Like the bool setters below, this notifies the view only on a real change, so
            // rebuilding the same text or reassigning a flag to its current value raises no
            // PropertyChanged.
            if (string.Equals(_autoConnectText, value, StringComparison.Ordinal))
            {
                return;
            }

            _autoConnectText = value;
            NotifyOfPropertyChange(() => AutoConnectText);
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
            NotifyOfPropertyChange(() => AutoConnectAlways);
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
            NotifyOfPropertyChange(() => AutoConnectOnWifi);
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
            NotifyOfPropertyChange(() => AutoConnectOnEthernet);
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
            NotifyOfPropertyChange(() => AutoConnectOnMobileNetworks);
        }
    }

    private void HandleLanguageChanged(object sender, EventArgs e)
    {
        SetAutoConnectText();
    }

    private void SetAutoConnectText()
    {
        // Cleared first so AddStringForAutoConnect starts from an empty string and no part of the
        // previous summary carries over; the setter notifies, so listeners see the empty value
        // briefly.
        AutoConnectText = string.Empty;
        // "Always" takes precedence over the single network flags and yields one fixed text.
        if (AutoConnectAlways)
        {
            AutoConnectText = OnlyAll.GetEnumValue();
            return;
        }

        // With no network chosen, "always" is forced off and the text falls back to the OnlyUpdate
        // value.
        if (!AutoConnectOnEthernet && !AutoConnectOnWifi && !AutoConnectOnMobileNetworks)
        {
            AutoConnectAlways = false;
            AutoConnectText = OnlyUpdate.GetEnumValue();
            return;
        }

        // Parts are joined in the order Wi-Fi, Ethernet, mobile with ", " between them. For
        // example, Wi-Fi and mobile on gives "<Wi-Fi text>, <mobile text>".
        if (AutoConnectOnWifi)
        {
            AutoConnectText = AddStringForAutoConnect(AutoConnectText, OnlyPublicWifi.GetEnumValue());
        }

        if (AutoConnectOnEthernet)
        {
            AutoConnectText = AddStringForAutoConnect(AutoConnectText, OnlyUntrustedEthernetNetworks.GetEnumValue());
        }

        if (AutoConnectOnMobileNetworks)
        {
            AutoConnectText = AddStringForAutoConnect(AutoConnectText, OnlyMobileNetworksState.GetEnumValue());
        }
    }

    /// <summary>
    /// Events must be sent before the toggle because SendAutoConnectTypeUIEvents reads each flag as
    /// it was before the click. Moving that call later would report "selected" as "unselected" and
    /// the reverse.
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
        IUserJourneyEvent @event;
        string action;
        // A flag that is on now is reported as unselected because this click turns it off. Each
        // case publishes a journey event and a button analytics event under the same screen name;
        // a value outside the four cases publishes nothing.
        switch (autoConnectType)
        {
            case AutoConnectType.All:
                if (AutoConnectAlways)
                {
                    @event = new OnboardingAutoConnectTypeAllUnselected();
                    action = "onboarding_autoconnect_all_unselected";
                }
                else
                {
                    @event = new OnboardingAutoConnectTypeAllSelected();
                    action = "onboarding_autoconnect_all_selected";
                }
                _eventFacade.PublishAndForget(@event);
                _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button,
                    action,
                    "onboarding_express_setup"));
                break;
            case AutoConnectType.Wifi:
                if (AutoConnectOnWifi)
                {
                    @event = new OnboardingAutoConnectOnUntrustedWifiUnselected();
                    action = "onboarding_autoconnect_untrusted_wifi_unselected";
                }
                else
                {
                    @event = new OnboardingAutoConnectOnUntrustedWifiSelected();
                    action = "onboarding_autoconnect_untrusted_wifi_selected";
                }
                _eventFacade.PublishAndForget(@event);
                _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button,
                    action,
                    "onboarding_express_setup"));
                break;
            case AutoConnectType.Ethernet:
                if (AutoConnectOnEthernet)
                {
                    @event = new OnboardingAutoConnectOnEthernetUnselected();
                    action = "onboarding_autoconnect_ethernet_unselected";
                }
                else
                {
                    @event = new OnboardingAutoConnectOnEthernetSelected();
                    action = "onboarding_autoconnect_ethernet_selected";
                }
                _eventFacade.PublishAndForget(@event);
                _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button,
                    action,
                    "onboarding_express_setup"));
                break;
            case AutoConnectType.Cellular:
                if (AutoConnectOnMobileNetworks)
                {
                    @event = new OnboardingAutoConnectOnMobileNetworksUnselected();
                    action = "onboarding_autoconnect_mobile_networks_unselected";
                }
                else
                {
                    @event = new OnboardingAutoConnectOnMobileNetworksSelected();
                    action = "onboarding_autoconnect_mobile_networks_selected";
                }
                _eventFacade.PublishAndForget(@event);
                _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Button,
                    action,
                    "onboarding_express_setup"));
                break;
        }
    }

    private void SetAutoConnectAllValues()
    {
        // The assignment runs right to left: !AutoConnectAlways is read once and written to all
        // four flags, so they flip together to the opposite of "always". For example, "always"
        // true with Wi-Fi false gives all four false.
        AutoConnectAlways = AutoConnectOnEthernet = AutoConnectOnWifi = AutoConnectOnMobileNetworks = !AutoConnectAlways;
    }

    private void SetListValuesByType(AutoConnectType type)
    {
        switch (type)
        {
            // Returns early because SetAutoConnectAllValues already leaves "always" equal to the
            // other three flags.
            case AutoConnectType.All:
                SetAutoConnectAllValues();
                return;
            case AutoConnectType.Wifi:
                AutoConnectOnWifi = !AutoConnectOnWifi;
                break;
            case AutoConnectType.Cellular:
                AutoConnectOnMobileNetworks = !AutoConnectOnMobileNetworks;
                break;
            case AutoConnectType.Ethernet:
                AutoConnectOnEthernet = !AutoConnectOnEthernet;
                break;
        }

        // "Always" is on only when all three networks are on. For example, with all on, a Wi-Fi
        // click gives Wi-Fi false and "always" false; turning Wi-Fi back on sets "always" true
        // again.
        AutoConnectAlways = AutoConnectOnEthernet && AutoConnectOnWifi && AutoConnectOnMobileNetworks;
    }

    /// <summary>
    /// With a null or empty oldText the new part is returned alone, so no leading separator
    /// appears.
    /// </summary>
    private string AddStringForAutoConnect(string oldText, string addString)
    {
        if (!string.IsNullOrEmpty(oldText))
        {
            return oldText + ", " + addString;
        }

        return addString;
    }

    private void SetAutoConnectSelectedValues()
    {
        // A new list replaces Items each time, in the order Ethernet, Wi-Fi, Cellular, which
        // differs from the text order. With no network chosen, Items holds All alone; with all
        // three chosen, it holds the three single types and not All.
        AutoConnect.Items = new List<AutoConnectType>();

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
            AutoConnect.Items.Add(AutoConnectType.Cellular);
        }

        if (!AutoConnectOnEthernet && !AutoConnectOnWifi && !AutoConnectOnMobileNetworks)
        {
            AutoConnect.Items.Add(AutoConnectType.All);
        }
    }

    private async Task NotifyOfValueChange()
    {
        // This flag is true when any one network flag is on. OldExpressOnboardingViewModel handles
        // this message to refresh its animation.
        var isWifiEthernetOrCellularTurnedOn = AutoConnectOnWifi || AutoConnectOnEthernet || AutoConnectOnMobileNetworks;
        await _eventFacade.PublishAsync(new AutoConnectValueChanged(isWifiEthernetOrCellularTurnedOn));
    }

    public void Dispose()
    {
        _translationProvider.StopExecutingOnLanguageChanged(HandleLanguageChanged);
    }
}
