namespace LorbeRel.Core.Models.Notifications.Meshnet.OnBoarding
{
    /// <summary>
    /// Empty Event subclass carrying no data; the type is the signal.
    /// </summary>
    public class MeshnetConnectToDevelopmentProjectOnBoardingEvent : Event
    { }
}
