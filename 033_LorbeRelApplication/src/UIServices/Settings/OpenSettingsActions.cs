/*
 * Names settings actions; the value of each constant equals its own name.
 */
namespace LorbeRel.Application.UIServices.Settings;

internal static class OpenSettingsActions
{
    public const string ShowAutoConnectSettings = nameof(ShowAutoConnectSettings);

    public const string ShowDnsSettings = nameof(ShowDnsSettings);
}
