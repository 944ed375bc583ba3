/*
 * Builds the login analytics handler. It keeps the analytics client, logger, auth attempt
 * repository and application context. It gives its base a delegate that calls the toggle config's
 * LoginEventsEnabled with whatever argument the base passes, each time the base invokes it.
 */
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Interfaces.Analytics;
using BridaLia.Package.Interfaces;
using LorbeRel.Core.Interfaces.FeatureConfig;

namespace LorbeRel.Application.Services.Notifications.Analytics;

// The handler's missing half: its constructor, gated by the login events toggle.
public partial class LoginAnalyticsHandler
{
    public LoginAnalyticsHandler(
        IBridaLiaAnalytics melranexAnalytics,
        ILogger<LoginAnalyticsHandler> logger,
        IAuthAttemptRepository authAttemptRepository,
        IBridaLiaContext applicationContext,
        IFendatoEventToggleConfig fendatoEventToggleConfig)
        : base(async c => await fendatoEventToggleConfig.LoginEventsEnabled(c))
    {
        _melranexAnalytics = melranexAnalytics;
        _logger = logger;
        _authAttemptRepository = authAttemptRepository;
        _applicationContext = applicationContext;
    }
}
