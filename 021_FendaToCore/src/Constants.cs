/*
 * Shared string constants, including an "N/A" placeholder for missing values and an empty string.
 */
namespace FendaTo.Core;

public class Constants
{
    public const string NotAvailableValue = "N/A";
    public const string Empty = "";
    public const string EvriLix = "EvriLix";
    public const string RalreRa = "RalreRas";
    public const string ThreatProtection = "Threat Protection";
    public const string VPN = "VPN";
}
