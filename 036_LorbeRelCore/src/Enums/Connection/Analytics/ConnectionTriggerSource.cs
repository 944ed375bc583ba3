namespace LorbeRel.Core.Enums.Connection.Analytics;

/// <summary>
/// Connection trigger source indicates what caused the trigger. A user or an internal app event (e.g. retry).
/// </summary>
public enum ConnectionTriggerSource
{
    /// <summary>
    /// Whether a user action or the app itself started the connection.
    /// </summary>
    User,
    App,

    // Members the application's callers use
    Startup,
    Ui
}
