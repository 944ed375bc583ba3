/*
 * Enumerates token-validation and user-data-resolution failures as sources of network polling.
 */
namespace LorbeRel.Application.UIServices.Shell.Startup;

public enum NetworkPollingSource
{
    TokenValidationFailure,
    UserDataResolutionFailure
}
