/*
 * Runs the dialog shown when the app is deprecated, where the user can start an update, open the
 * downloads page or dismiss it. Activation publishes an analytics event. Update marks the
 * deprecated-update state as started and asks for an update check. The result comes back later as
 * one of three UI events. No update resets the state, while a found update may hand off to the
 * "Updating" page and close this dialog.
 */
#nullable enable

using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using LorbeRel.Core.Common;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces.Deprecation;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Notifications.Deprecation;
using LorbeRel.Core.Models.Updates;
using LorbeRel.Core.Interfaces.Application;
using UpdateFound = LorbeRel.Core.Messages.Updates.UpdateFound;

namespace LorbeRel.Application.ViewModels.Deprecation;

public class AppDeprecatedViewModel(
    IEventFacade eventFacade,
    IBrowser browser,
    INavigator navigator,
    IDeprecatedUpdateStateProvider deprecatedUpdateStateProvider,
    IDeprecationUpdateChecker deprecationUpdateChecker)
    : Screen,
        IUiEventHandler<NoUpdateWasFound>,
        IUiEventHandler<UpdateFound>,
        IUiEventHandler<UpdateWasFound>
{
    private readonly IEventFacade _eventFacade = eventFacade;
    private readonly IBrowser _browser = browser;
    private readonly INavigator _navigator = navigator;
    private readonly IDeprecatedUpdateStateProvider _deprecatedUpdateStateProvider = deprecatedUpdateStateProvider;
    private readonly IDeprecationUpdateChecker _deprecationUpdateChecker = deprecationUpdateChecker;

    private bool _isCheckingForUpdate;
    public bool IsCheckingForUpdate
    {
        get => _isCheckingForUpdate;
        // The setter is private and only raises change notification when the value actually
        // changes.
        private set
        {
            if (_isCheckingForUpdate == value)
            {
                return;
            }

            _isCheckingForUpdate = value;
            NotifyOfPropertyChange(nameof(IsCheckingForUpdate));
        }
    }


    protected override Task OnActivateAsync(CancellationToken cancellationToken)
    {
        return _eventFacade
            .PublishAsync(
                new AnalyticsEvent(UIAnalyticItemType.Dialog, "app_deprecated", "", null),
                cancellationToken);
    }

    public async Task Update()
    {
        // The busy flag is not cleared here, only by the update event handlers, so the UI stays
        // busy until a check result arrives.
        IsCheckingForUpdate = true;
        // This is set before the check request so that StopAppUpdate can reset it to not started
        // if no update is found.
        _deprecatedUpdateStateProvider.SetStarted();
        await _eventFacade.PublishAsync(new CheckForUpdates());
        _eventFacade.PublishAndForget(new DeprecatedViewButtonClicked(DeprecatedViewButtonType.UpdateClientBtn));
    }

    public async Task OpenDownloadsPage()
    {
        // The click event is published only after the browser call returns, and then the dialog
        // closes.
        await _browser.OpenTrustedUrl(Consts.DownloadLatestVpnUrl);
        _eventFacade.PublishAndForget(new DeprecatedViewButtonClicked(DeprecatedViewButtonType.DownloadVpnBtn));
        await Close();
    }

    public async Task Cancel()
    {
        _eventFacade.PublishAndForget(new DeprecatedViewButtonClicked(DeprecatedViewButtonType.WaitForUpdateBtn));
        await Close();
    }

    private async Task Close()
    {
        await TryCloseAsync();
    }

    private async Task StartAppUpdate()
    {
        // The flag is cleared before the check. If the checker reports no deprecated update in
        // progress, the dialog stays open and idle.
        IsCheckingForUpdate = false;

        if (await _deprecationUpdateChecker.IsDeprecatedUpdateInProgress())
        {
            // Navigation uses CancellationToken.None, so it does not depend on the event handler's
            // token.
            await _navigator.Navigate("Updating", CancellationToken.None);
            await Close();
        }
    }

    private Task StopAppUpdate()
    {
        IsCheckingForUpdate = false;
        // This completes synchronously and returns an already completed task.
        _deprecatedUpdateStateProvider.SetNotStarted();
        return Task.CompletedTask;
    }

    public async Task Handle(NoUpdateWasFound notification, CancellationToken cancellationToken)
    {
        await StopAppUpdate();
    }

    public async Task Handle(UpdateFound notification, CancellationToken cancellationToken)
    {
        await StartAppUpdate();
    }

    public async Task Handle(UpdateWasFound notification, CancellationToken cancellationToken)
    {
        await StartAppUpdate();
    }
}
