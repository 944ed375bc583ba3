/*
 * Hosts one notification details screen inside a Caliburn.Micro conductor window and passes the
 * window's state and the action commands through to that screen. SetNotificationDetailsVm stores
 * the screen and makes it the active item. When the container itself is activated, OnActivateAsync
 * activates whatever DetailsViewModel holds, so it has to be set first. Window state changes
 * reported by the view become restored or minimized events on the event facade. A close-request
 * message closes the container.
 */
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Caliburn.Micro;
using LorbeRel.Application.Core.Messages.Popups;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Messages.InAppNotifications;
using LorbeRel.Core.Models.InAppNotifications;
using LorbeRel.Core.Models.Notifications.InAppNotifications;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.ViewModels.InAppNotifications;

public class InAppNotificationDetailsContainerViewModel : 
    Conductor<InAppNotificationDetailsViewModel>.Collection.OneActive,
    IHandle<InAppnotificationDetailsContainerCloseRequestMessage>
{
    private readonly IEventFacade _eventFacade;
    private WindowState _windowStateProperty;

    /// <summary>
    /// Stays null until SetNotificationDetailsVm runs. HandleStateChange and every pass-through
    /// member below read it without a null check.
    /// </summary>
    public InAppNotificationDetailsViewModel DetailsViewModel { get; set; }

    public WindowState WindowStateProperty {
        get => _windowStateProperty;
        set => Set(ref _windowStateProperty, value);
    }

    public InAppNotificationDetailsContainerViewModel(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    protected override async Task OnActivateAsync(CancellationToken cancellationToken)
    {
        // Activating the stored screen before the base activation makes the hosted screen publish
        // its shown event as soon as the window opens.
        await ActivateItemAsync(DetailsViewModel, cancellationToken);
        await base.OnActivateAsync(cancellationToken);
    }

    public async Task SetNotificationDetailsVm(InAppNotificationDetailsViewModel vm)
    {
        DetailsViewModel = vm;
        // Passing false to Caliburn.Micro's ChangeActiveItemAsync deactivates the previous item
        // without closing it. The previous screen's OnDeactivateAsync still runs, so it can still
        // publish its closed event.
        await ChangeActiveItemAsync(vm, false);
    }

    public async Task HandleAsync(InAppnotificationDetailsContainerCloseRequestMessage message, CancellationToken cancellationToken)
    {
        await TryCloseAsync();
    }

    /// <summary>
    /// Only a minimized window is restored to Normal. A maximized or normal window keeps its state.
    /// The resolver calls this when a notification is shown while the window is already open.
    /// </summary>
    public void RaiseMinimizedWindow()
    {
        if (WindowStateProperty == WindowState.Minimized)
        {
            WindowStateProperty = WindowState.Normal;
        }
    }

    /// <summary>
    /// Only Normal and Minimized publish an event. A Maximized state publishes nothing.
    /// </summary>
    public async Task HandleStateChange(Window window)
    {
        switch (window.WindowState)
        {
            case WindowState.Normal:
                await _eventFacade.Publish(new InAppNotificationDetailsRestored(DetailsViewModel.NotificationData));
                break;
            case WindowState.Minimized:
                await _eventFacade.Publish(new InAppNotificationDetailsMinimized(DetailsViewModel.NotificationData));
                break;
        }
    }

    /// <summary>
    /// These pass-throughs read from whichever details screen is current at the time of the read.
    /// They do not cache a value.
    /// </summary>
    public bool PrimaryActionExists => DetailsViewModel.PrimaryActionExists;
    public bool SecondaryActionExists => DetailsViewModel.SecondaryActionExists;
    public InAppNotificationAction PrimaryAction => DetailsViewModel.PrimaryAction;
    public InAppNotificationAction SecondaryAction => DetailsViewModel.SecondaryAction;

    /// <summary>
    /// The details screen publishes the close-request message, and HandleAsync above handles it to
    /// close this container.
    /// </summary>
    public async Task RaisePrimaryActionEvent()
    {
        await DetailsViewModel.RaisePrimaryActionEvent();
    }

    public async Task RaiseSecondaryActionEvent()
    {
        await DetailsViewModel.RaiseSecondaryActionEvent();
    }
}
