/*
 * Event carrying the social media target of a share. The type is written SocialMedia.SocialMedia
 * because plain SocialMedia resolves to the namespace of that name.
 */
using LorbeRel.Core.Models.SocialMedia;

namespace LorbeRel.Core.Models.Notifications.ReferAFriend
{
    public class ReferAFriendShareMessagingBusEvent : Event
    {
        public ReferAFriendShareMessagingBusEvent(SocialMedia.SocialMedia source)
        {
            Source = source;
        }

        public SocialMedia.SocialMedia Source { get; }
    }
}
