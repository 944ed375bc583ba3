/*
 * Reacts to one set of launch arguments, either at startup or when a later launch forwards its
 * arguments to this instance. Each call parses the arguments and announces a repeat launch when
 * the arguments are default ones. Scheme links and Meshnet file requests are handed to the event
 * facade. For a signed-in user, the call then connects or disconnects the VPN. The _initialized
 * flag is the only state kept between calls: it makes the first call count as the start itself
 * rather than a new launch. Core and timeout failures while connecting are logged and not
 * rethrown.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Application.Core.Services.AutoConnect;
using LorbeRel.Application.Core.Services.Updates;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Interfaces.Vpn;
using LorbeRel.Core.Messages.DeepLink;
using LorbeRel.Core.Messages.Shell;
using LorbeRel.Core.Models.Notifications;
using LorbeRel.Core.Models.Payments;
using LorbeRel.Core.Models.Users;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Shared;
using ILog = LorbeRel.Core.Abstract.Log.Logging.ILog;

namespace LorbeRel.Launch
{
    /// <summary>
    /// Runs for each set of launch arguments; the two flags carry state between calls.
    /// Of the two, only _initialized is kept: update checks and the after-update notice run through
    /// the update service's startup steps (UpdaterModule).
    /// </summary>
    public class ExternalArgsInitializeStrategy
    {
        private readonly StartupArgsParser _argsParser;
        private readonly IVpnConnection _vpnConnection;
        private readonly ConnectToServerCommand _connectToServerCommand;
        private readonly CurrentUser _currentUser;
        private readonly IEventFacade _events;
        private readonly IMessagingBus _messagingBus;
        /// <summary>
        /// False until the first Execute, true from then on; it is never reset.
        /// </summary>
        private bool _initialized;

        private readonly ILog _log = LogProvider.GetCurrentClassLogger();

        public ExternalArgsInitializeStrategy(StartupArgsParser argsParser, IVpnConnection vpnConnection,
            ConnectToServerCommand connectToServerCommand, CurrentUser currentUser,
            IEventFacade events, IMessagingBus messagingBus)
        {
            _argsParser = argsParser;
            _vpnConnection = vpnConnection;
            _connectToServerCommand = connectToServerCommand;
            _currentUser = currentUser;
            _events = events;
            _messagingBus = messagingBus;
        }

        public async Task Execute(string[] args)
        {
            var startupArgs = _argsParser.Parse(args);
            _log.Info("External args initialize startup args: " + string.Join(",", args));

            // With plain arguments, the first call only sets the flag, while any later call, such
            // as a second double-click on the app, publishes a new-instance message; non-default
            // arguments also set the flag.
            if (_initialized && startupArgs.IsDefaultArgs())
            {
                _events.Publish(new NewAppInstanceIsLaunchedMessage());
            }
            else
            {
                _initialized = true;
            }

            // Scheme links other than the payment ones (the browser's return from sign-in, ...) go
            // to the deep link handlers, as links from notifications do.
            if (startupArgs.Payment == PaymentArg.None && args.Length > 0 && args[0].StartsWithIgnoringCase(Application.Services.Common.DeepLinksConsts.DeepLinkProtocol)
                && Uri.TryCreate(args[0], UriKind.Absolute, out var deepLink))
            {
                // Payment links are left out because the parser already turned them into Payment
                // values; text that Uri.TryCreate rejects as an absolute URI is skipped without
                // notice, and the publish is not awaited.
                _events.PublishAndForget(new DeepLinkCalled(deepLink));
            }

            // The Explorer verb's files go to the device whose IP comes first.
            if (startupArgs.MeshnetSendFile?.ToArray() is [var deviceIp, .. var files] && files.Length > 0)
            {
                _events.PublishAndForget(new Application.ViewModels.FileSharing.Messages.SendFileMessage(deviceIp, files, Application.ViewModels.FileSharing.Messages.SendFileMessage.SourceType.Cli));
            }

            // When no user is signed in, the connect and disconnect flags are ignored.
            if (_currentUser.User().IsLoggedIn())
            {
                await Connect(startupArgs);
            }

            // The older in-app ApplicationUpdateManager is not started here (see above).
        }

        /// <summary>
        /// Runs at most one action, in this priority: server ID, group name, server name, quick
        /// connect, then disconnect; if both -c and -d are given, the connect branch wins.
        /// </summary>
        private async Task Connect(StartupArgs startupArgs)
        {
            try
            {
                if (startupArgs.Connect)
                {
                    // A -c whose ID did not parse as an integer leaves ServerId null, and the
                    // request falls through to the group and name checks.
                    if (startupArgs.ServerId.HasValue)
                    {
                        await _connectToServerCommand.Connect(startupArgs.ServerId.Value, startupArgs.AttemptFromJumplist);
                        return;
                    }
                }

                if (startupArgs.Connect && !startupArgs.GroupName.IsNullOrEmpty())
                {
                    await _connectToServerCommand.Connect(startupArgs.GroupName, startupArgs.AttemptFromJumplist);
                    return;
                }

                if (startupArgs.Connect && !startupArgs.ServerName.IsNullOrEmpty())
                {
                    await _connectToServerCommand.ConnectByServerName(startupArgs.ServerName, startupArgs.AttemptFromJumplist);
                    return;
                }

                if (startupArgs.Connect)
                {
                    // Quick connect is the fallback when -c comes with no ID, group or name.
                    await _connectToServerCommand.Connect(startupArgs.AttemptFromJumplist, false, startupArgs.JumplistRecent);
                    return;
                }

                if (startupArgs.Disconnect)
                {
                    // The state is read before disconnecting, so the event reflects what the user
                    // was cancelling.
                    SendAnalytics(_vpnConnection.Status.State, startupArgs.AttemptFromJumplist);
                    await _vpnConnection.Disconnect();
                }
            }
            catch (LorbeRelCoreException exception)
            {
                // Only these two exception types are swallowed; any other exception reaches the
                // caller of Execute.
                _log.Error("Failed to autoconnect" + exception);
            }
            catch (OperationCanceledException exception)
            {
                _log.Error("Autoconnect timed out" + exception);
            }
        }

        /// <summary>
        /// A Connected state is reported as a connect-cancel click and any other state as a
        /// disconnect intent; each event is labelled "jump_list" or with the fixed string below,
        /// depending on where the request came from.
        /// </summary>
        private void SendAnalytics(VpnState currentState, bool attemptFromJumplist)
        {
            if (currentState == VpnState.Connected)
            {
                if (attemptFromJumplist)
                {
                    _messagingBus.RaiseEvent(new UiConnectCancelClickNotification("jump_list"));

                    return;
                }

                _messagingBus.RaiseEvent(new UiConnectCancelClickNotification("463iyaj234"));
            }
            else
            {
                if (attemptFromJumplist)
                {
                    _messagingBus.RaiseEvent(new UiDisconnectIntentNotification("jump_list"));

                    return;
                }

                _messagingBus.RaiseEvent(new UiDisconnectIntentNotification("463iyaj234"));
            }
        }
    }
}
