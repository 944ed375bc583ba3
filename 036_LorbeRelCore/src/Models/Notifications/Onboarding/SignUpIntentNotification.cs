/*
 * Marker event with no data, signalling a sign-up intent.
 */
namespace LorbeRel.Core.Models.Notifications.Onboarding;

public sealed class SignUpIntentNotification: Event
{
}
