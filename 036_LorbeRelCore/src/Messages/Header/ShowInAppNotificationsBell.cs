/*
 * Carries a flag saying whether the in-app notifications bell should be shown or hidden.
 */
namespace LorbeRel.Core.Messages.Header
{
    public struct ShowInAppNotificationsBell
    {
        public ShowInAppNotificationsBell(bool show)
        {
            Show = show;
        }

        public bool Show { get; }
    }
}
