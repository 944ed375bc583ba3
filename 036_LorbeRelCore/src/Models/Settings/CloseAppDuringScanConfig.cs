/*
 * Keeps the two don't-ask choices for closing the app while a scan is active, or while both the
 * VPN and a scan are active.
 */
using BrareVan.Infrastructure.Settings;

namespace LorbeRel.Core.Models.Settings;

[ConfigDto(Key = "local", Prefix = "CloseAppDuringScan")]
public class CloseAppDuringScanConfig
{
    public const string SectionKey = "CloseAppDuringScan";

    public bool DontAskWhenScanActive { get; set; }

    public bool DontAskWhenVpnAndScanActive { get; set; }
}
