/*
 * Supplies analytics settings rooted in the machine-wide application data folder: the database
 * path, a device fingerprint, and the anonymous-data choice read from the settings manager.
 */
using System;
using System.IO;
using FendaTo.Core;
using LorbeRel.Service.Settings;
using LorbeRel.Core.Interfaces.Settings.Analytics;

namespace LorbeRel.Service.Analytics;

public class AnalyticsServiceSettingsProvider : IAnalyticsServiceSettingsProvider
{
    private readonly ISettingsManager _settingsManager;
    private readonly string _baseServiceAnalyticsDirectory;

    public AnalyticsServiceSettingsProvider(ISettingsManager settingsManager)
    {
        _settingsManager = settingsManager;
        // On a typical Windows install this gives C:\ProgramData\LorbeRel, and the database file
        // is LorbeRel.db inside it.
        _baseServiceAnalyticsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), "LorbeRel");
    }

    /// <summary>
    /// Fixed to true, so every consumer treats this as production.
    /// </summary>
    public bool IsProd => true;
    public string AnalyticsServiceDatabasePath => Path.Combine(_baseServiceAnalyticsDirectory, "LorbeRel.db");
    /// <summary>
    /// The folder that holds the analytics database.
    /// </summary>
    public string AnalyticsFolderPath => _baseServiceAnalyticsDirectory;
    public string Fingerprint => DevicePropertiesGetter.DeviceFingerPrint();
    public bool CanSendAnonymousData => _settingsManager.GetCanSendAnonymousData();
}
