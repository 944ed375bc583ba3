/*
 * Publishes an event named by a notification. The value under the UI-thread key, or failing that
 * the backend-thread key, is taken as a type name. That name is resolved with Type.GetType,
 * instantiated through IInstanceCreator and published on the event facade. Only concrete types
 * that implement IToastNotificationPublishMessage and live in that interface's assembly are
 * accepted. Rejected types are logged, unresolved names are skipped silently, and any exception
 * during creation or publishing is logged instead of thrown.
 */
using System;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.ToastNotifications;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Services.ToastNotifications.NotificationListeners;

public class ListenNotificationPublishMessage : ListenNotificationInteractedBase
{
    private readonly IEventFacade _eventFacade;
    private readonly IInstanceCreator _activator;
    private readonly ILogger<ListenNotificationPublishMessage> _log;

    public ListenNotificationPublishMessage(
        IEventFacade eventFacade,
        IInstanceCreator activator,
        ILogger<ListenNotificationPublishMessage> log
        )
    {
        _eventFacade = eventFacade;
        _activator = activator;
        _log = log;
    }

    public override async Task OnInteractionAsync(NotificationActionArgs args)
    {
        // Both keys fill the same variable, and the UI-thread key is checked first. Both cases go
        // through the same publishing path.
        if (args.Arguments.TryGetValue(Consts.ActionPublishUiThreadMessage, out var messageUi)
            || args.Arguments.TryGetValue(Consts.ActionPublishBackendThreadMessage, out messageUi))
        {
            await PublishMessage(messageUi, IsToastNotificationMessage);
        }
    }

    private async Task PublishMessage(string typeName, Func<Type, bool> typeCheck)
    {
        try
        {
            if (typeName is null)
            {
                return;
            }

            // Returns null when the name cannot be resolved. A name that is not assembly-qualified
            // is searched only in the calling assembly and the core library.
            var type = Type.GetType(typeName);
            // The type check runs last, so only types that resolved and are concrete reach it and
            // can be logged as invalid.
            if (type is null || type.IsAbstract || type.IsInterface || !typeCheck(type))
            {
                return;
            }

            var instance = _activator.CreateInstance(type);

            // The cast throws if the created object is not an IBaseEvent; the catch below logs
            // that failure.
            await _eventFacade.PublishAsync((IBaseEvent)instance);
        }
        catch (Exception ex)
        {
            _log.LogError(ex, $"{nameof(ListenNotificationPublishMessage)}: Failed to create type from {{TypeName}}", typeName);
        }
    }

    private bool IsToastNotificationMessage(Type messageType)
    {
        // Both tests must pass. A type that implements the interface but lives in another assembly
        // is rejected.
        if (messageType.Assembly == typeof(IToastNotificationPublishMessage).Assembly
            && messageType.IsAssignableTo(typeof(IToastNotificationPublishMessage)))
        {
            return true;
        }

        LogInvalidType(messageType);
        return false;
    }

    /// <summary>
    /// Accepts either a Type or an instance and logs the type's name in both cases. Here it is only
    /// ever given a Type.
    /// </summary>
    private void LogInvalidType(object messageInstance)
    {
        var typeName = messageInstance is Type type ? type.Name : messageInstance.GetType().Name;
        _log.LogError("Message type {typeName} is not valid for toastNotifications", typeName);
    }

}
