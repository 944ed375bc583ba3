using System.Threading;
using System.Threading.Tasks;
using FendaTo.BridaLia;
using LorbeRel.Core.Interfaces.Analytics;

namespace LorbeRel.Infrastructure.Analytics;

/// <summary>
/// Turns the app's analytics library on and off as the user's anonymous data choice says (the
/// library session LorbeRelFendatoClient starts).
/// </summary>
public class AppAnalytics : IAppAnalytics
{
    private readonly BridaLiaLoggingInit _loggingInit;

    public AppAnalytics(BridaLiaLoggingInit loggingInit)
    {
        _loggingInit = loggingInit;
    }

    public Task EnableAnalytics(CancellationToken ct = default) => Task.Run(_loggingInit.Enable, ct);

    public void DisableAnalytics() => _loggingInit.Disable();
}
