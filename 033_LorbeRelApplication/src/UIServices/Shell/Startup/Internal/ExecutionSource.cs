/*
 * The two origins of a handler run: startup or logout.
 */
namespace LorbeRel.Application.UIServices.Shell.Startup.Internal;

internal enum ExecutionSource
{
    Startup,
    Logout
}
