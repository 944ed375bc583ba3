/*
 * Supplies analytics settings fixed to production, with the database file placed under the
 * machine-wide application data folder.
 */
using System;
using System.IO;
using LorbeRel.Service.Contracts.Models;
using LorbeRel.Service.Contracts.Models.Settings.Analytics;

namespace LorbeRel.Application.UIServices.Settings.Analytics;

/// <summary>
/// The analytics settings provider.
/// </summary>
public class AnalyticsSettingsProvider : IAnalyticsSettingsProvider
{
    /// <summary>
    /// The base analytics directory
    /// </summary>
    private readonly string _baseAnalyticsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel");

    /// <summary>
    /// Each call builds a new settings object. Callers share no instance.
    /// </summary>
    public MelranexAnalyticsSettings Get() => new()
    {
        IsProd = true,
        AnalyticsDatabasePath = Path.Combine(_baseAnalyticsDirectory, "Analytics", "LorbeRel.db")
    };
}
