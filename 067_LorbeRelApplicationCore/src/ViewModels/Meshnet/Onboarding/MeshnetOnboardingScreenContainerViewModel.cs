/*
 * Drives a four-step Meshnet onboarding wizard. A Caliburn.Micro conductor keeps one of four
 * injected screens active and steps through them in a fixed order: welcome, devices, addresses,
 * traffic routing. NextPage and PreviousPage choose each transition from the type of the active
 * screen and publish a matching view-shown message through the event facade. They also update the
 * bindable footer state (button text, layout, first and last flags) that the popup binds to.
 * ShowFirstPage has to run before any navigation, and pressing next on the last screen raises
 * OnboardingFinished instead of moving on.
 */
using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using Melranex.UI.Controls.Controls.Window.PopupWindow;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.Notifications.Meshnet.OnBoarding;
using LorbeRel.Application.Core.ViewModels.Meshnet.Onboarding;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.Notifications.Meshnet;
using LorbeRel.Resources;
using LorbeRel.Shared;
using LorbeRel.EventFacade.Infrastructure;

namespace LorbeRel.Application.Core.ViewModels.Meshnet.Onboarding;

public class MeshnetOnboardingScreenContainerViewModel : Conductor<Screen>.Collection.OneActive
{
    private readonly IEventFacade _eventFacade;
    private readonly IRemoteConfigSettingsManager _settingsManager;
    private string _nextPageButtonText;
    private PopupWindowFooterLayoutType _footerLayoutType;
    /// <summary>
    /// Starts as true so a view bound before ShowFirstPage runs already sees the first-page state.
    /// </summary>
    private bool _isFirstPage = true;
    private bool _isLastPage;
    private MeshnetOnboardingWelcomeScreenViewModel _meshnetOnboardingWelcomeScreen;
    private MeshnetOnboardingDevicesExplanationScreenViewModel _devicesExplanationScreen;
    private MeshnetOnboardingAddressesExplanationScreenViewModel _addressesExplanationScreen;
    private MeshnetOnboardingTrafficRoutingScreenViewModel _meshnetOnboardingTrafficRoutingScreen;
    /// <summary>
    /// Raised only from NextPage while the traffic routing screen is active; the wizard stays on
    /// that screen, and the subscriber decides what happens next.
    /// </summary>
    public event EventHandler? OnboardingFinished;

    public MeshnetOnboardingScreenContainerViewModel(IEventFacade eventFacade, 
        IRemoteConfigSettingsManager settingsManager,
        MeshnetOnboardingWelcomeScreenViewModel meshnetOnboardingWelcomeScreen,
        MeshnetOnboardingDevicesExplanationScreenViewModel devicesExplanationScreen,
        MeshnetOnboardingAddressesExplanationScreenViewModel addressesExplanationScreen,
        MeshnetOnboardingTrafficRoutingScreenViewModel meshnetOnboardingTrafficRoutingScreen)
    {
        _eventFacade = eventFacade;
        _settingsManager = settingsManager;
        _meshnetOnboardingWelcomeScreen = meshnetOnboardingWelcomeScreen;
        _devicesExplanationScreen = devicesExplanationScreen;
        _addressesExplanationScreen = addressesExplanationScreen;
        _meshnetOnboardingTrafficRoutingScreen = meshnetOnboardingTrafficRoutingScreen;
    }

    /// <summary>
    /// Each setter goes through Set, which raises PropertyChanged so the popup footer updates when
    /// a page changes.
    /// </summary>
    public string NextPageButtonText
    {
        get => _nextPageButtonText;
        set => Set(ref _nextPageButtonText, value);
    }

    public PopupWindowFooterLayoutType FooterLayoutType
    {
        get => _footerLayoutType;
        set => Set(ref _footerLayoutType, value);
    }

    public bool IsLastPage
    {
        get => _isLastPage;
        set => Set(ref _isLastPage, value);
    }

    public bool IsFirstPage
    {
        get => _isFirstPage;
        set => Set(ref _isFirstPage, value);
    }

