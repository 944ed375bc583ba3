/*
 * Hosts one notification details screen at a time inside a popup and passes that screen's footer
 * state and action buttons through to the window. The resolver hands a screen in through
 * SetNotificationDetailsVm, which stores it as Details and makes it the active item; every footer
 * property reads from Details. A close request event closes the container. Each deactivation of
 * the container publishes InAppnotificationDetailsContainerDisabled.
 */
using Caliburn.Micro;
using MediatR;
using LorbeRel.Core.Messages.InAppNotifications;
using BrareVan.Communication.InProcess;
using System.Threading.Tasks;
using System.Threading;
using System.Windows;
using Melranex.UI.Controls.Controls.Window.PopupWindow;
using LorbeRel.Core.Models.InAppNotifications;

namespace LorbeRel.Application.ViewModels.InAppNotifications;

public class InAppNotificationDetailsContainerViewModel
    : Conductor<IInAppNotificationDetails>.Collection.OneActive,
        IUiEventHandler<InAppnotificationDetailsContainerCloseRequest>
{
    private readonly IEventFacade _eventFacade;
    private IInAppNotificationDetails details;
    private WindowState windowState;

    public InAppNotificationDetailsContainerViewModel(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public IInAppNotificationDetails? Details
    {
        get => details;
        private set
        {
            if (Equals(details, value))
            {
                return;
            }
            details = value;
            // Each of these is computed from Details, so all are re-announced when Details
            // changes; FooterLayoutType is announced once more after the item swap in
            // SetNotificationDetailsVm.
            NotifyOfPropertyChange(nameof(PrimaryActionExists));
            NotifyOfPropertyChange(nameof(FooterLayoutType));
            NotifyOfPropertyChange(nameof(SecondaryActionExists));
            NotifyOfPropertyChange(nameof(PrimaryAction));
            NotifyOfPropertyChange(nameof(SecondaryAction));
            NotifyOfPropertyChange(nameof(Details));
        }
    }

    /// <summary>
    /// NONE only when neither action exists. For example, a details screen with one action gives
    /// CTAcontainer, and the dynamic details screen, which has none, gives NONE.
    /// </summary>
    public PopupWindowFooterLayoutType FooterLayoutType
        => !PrimaryActionExists && !SecondaryActionExists ? PopupWindowFooterLayoutType.NONE : PopupWindowFooterLayoutType.CTAcontainer;

    public WindowState WindowStateProperty
    {
        get => windowState;
        set
        {
            if (windowState == value)
            {
                return;
            }
            windowState = value;
            NotifyOfPropertyChange(nameof(WindowStateProperty));
        }
    }

    /// <summary>
    /// False while Details is still null, as before the first notification is set.
    /// </summary>
    public bool PrimaryActionExists => Details?.PrimaryActionExists ?? false;

    public bool SecondaryActionExists => Details?.SecondaryActionExists ?? false;

    public InAppNotificationAction? PrimaryAction => Details?.PrimaryAction;

    public InAppNotificationAction? SecondaryAction => Details?.SecondaryAction;

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Registered on each activation and removed inside OnDeactivated itself, so the handler
        // runs once per activation and registrations do not pile up.
        Deactivated += OnDeactivated;
        // Activates the screen stored by SetNotificationDetailsVm, which the resolver calls before
        // it shows the popup.
        await ActivateItemAsync(Details, cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    public async Task SetNotificationDetailsVm(IInAppNotificationDetails details)
    {
        Details = details;
        // closePrevious is false, so the previously active details screen is deactivated without
        // being closed; that deactivation publishes its closed event unless a CTA caused it.
        await ChangeActiveItemAsync(details, false);
        NotifyOfPropertyChange(nameof(FooterLayoutType));
    }

    public async Task Handle(InAppnotificationDetailsContainerCloseRequest message, CancellationToken cancellationToken)
    {
        await TryCloseAsync();
    }

    public void RaiseMinimizedWindow()
    {
        // Only a minimized window is changed; a normal or maximized one keeps its state.
        if (WindowStateProperty == WindowState.Minimized)
        {
            WindowStateProperty = WindowState.Normal;
        }
    }

    public async Task RaisePrimaryActionEvent()
    {
        // Requires Details to be set. The call goes to the current details screen, which does
        // nothing for dynamic notifications.
        await Details.RaisePrimaryActionEvent();
    }

    public async Task RaiseSecondaryActionEvent()
    {
        await Details.RaiseSecondaryActionEvent();
    }

    private async Task OnDeactivated(object sender, DeactivationEventArgs e)
    {
        await _eventFacade.PublishAsync(new InAppnotificationDetailsContainerDisabled());
        Deactivated -= OnDeactivated;
    }
}
