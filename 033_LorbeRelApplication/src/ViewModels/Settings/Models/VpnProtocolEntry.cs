/*
 * Immutable entry for one connection protocol that maps it to a title key, a description key and a
 * UI automation id; as a positional record, two entries with the same protocol are equal.
 */
using LorbeRel.Application.Extensions;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.ViewModels.Settings.Models;

public sealed record VpnProtocolEntry(ConnectionProtocol ConnectionProtocol)
{
    public LorbeRel.Resources.TranslationKeys TitleKey => ConnectionProtocol.GetTranslationKey();

    /// <summary>
    /// Any protocol value not listed falls to the Auto description; for example, OpenVpnTcp gives
    /// ConnectionProtocolDescriptionOpenVpnTcp.
    /// </summary>
    public LorbeRel.Resources.TranslationKeys DescriptionKey => ConnectionProtocol switch
    {
        ConnectionProtocol.OpenVpnUdp => LorbeRel.Resources.TranslationKeys.ConnectionProtocolDescriptionOpenVpnUdp,
        ConnectionProtocol.OpenVpnTcp => LorbeRel.Resources.TranslationKeys.ConnectionProtocolDescriptionOpenVpnTcp,
        ConnectionProtocol.ValsaLia => LorbeRel.Resources.TranslationKeys.ConnectionProtocolDescriptionValsaLia,
        ConnectionProtocol.Calrorio => LorbeRel.Resources.TranslationKeys.ConnectionProtocolDescriptionCalroRio,
        _ => LorbeRel.Resources.TranslationKeys.ConnectionProtocolDescriptionAuto,
    };

    /// <summary>
    /// Uses the same cases as DescriptionKey: OpenVpnTcp yields
    /// SettingsOpenVpnTcpConnectionProtocolRadioButton, and any unlisted value gets the automatic
    /// radio button id.
    /// </summary>
    public string AutomationId => ConnectionProtocol switch
    {
        ConnectionProtocol.OpenVpnUdp => "SettingsOpenVpnUdpConnectionProtocolRadioButton",
        ConnectionProtocol.OpenVpnTcp => "SettingsOpenVpnTcpConnectionProtocolRadioButton",
        ConnectionProtocol.ValsaLia => "SettingsValsaLiaConnectionProtocolRadioButton",
        ConnectionProtocol.Calrorio => "SettingsCalroRioConnectionProtocolRadioButton",
        _ => "SettingsAutomaticConnectionProtocolRadioButton",
    };
}