    public async Task ShowFirstPage()
    {
        // Activating through the conductor deactivates whatever screen was active, so calling this
        // again resets the wizard to the welcome screen and its two-button footer.
        await ActivateItemAsync(_meshnetOnboardingWelcomeScreen);
        NextPageButtonText = TranslationKeys.MeshnetOnboardingIntroductionButton.GetValue();
        FooterLayoutType = PopupWindowFooterLayoutType.TwoButtonsNearHorizontalEdges;
        IsFirstPage = true;
        IsLastPage = false;
    }

    public async Task NextPage()
    {
        // Type patterns never match null, so if ShowFirstPage has not run and nothing is active,
        // this does nothing.
        switch (ActiveItem)
        {
            case MeshnetOnboardingWelcomeScreenViewModel:
                _eventFacade.Publish(new MeshnetOnBoardingConnectDevicesViewShown()).SafeIgnore();
                await ActivateItemAsync(_devicesExplanationScreen);
                IsFirstPage = false;
                break;
            case MeshnetOnboardingDevicesExplanationScreenViewModel:
                _eventFacade.Publish(new MeshnetOnBoardingAccessDevicesViewShown()).SafeIgnore();
                await ActivateItemAsync(_addressesExplanationScreen);
                IsLastPage = false;
                break;
            case MeshnetOnboardingAddressesExplanationScreenViewModel:
                _eventFacade.Publish(new MeshnetOnBoardingRouteTrafficViewShown()).SafeIgnore();
                await ActivateItemAsync(_meshnetOnboardingTrafficRoutingScreen);
                // Only the last page uses this text and the single centered button; PreviousPage
                // from the traffic routing screen restores the introduction text and the
                // two-button layout.
                NextPageButtonText = TranslationKeys.TutorialCheckoutFeatures.GetValue();
                FooterLayoutType = PopupWindowFooterLayoutType.SingleButtonInTheMiddle;
                IsLastPage = true;
                break;
            // No screen follows this one, so it signals completion and leaves the traffic routing
            // screen active.
            case MeshnetOnboardingTrafficRoutingScreenViewModel:
                OnboardingFinished?.Invoke(this, EventArgs.Empty);
                break;
        }
    }

    public async Task PreviousPage()
    {
        // The welcome screen has no case here, so going back from the first page, or with nothing
        // active, changes nothing.
        switch (ActiveItem)
        {
            case MeshnetOnboardingDevicesExplanationScreenViewModel:
                await ActivateItemAsync(_meshnetOnboardingWelcomeScreen);
                _eventFacade.Publish(new MeshnetOnBoardingWelcomeViewShown()).SafeIgnore();
                IsFirstPage = true;
                break;
            case MeshnetOnboardingAddressesExplanationScreenViewModel:
                IsFirstPage = false;
                await ActivateItemAsync(_devicesExplanationScreen);
                _eventFacade.Publish(new MeshnetOnBoardingConnectDevicesViewShown()).SafeIgnore();
                break;
            case MeshnetOnboardingTrafficRoutingScreenViewModel:
                await ActivateItemAsync(_addressesExplanationScreen);
                NextPageButtonText = TranslationKeys.MeshnetOnboardingIntroductionButton.GetValue();
                FooterLayoutType = PopupWindowFooterLayoutType.TwoButtonsNearHorizontalEdges; 
                _eventFacade.Publish(new MeshnetOnBoardingAccessDevicesViewShown()).SafeIgnore();
                IsLastPage = false;
                break;
        }
    }

    public async Task OpenMoreAboutPage()
    {
        // The URL is awaited before the message is built, so the browser message carries the
        // resolved address; neither publish call is awaited.
        _eventFacade.PublishOnUIThreadAsync(new ShowBrowserMessage(await _settingsManager.GetMeshnetUrl())).SafeIgnore();
        _eventFacade.Publish(new MeshnetLearMoreClicked()).SafeIgnore();
    }
}
