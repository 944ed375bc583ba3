/*
 * Requests a servers popup for one server group, carrying that group and an untyped placement
 * target object.
 */
using LorbeRel.Core.Interfaces.Servers;

namespace LorbeRel.Core.Messages.Servers
{
    public struct ShowServersPopupMessage
    {
        public ShowServersPopupMessage(IServerGroup serverGroup, object placementTarget)
        {
            PlacementTarget = placementTarget;
            ServerGroup = serverGroup;
        }

        public object PlacementTarget { get; }

        public IServerGroup ServerGroup { get; }
    }
}
