/*
 * Turns each tab click in the settings window into one analytics click event.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Interfaces.MessageQueue;
using LorbeRel.Core.Models.Notifications.Settings;

namespace LorbeRel.Application.Services.Notifications.Analytics;

public class SettingsAnalyticsHandler : IHandleMessage<SettingsTabClickedNotification>
{
    private IBridaLiaAnalytics _bridaLiaAnalytics;

    public SettingsAnalyticsHandler(IBridaLiaAnalytics bridaLiaAnalytics)
    {
        _bridaLiaAnalytics = bridaLiaAnalytics;
    }

    public Task Handle(SettingsTabClickedNotification arg)
    {
        // The screen name is fixed as "settings_window", and the clicked tab's name is sent
        // unchanged as the item.
        _bridaLiaAnalytics.TabOrScreenClicked("settings_window", arg.TabName);
        return Task.CompletedTask;
    }
}
