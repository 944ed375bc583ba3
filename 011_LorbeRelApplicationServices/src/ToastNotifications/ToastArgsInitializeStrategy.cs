/*
 * Handles app launches that carry notification-center arguments. OnInvoke reads the command line
 * and inspects only the first argument. When that argument starts with the protocol action and a
 * colon, compared case-insensitively, the rest is decompressed into NotificationActionArgs and
 * passed to the sink, which notifies every listener. The public Execute(string) also accepts a
 * single argument string directly.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Common;
using LorbeRel.Core.Contracts.Interfaces.Startup;
using LorbeRel.Shared;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Tools;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Services.ToastNotifications;

public class ToastArgsInitializeStrategy : IOnInvokeWithArgs
{
    private static readonly string _protocolAction = Consts.NotificationCenterProtocolAction;

    private readonly NotificationInteractedEventsSink _notificationInteractedEventsSink;

    public ToastArgsInitializeStrategy(NotificationInteractedEventsSink notificationInteractedEventsSink)
    {
        _notificationInteractedEventsSink = notificationInteractedEventsSink;
    }

    public async Task Execute(string args)
    {
        // For an argument of the form "<action>:<payload>", only the payload after the colon is
        // decompressed. A null or empty argument, or any other prefix, is ignored.
        var prefix = _protocolAction + ":";
        if (!string.IsNullOrEmpty(args) && args.StartsWithIgnoringCase(prefix))
        {
            await ProcessToastArgs(args[prefix.Length..]).ConfigureAwait(false);
        }
    }

    public Task OnInvoke(IStartupArgumentsAccessor startupArgumentsAccessor)
    {
        return Execute(startupArgumentsAccessor.ArgumentsCommandLine);
    }

    private async Task Execute(string[] args)
    {
        // An empty command line is ignored, and arguments after the first are never examined.
        if (args.Length != 0)
        {
            await Execute(args[0]);
        }
    }

    private async Task ProcessToastArgs(string toastArgs)
    {
        // Task.Run moves decompression and listener notification onto a thread-pool thread. The
        // outer await still waits for all listeners to finish, and any exception from them
        // surfaces there.
        await Task.Run(async () =>
        {
            await _notificationInteractedEventsSink.NotifyAllInteractionAsync(ObjectCompressor.DecompressObject<NotificationActionArgs>(toastArgs)).ConfigureAwait(false);
        }).ConfigureAwait(false);
    }
}
