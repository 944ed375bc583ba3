using System.Threading;
using System.Threading.Tasks;
using CommunityToolkit.Mvvm.Input;
using BrareVan.Communication.InProcess;
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.MessageBoxes.Dialogs;

/// <summary>
/// View model for the message box for setting protocol to automatic.
/// </summary>
public sealed partial class AutoConnectProtocolDialogViewModel : BaseMessageBoxViewModel
{
    private readonly IEventFacade _eventFacade;

    /// <summary>
    /// Initializes a new instance of the <see cref="AutoConnectProtocolDialogViewModel"/> class.
    /// </summary>
    /// <param name="eventFacade">Instance of <see cref="IEventFacade"/>.</param>
    public AutoConnectProtocolDialogViewModel(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    /// <inheritdoc/>
    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        await base.OnActivateAsync(cancellationToken);
        // Logged each time the dialog is activated, with no screen name.
        _eventFacade.PublishAndForget(new AnalyticsEvent(UIAnalyticItemType.Background, "auto_connect_change_protocol_to_automatic", string.Empty), cancellationToken);
    }

    /// <summary>
    /// Continue maps to Accept, Cancel to Decline, and Close to Cancel. The generated commands keep
    /// these meanings by delegating to the base handlers.
    /// </summary>
    [RelayCommand]
    private Task Continue()
    {
        return OnPrimaryButtonClicked();
    }

    [RelayCommand]
    private Task Cancel()
    {
        return OnSecondaryButtonClicked();
    }

    [RelayCommand]
    private Task Close()
    {
        return OnTertiaryButtonClicked();
    }
}
