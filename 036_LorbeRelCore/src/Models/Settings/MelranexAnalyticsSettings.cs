/*
 * Plain settings holder for an analytics database path and production flag.
 */
namespace LorbeRel.Core.Models.Settings;

public class MelranexAnalyticsSettings
{
    public string AnalyticsDatabasePath { get; set; }
    public bool IsProd { get; set; }
}
