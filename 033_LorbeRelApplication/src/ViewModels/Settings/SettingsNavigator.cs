/*
 * Handles the OpenSettings UI event by mapping the requested setting type to a tab key. It then
 * asks the settings activator to switch to that tab.
 */
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Settings;
using LorbeRel.Core.Messages.Settings;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Settings;

public class SettingsNavigator : IUiEventHandler<OpenSettings>
{
    private readonly ISettingsActivator _settingsActivator;
    private readonly ILogger<SettingsNavigator> _logger;

    public SettingsNavigator(ISettingsActivator settingsActivator, ILogger<SettingsNavigator> logger)
    {
        _settingsActivator = settingsActivator;
        _logger = logger;
    }

    public async Task Handle(OpenSettings notification, CancellationToken cancellationToken)
    {
        // An unmapped setting type resolves to null, and that null is both logged and passed on to
        // ActivateTabByKey.
        var resolved = ResolveSettingsTab(notification.RequestedSetting);

        _logger.LogDebug("Attempting to navigate to '{Key}'", resolved);
        await _settingsActivator.ActivateTabByKey(resolved);
    }

    /// <summary>
    /// Connection and ProtocolSettings both open the "connection" tab. Any value not listed falls
    /// through to null.
    /// </summary>
    private static string? ResolveSettingsTab(SettingType requestedSetting) =>
        requestedSetting switch
        {
            SettingType.General => "general",
            SettingType.Connection or SettingType.ProtocolSettings => "connection",
            SettingType.Threat => "ks",
            SettingType.Routing => "split_tunneling",
            SettingType.Account => "account",
            SettingType.ReferFriend => "refer_a_friend",
            _ => null
        };
}
