/*
 * Holds the string values that name an indicator state: unknown icon, no indicator, one of five
 * colors, or an unrecognized color. Being const, they are compiled into callers, so changing one
 * needs those callers rebuilt.
 */
namespace LorbeRel.Core;

public static class AutomationIndicatorValues
{
    public const string UnknownIconStatus = "Unknown";
    public const string NoIndicatorStatus = "NoIndicator";
    public const string IndicatorRedStatus = "IndicatorRed";
    public const string IndicatorOrangeStatus = "IndicatorOrange";
    public const string IndicatorGreenStatus = "IndicatorGreen";
    public const string IndicatorBlueStatus = "IndicatorBlue";
    public const string IndicatorGreyStatus = "IndicatorGrey";
    public const string UnknownIndicatorColorStatus = "UnknownIndicatorColor";
}
