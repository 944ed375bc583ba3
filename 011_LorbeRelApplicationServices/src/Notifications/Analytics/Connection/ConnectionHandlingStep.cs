/*
 * Connection handling steps with explicit values, None = 0 through Reported = 6, which stay fixed
 * even if members move.
 */
namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

public enum ConnectionHandlingStep
{
    None = 0,
    AttemptTriggered = 1,
    AttemptHandled = 2,
    SuccessHandled = 3,
    UserFailureHandled = 4,
    RuntimeFailureHandled = 5,
    Reported = 6,
}
