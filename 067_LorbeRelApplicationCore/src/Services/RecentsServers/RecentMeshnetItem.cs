/*
 * A RecentServer whose only change is that GetGroup reports RecentType.MeshnetItem, so entries
 * built through this class are recorded under their own recent type; all other behaviour is
 * inherited unchanged.
 */
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Models.RecentsServers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Core.Services.RecentsServers
{
    public class RecentMeshnetItem : RecentServer
    {
        public RecentMeshnetItem(IAppSettingsManager settings, IServer server, ServerDescription description)
            : base(settings, server, description)
        { }

        public override RecentType GetGroup()
        {
            return RecentType.MeshnetItem;
        }
    }
}
