/*
 * Analytics settings: a required database path and a production flag that is false unless set.
 */
namespace LorbeRel.Service.Contracts.Models;

public class MelranexAnalyticsSettings
{
    public required string AnalyticsDatabasePath { get; set; }
    public bool IsProd { get; set; } = false;
}
