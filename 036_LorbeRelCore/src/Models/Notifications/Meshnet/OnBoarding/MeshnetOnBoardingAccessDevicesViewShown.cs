/*
 * Marker IEvent with no data, for the Meshnet onboarding access-devices view.
 */
using LorbeRel.Core.Interfaces.Messaging;

namespace LorbeRel.Core.Models.Notifications.Meshnet.OnBoarding;

public sealed class MeshnetOnBoardingAccessDevicesViewShown : IEvent
{
}
