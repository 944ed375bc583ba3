/*
 * Supplies analytics settings with a fixed production flag and a database path under the user's
 * local application data folder.
 */
using System;
using System.IO;
using LorbeRel.Core.Interfaces.Settings.Analytics;
using LorbeRel.Core.Models.Settings;

namespace LorbeRel.Application.Core.Services.Settings.Analytics;

public class AnalyticsSettingsProvider : IAnalyticsSettingsProvider
{
    public AnalyticsSettingsProvider()
    {
        // The folder is resolved once at construction. Get only joins it with the database file
        // name, so each call returns a new settings object with the same values.
        _baseAppAnalyticsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "LorbeRel");
    }

    public MelranexAnalyticsSettings Get()
    {
        return new MelranexAnalyticsSettings
        {
            IsProd = true,
            AnalyticsAppDatabasePath = Path.Combine(_baseAppAnalyticsDirectory, "fendato.db")
        };
    }

    private readonly string _baseAppAnalyticsDirectory;
}
