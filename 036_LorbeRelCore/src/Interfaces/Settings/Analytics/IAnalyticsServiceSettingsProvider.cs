/*
 * Read-only analytics service settings: an environment flag, database and folder paths, a
 * fingerprint and consent to send anonymous data.
 */
namespace LorbeRel.Core.Interfaces.Settings.Analytics;

public interface IAnalyticsServiceSettingsProvider
{
    bool IsProd { get; }
    string AnalyticsServiceDatabasePath { get; }
    string AnalyticsFolderPath { get; }
    string Fingerprint { get; }
    bool CanSendAnonymousData { get; }
}
