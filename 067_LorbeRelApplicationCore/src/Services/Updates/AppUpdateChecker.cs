/*
 * Requests an update check by publishing a CheckForUpdatesMessage on the UI thread. The message
 * carries either the fixed channel-1 name or an empty channel. UpdateWithFallbackHandler receives
 * that message and decides which updater runs the check.
 */
using System.Threading.Tasks;
using MediatR;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Updates;

namespace LorbeRel.Application.Core.Services.Updates
{
    public class AppUpdateChecker : IAppUpdateChecker
    {
        private readonly IEventFacade _eventFacade;
        /// <summary>
        /// UpdateApplicationWithChannel1 puts this name into the message unchanged.
        /// </summary>
        private const string Channel1 = "channel-1";

        public AppUpdateChecker(IEventFacade eventFacade)
        {
            _eventFacade = eventFacade;
        }

        public async Task UpdateApplicationWithChannel1()
        {
            await StartUpdate(Channel1);
        }

        public async Task UpdateApplication()
        {
            await StartUpdate(string.Empty);
        }

        private async Task StartUpdate(string channel)
        {
            await _eventFacade.PublishOnUIThreadAsync(new CheckForUpdatesMessage(channel));
        }
    }
}
