/*
 * Payload-free signal to open the onboarding window.
 */
namespace LorbeRel.Core.Messages.Onboarding
{
    public class ShowOnboardingWindowMessage
    {
        public ShowOnboardingWindowMessage()
        {
        }
    }
}
