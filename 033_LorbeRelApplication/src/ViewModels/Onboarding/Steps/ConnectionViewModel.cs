/*
 * Onboarding step that offers a one-tap secure connection to a server chosen in advance. On first
 * initialization it asks the best server provider for a server and stores it in SelectedServer,
 * and each activation logs a screen-shown analytics event. The connect command logs the click and
 * publishes a legacy connection request for quick connect with the selected server and an
 * onboarding origin. It then asks the navigator to move on after 500 ms.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Onboarding;
using BrareVan.LorbeRel.Vpn.Contracts.Requests;
using LorbeRel.Application.Commands;
using LorbeRel.Application.Localization.Extensions;
using LorbeRel.Application.Services.Onboarding;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Models.UiStates;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.Onboarding.Steps;

public class ConnectionViewModel : Screen, IOnboardingStep
{
    private readonly IEventFacade _eventFacade;
    private readonly IBestServerProvider _bestServerProvider;
    private readonly IBridaLiaAnalytics _analytics;
    private IOnboardingNavigator? _navigator;
    private ServerDescription? _selectedServer;

    public ConnectionViewModel(
        ICommandFactory commandFactory,
        IEventFacade eventFacade,
        IBestServerProvider bestServerProvider,
        IBridaLiaAnalytics analytics)
    {
        _eventFacade = eventFacade;
        _bestServerProvider = bestServerProvider;
        _analytics = analytics;

        // No can-execute check is passed here, unlike the questionnaire step.
        ConnectCommand = commandFactory.Create("QuickConnect", QuickConnect);
    }

    public string Title => TranslationKeys.ConnectionStepHeaderText.GetEnumValue();

    public string Description => TranslationKeys.ConnectionStepContentText.GetEnumValue();

    public ServerDescription? SelectedServer
    {
        get => _selectedServer;
        private set
        {
            // The static Equals copes with null on either side, and notification is raised only
            // when the server actually changes.
            if (!Equals(_selectedServer, value))
            {
                _selectedServer = value;
                NotifyOfPropertyChange(nameof(SelectedServer));
            }
        }
    }

    /// <summary>
    /// Being different from 20, this step is never removed by the threat protection filter in
    /// MainViewModel.
    /// </summary>
    public int Position => 30;

    public string AnalyticsScreenName => "onboarding_connection_screen";

    public IAsyncRelayCommand ConnectCommand { get; }

    public void OnNavigationInitialized(IOnboardingNavigator navigator)
    {
        _navigator = navigator;
    }

    protected override async Task OnInitializeAsync(CancellationToken token)
    {
        // The server is fetched before base initialization completes, so it is set by the time the
        // step first activates.
        SelectedServer = await _bestServerProvider.GetBestServer();
        await base.OnInitializeAsync(token);
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);

        _analytics.TabOrScreenShown(string.Empty, AnalyticsScreenName);
    }

    private async Task QuickConnect(CancellationToken token)
    {
        _analytics.ButtonClicked(AnalyticsScreenName, "secure_connection");

        var parameters = new UiConnectParameters
        {
            DirectServerToConnect = SelectedServer,
            ConnectionType = ConnectionType.Quickconnect,
            AnalyticsData = new ConnectAnalyticsData { Origin = ConnectOrigin.OnboardingViewSecureConnect }
        };

        // The publish is not awaited, so moving to the next step does not wait for the connection
        // itself.
        _eventFacade.PublishAndForget(new LegacyConnectionRequested(parameters), token);

        // Without a navigator a completed task is awaited, so the command still finishes normally.
        await (_navigator?.UpdateAccessibilityLabelAndNavigateToNext(TimeSpan.FromMilliseconds(500), token) ?? Task.CompletedTask);
    }
}
