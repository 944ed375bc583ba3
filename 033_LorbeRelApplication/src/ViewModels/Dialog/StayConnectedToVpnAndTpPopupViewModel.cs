/*
 * Backs a quit confirmation dialog shown when the Tp flag, a VPN connection or both are set. On
 * activation it chooses the title, description and button texts and an analytics value from the
 * two flags fixed at construction, and then publishes an open event. Each button then publishes a
 * click event tagged with that same value. Because the flags never change, the selected texts stay
 * the same on every activation.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Dialog;

public class StayConnectedToVpnAndTpPopupViewModel : BaseMessageBoxViewModel
{
    private readonly IEventFacade _eventFacade;
    private TranslationKeys _titleTranslationKey;
    private TranslationKeys _descriptionTranslationKey;
    private TranslationKeys _confirmationButtonTranslationKey;
    /// <summary>
    /// Set by UpdateAnalyticsValue; used as the item of the open event and as the category of click
    /// events.
    /// </summary>
    private string _analyticsValue = string.Empty;

    public StayConnectedToVpnAndTpPopupViewModel(IEventFacade eventFacade,bool isVpnConnected, bool isTpEnabled)
    {
        _eventFacade = eventFacade;
        TurnOffCommand = new AsyncRelayCommand(TurnOff);
        CancelCommand = new AsyncRelayCommand(Cancel);
        CloseCommand = new RelayCommand(Close);
        IsVpnConnected = isVpnConnected;
        IsTpEnabled = isTpEnabled;
    }

    private string AnalyticsValue
    {
        get => _analyticsValue;
        set
        {
            // Ordinal comparison skips the change notification when the same value is assigned
            // again.
            if (string.Equals(_analyticsValue, value, StringComparison.Ordinal))
            {
                return;
            }

            _analyticsValue = value;
            NotifyOfPropertyChange();
        }
    }

    public IAsyncRelayCommand TurnOffCommand { get; }

    public IAsyncRelayCommand CancelCommand { get; }

    public IRelayCommand CloseCommand { get; }
    
    public bool IsVpnConnected { get; }
    
    public bool IsTpEnabled { get; }
    
    public TranslationKeys TitleTranslationKey
    {
        get => _titleTranslationKey;
        private set
        {
            if (_titleTranslationKey == value)
            {
                return;
            }

            _titleTranslationKey = value;

            NotifyOfPropertyChange();
        }
    }
 
    public TranslationKeys DescriptionTranslationKey
    {
        get => _descriptionTranslationKey;
        private set
        {
            if (_descriptionTranslationKey == value)
            {
                return;
            }

            _descriptionTranslationKey = value;

            NotifyOfPropertyChange();
        }
    }

    public TranslationKeys ConfirmationButtonTranslationKey
    {
        get => _confirmationButtonTranslationKey;
        private set
        {
            if (_confirmationButtonTranslationKey == value)
            {
                return;
            }

            _confirmationButtonTranslationKey = value;

            NotifyOfPropertyChange();
        }
    }

    public async Task TurnOff()
    {
        // Base primary-button handling is awaited first, and only then is the click reported as
        // quit_app.
        await OnPrimaryButtonClicked();
        SendResultAnalytics("quit_app");
    }
    
    public async Task Cancel()
    {
        // The base secondary-button handling runs before the click is reported as cancel.
        await OnSecondaryButtonClicked();
        SendResultAnalytics("cancel");
    }
    
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        // UpdateAnalyticsValue must run before the open event, which reads AnalyticsValue;
        // reversed, the first open event would carry an empty value.
        UpdateAnalyticsValue();
        SendStayConnectedOpenAnalytics();
    }
    
    private void Close()
    {
        // Closing reports the same cancel result as the Cancel button but does not call the
        // secondary-button handler.
        SendResultAnalytics("cancel");
    }
    
    private void UpdateAnalyticsValue()
    {
        // Both flags set take this branch. Tp on with VPN off takes the second branch. Every other
        // combination, including both off, ends with the VPN texts.
        if (IsTpEnabled && IsVpnConnected)
        {
            AnalyticsValue =  "quit_app_tp_vpn_enabled";
            TitleTranslationKey = TranslationKeys.StayConnectedBlockedContentDialogIndividualTpAndVpnEnabledHeadline;
            DescriptionTranslationKey = TranslationKeys.StayConnectedBlockedContentDialogIndividualTpAndVpnEnabledDescription;
            ConfirmationButtonTranslationKey = TranslationKeys.StayConnectedBlockedContentDialogIndividualTpAndVpnEnabledClose;
            return;
        }

        if (IsTpEnabled)
        {
            AnalyticsValue = "quit_app_tp_enabled";
            TitleTranslationKey = TranslationKeys.StayConnectedBlockedContentDialogIndividualTpEnabledHeadline;
            DescriptionTranslationKey = TranslationKeys.StayConnectedBlockedContentDialogIndividualTpEnabledDescription;
            ConfirmationButtonTranslationKey = TranslationKeys.StayConnectedBlockedContentDialogIndividualTpAndVpnEnabledClose;
            return;
        }
        
        AnalyticsValue = "quit_app_vpn_enabled";
        TitleTranslationKey = TranslationKeys.StayConnectedBlockedContentDialogIndividualVpnEnabledHeadline;
        DescriptionTranslationKey = TranslationKeys.StayConnectedBlockedContentDialogIndividualVpnEnabledDescription;
        ConfirmationButtonTranslationKey = TranslationKeys.DisconnectAndCloseLorberel;
    }
    
    private void SendStayConnectedOpenAnalytics()
    {
        // The open event uses tray as its category and the dialog's analytics value as its item.
        _eventFacade.PublishAndForget(new UiAnalyticsNotification(
            "tray",
            AnalyticsValue,
            UIAnalyticItemType.Simple));
    }
    
    private void SendResultAnalytics(string buttonValue)
    {
        // Click events are grouped under the analytics value, so pressing Turn off with both flags
        // set reports quit_app under quit_app_tp_vpn_enabled.
        _eventFacade.PublishAndForget(new UiAnalyticsNotification(
            AnalyticsValue,
            buttonValue,
            UIAnalyticItemType.Click));
    }
}
