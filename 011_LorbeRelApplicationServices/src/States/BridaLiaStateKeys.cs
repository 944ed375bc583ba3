/*
 * Holds two dotted state keys, app.version and app.state, and three short names: app, tp and svc.
 */
namespace LorbeRel.Application.Services.States;

public static class BridaLiaStateKeys
{
    public const string LorbeRelVersion = "app.version";
    public const string State = "app.state";

    public const string AppShortName = "app";
    public const string ThreadProtectionShortName = "tp";
    public const string ServiceShortName = "svc";
}
