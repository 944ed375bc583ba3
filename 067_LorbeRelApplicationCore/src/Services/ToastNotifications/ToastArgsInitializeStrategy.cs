/*
 * Handles the app being started or invoked with a notification-center protocol argument. When the
 * first argument begins with the protocol action and a colon, the remainder is decompressed into
 * NotificationActionArgs. The result goes to the events sink, which hands it to every interaction
 * listener. Arguments without the prefix are ignored.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Startup;
using LorbeRel.Core.Tools;
using LorbeRel.Core.Models.ToastNotifications.Notifications;
using LorbeRel.Core.Common;
using LorbeRel.Shared;

namespace LorbeRel.Application.Core.Services.ToastNotifications
{
    public class ToastArgsInitializeStrategy : IOnInvokeWithArgs
    {
        private static readonly string _protocolAction = Consts.NotificationCenterProtocolAction;
        private readonly NotificationInteractedEventsSink _notificationInteractedEventsSink;

        public ToastArgsInitializeStrategy(NotificationInteractedEventsSink notificationInteractedEventsSink)
        {
            _notificationInteractedEventsSink = notificationInteractedEventsSink;
        }

        public async Task ProcessToastArgs(string toastArgs)
        {
            // Decompression and the listener calls run on a thread pool thread, while the caller
            // still awaits their completion.
            await Task.Run(async () =>
            {
                await _notificationInteractedEventsSink.NotifyAllInteractionAsync(ObjectCompressor.DecompressObject<NotificationActionArgs>(toastArgs));
            });
        }

        public async Task Execute(string args)
        {
            var protocolArgs = _protocolAction + ":";

            // The prefix match ignores case. Example: with protocol action "p", the argument
            // "P:abc" matches and "abc" is decompressed.
            if (!string.IsNullOrEmpty(args) && args.StartsWithIgnoringCase(protocolArgs))
            {
                await ProcessToastArgs(args.Substring(protocolArgs.Length));
            }
        }

        public Task OnInvoke(IStartupArgumentsAccessor startupArgumentsAccessor)
        {
            return Execute(startupArgumentsAccessor.ArgumentsCommandLine);
        }

        private async Task Execute(string[] args)
        {
            // Only the first command-line argument is examined; an empty array does nothing.
            if (args.Length > 0)
                await Execute(args[0]);

        }
    }
}
