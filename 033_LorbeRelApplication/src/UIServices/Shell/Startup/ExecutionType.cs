/*
 * Values that say when a startup step runs: always, at startup, or after logout.
 */
namespace LorbeRel.Application.UIServices.Shell.Startup;

public enum ExecutionType
{
    Always,
    Startup,
    AfterLogout
}
