/*
 * Mirrors the dark web monitor state into the app context used for analytics. This happens once at
 * initialization, from the manager's current state, and again on each DarkWebMonitorStateUpdated
 * event. Both paths share one update method that sets the enabled flag and then either sets or
 * clears the enabled-meta value, so the context follows the latest state passed in.
 */
using BrareVan.Communication.InProcess;
using BrareVan.FendaTo.BridaLia.Interfaces;
using LorbeRel.Core.Interfaces.UcpDarkWebMonitor;
using LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;
using LorbeRel.Core.Models.UcpDarkWebMonitor;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers;
using LorbeRel.Core.Extensions;
using BridaLia.Package.Interfaces;

public sealed class DarkWebMonitorContextInitializer : IAnalyticsContextInitializer,
    IEventHandler<DarkWebMonitorStateUpdated>
{
    private readonly IBridaLiaContext _appContext;
    private readonly IDarkWebMonitorManager _darkWebMonitorManager;

    public DarkWebMonitorContextInitializer(IBridaLiaContext appContext, IDarkWebMonitorManager darkWebMonitorManager)
    {
        _appContext = appContext;
        _darkWebMonitorManager = darkWebMonitorManager;
    }

    public Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
    {
        var newState = notification.NewState;
        UpdateAppContextFromState(in newState);
        return Task.CompletedTask;
    }

    public Task Initialize()
    {
        var currentState = _darkWebMonitorManager.CurrentState;
        UpdateAppContextFromState(in currentState);
        return Task.CompletedTask;
    }

    /// <summary>
    /// The `is true` check turns a null EffectiveIsEnabled into false. The meta value is set only
    /// when the effective flag is true and a summary exists. In every other case the meta value is
    /// unset, so no meta from an earlier state remains.
    /// </summary>
    private void UpdateAppContextFromState(in DarkWebMonitorState state)
    {
        _appContext.UserPreferencesDarkWebMonitorEnabled(state.EffectiveIsEnabled is true);
        if (state is DarkWebMonitorState { EffectiveIsEnabled: true, Summary: { } summary })
        {
            _appContext.UserPreferencesDarkWebMonitorEnabledMeta(summary.ToEnabledMetaState().ToString());
        }
        else
        {
            _appContext.UnsetUserPreferencesDarkWebMonitorEnabledMeta();
        }
    }
}
