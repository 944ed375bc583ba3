/*
 * Marker event with no data, signalling a sign-up redirect error.
 */
namespace LorbeRel.Core.Models.Notifications.Onboarding;

public sealed class SignUpRedirectErrorNotification : Event
{
}
