/*
 * Connects the shell's update UI to in-process update events. Updater events arrive here and
 * become .NET events for the shell. A request for user input carries the action message's type
 * name, for example AppRestartClicked, alongside its display text. When the user accepts, that
 * same name comes back as a string, is looked up in a fixed table, and the matching event is
 * published.
 */
using System;
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;
using BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;
using LorbeRel.Application.Services.Notifications;
using LorbeRel.Core.Messages.Updates;
using LorbeRel.Core.Updates;

namespace LorbeRel.Application.Services.Updates.Handlers.Notifications
{
    public class ShellUpdateService : IShellUpdateService,
        IEventHandler<NoUpdateWasFound>,
        IEventHandler<UpdaterRequiredUserInput>,
        IEventHandler<UpdateInfoDialogClicked>
    {
        private readonly IAppUpdateChecker _appUpdateChecker;
        private readonly IEventFacade _eventFacade;

        /// <summary>
        /// Keys match the event type names exposed in UpdateRequiresUserInput; lookups are
        /// case-sensitive, and each entry is one shared instance published on every use.
        /// </summary>
        private static readonly Dictionary<string, BrareVan.Communication.InProcess.IBaseEvent> _userActionTypes = new()
        {
            {"AppRestartClicked", new AppRestartClicked()},
            {"SystemRestartClicked", new SystemRestartClicked()},
            {"InteractiveUpdateRequested", new InteractiveUpdateRequested()},
        };

        public ShellUpdateService(IAppUpdateChecker appUpdateChecker, IEventFacade eventFacade)
        {
            _appUpdateChecker = appUpdateChecker;
            _eventFacade = eventFacade;
        }

        public event EventHandler<UserInputRequiredArgs> UpdateRequiresUserInput;

        public event EventHandler NoUpdateFound;

        public Task ForceUpdateCheck()
            => _appUpdateChecker.UpdateApplicationWithChannel1();

        public Task ExecuteUserAction(string action, CancellationToken ct)
        {
            // An unknown action name is ignored rather than reported.
            if (!_userActionTypes.TryGetValue(action, out var userAction))
            {
                return Task.CompletedTask;
            }

            return _eventFacade.PublishAsync(userAction, ct);
        }

        /// <summary>
        /// The update dialog's accept runs its action (the dialog names it by the same type names).
        /// </summary>
        public Task Handle(UpdateInfoDialogClicked notification, CancellationToken cancellationToken)
            => notification.Result == ConfirmationDialogResult.Accept
                ? ExecuteUserAction(notification.ActionName, cancellationToken)
                : Task.CompletedTask;

        public Task Handle(NoUpdateWasFound notification, CancellationToken cancellationToken)
        {
            // Raised synchronously, so the handler completes only after all subscribers return.
            NoUpdateFound?.Invoke(this, EventArgs.Empty);
            return Task.CompletedTask;
        }

        public Task Handle(UpdaterRequiredUserInput notification, CancellationToken cancellationToken)
        {
            // The shell receives the message's type name rather than the instance and sends that
            // name back, which is why the table keys are spelled as type names.
            UpdateRequiresUserInput?.Invoke(this, new UserInputRequiredArgs
            {
                Action = notification.ActionMessage.GetType().Name,
                ActionText = notification.ActionName,
            });

            return Task.CompletedTask;
        }
    }
}
