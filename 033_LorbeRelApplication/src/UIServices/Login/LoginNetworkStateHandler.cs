/*
 * Holds the login screen's network-polling state and retries login when connectivity returns.
 * InitiatePollingForNetworkConnection sets IsPollingForNetwork and starts the poller. When the
 * poller publishes InternetConnectionRestored, a login attempt is made only if polling was
 * requested here, and the attempt's result decides whether to poll again.
 */
using BrareVan.Communication.InProcess;
using LorbeRel.Application.UIServices.Shell.Startup;
using Microsoft.Extensions.Logging;
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Login;

public class LoginNetworkStateHandler : ILoginNetworkStateHandler,
    IUiEventHandler<InitiatePollingForNetworkConnection>,
    IEventHandler<InternetConnectionRestored>,
    System.ComponentModel.INotifyPropertyChanged
{
    private readonly ILoginNetworkPoller _networkPoller;
    private readonly IUserLoginService _userLoginService;
    private readonly ILogger<LoginNetworkStateHandler> _logger;

    public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

    /// <summary>
    /// Indicates whether application is currently polling for network connection
    /// in case if we do not have Internet access.
    /// </summary>
    public bool IsPollingForNetwork { get; private set; }

    public LoginNetworkStateHandler(ILoginNetworkPoller networkPoller, IUserLoginService userLoginService,
        ILogger<LoginNetworkStateHandler> logger)
    {
        _networkPoller = networkPoller;
        _userLoginService = userLoginService;
        _logger = logger;
    }

    /// <summary>
    /// The poller has already stopped itself before publishing, so only the timeout and
    /// temporary-failure results restart it; every other result clears the flag and leaves it
    /// stopped. For example, TimedOut sets the flag back to true and calls Start, which checks
    /// again immediately.
    /// </summary>
    public async Task Handle(InternetConnectionRestored notification, CancellationToken cancellationToken)
    {
        // This flag, not the poller's own state, gates the login attempt, so a restore event that
        // arrives while not polling does nothing.
        if (!IsPollingForNetwork)
        {
            _logger.LogDebug("Internet connection restored, but skipping login: user is already logged in.");

            return;
        }

        _logger.LogDebug("Internet connection restored. Attempting user login...");

        var result = await _userLoginService.AttemptUserLogin();
        switch (result)
        {
            case LoginAttemptResult.Success:
            case LoginAttemptResult.PermanentlyLoggedOut:
                _logger.LogDebug("Login process completed with result: {LoginResult}. Stopping network polling.", result);
                IsPollingForNetwork = false;
                break;
            case LoginAttemptResult.TimedOut:
            case LoginAttemptResult.TemporaryFailure:
                _logger.LogDebug("Login attempt failed with result: {LoginResult}. Restarting network polling.", result);
                IsPollingForNetwork = true;
                _networkPoller.Start();
                break;
            case LoginAttemptResult.FailedWithTooManyRequests:
                IsPollingForNetwork = false;
                _logger.LogDebug("Login attempt failed with result: {LoginResult}. Stopping network polling.", result);
                break;
            default:
                _logger.LogDebug("Unexpected login result: {LoginResult}. Stopping network polling as a safety measure.", result);
                IsPollingForNetwork = false;
                break;
        }
    }

    /// <summary>
    /// Start returns early when the poller is already running, so repeated triggers do not stack
    /// subscriptions or timers.
    /// </summary>
    public Task Handle(InitiatePollingForNetworkConnection notification, CancellationToken cancellationToken)
    {
        _logger.LogDebug("Started polling for network connection. Trigger source: {NotificationSource}", notification.Source);

        IsPollingForNetwork = true;
        _networkPoller.Start();

        return Task.CompletedTask;
    }
}
