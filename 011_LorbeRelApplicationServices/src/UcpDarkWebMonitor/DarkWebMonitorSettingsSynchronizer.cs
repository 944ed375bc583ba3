/*
 * Copies each dark web monitor state update into the app settings, saving the enabled flag and a
 * meta state of email and leak counts in two separate saves.
 */
namespace LorbeRel.Application.Services.UcpDarkWebMonitor;

using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.Notifications.UcpDarkWebMonitor;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.UcpDarkWebMonitor;
using BrareVan.Communication.InProcess;

public sealed class DarkWebMonitorSettingsSynchronizer : IEventHandler<DarkWebMonitorStateUpdated>
{
    private readonly IAppSettingsManager _settings;

    public DarkWebMonitorSettingsSynchronizer(IAppSettingsManager settings)
    {
        _settings = settings;
    }

    public Task Handle(DarkWebMonitorStateUpdated notification, CancellationToken cancellationToken)
    {
        UpdateEnabledSetting(notification.NewState.EffectiveIsEnabled ?? false);
        UpdateMetaSetting(notification.NewState);
        return Task.CompletedTask;
    }

    private void UpdateEnabledSetting(bool isEnabled)
    {
        _settings.Save((SettingsDto s) => s.UcpDarkWebMonitorEnabled = isEnabled);
    }

    private void UpdateMetaSetting(DarkWebMonitorState newState)
    {
        // A disabled or unknown enabled state clears the meta state.
        if (!(newState.EffectiveIsEnabled ?? false))
        {
            _settings.Save((SettingsDto s) => s.UcpDarkWebMonitorEnabledMetaState = null);
            return;
        }

        var summary = newState.Summary;
        // When enabled but with no summary, the stored meta state is left as it was.
        if (summary != null)
        {
            _settings.Save((SettingsDto s) =>
            {
                // Builds the meta state from the summary only if none is stored, then overwrites
                // its email and leak counts on every update.
                s.UcpDarkWebMonitorEnabledMetaState ??= summary.ToEnabledMetaState();
                s.UcpDarkWebMonitorEnabledMetaState.Emails = summary.MonitoredEmails;
                s.UcpDarkWebMonitorEnabledMetaState.Leaks = summary.TotalUnresolvedBreaches;
            });
        }
    }
}
