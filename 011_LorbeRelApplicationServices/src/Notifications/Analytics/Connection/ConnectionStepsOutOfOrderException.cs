/*
 * Raised when a step arrives that the current step does not allow, e.g. "Connection step
 * AttemptHandled came while at step SuccessHandled".
 */
namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

public class ConnectionStepsOutOfOrderException : MalformedConnectionAnalyticsException
{
    public ConnectionStepsOutOfOrderException(ConnectionHandlingStep currentStep, ConnectionHandlingStep newStep)
        : base($"Connection step {newStep} came while at step {currentStep}")
    {
    }
}
