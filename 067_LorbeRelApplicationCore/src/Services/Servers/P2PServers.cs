/*
 * Represents the P2P category as a best-server group with a translated name. It has no child
 * groups, so Groups always yields an empty array.
 */
using System.Threading.Tasks;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.Services.Servers
{
    public class P2PServers : BestServerGroup, ICategoryServerGroup
    {
        public P2PServers(IServerPicker serverPicker)
            : base(serverPicker, ServerGroup.P2P)
        {
        }

        public override string Name => ServerGroup.P2P.GetTranslation();

        public override async Task<IServerGroup[]> Groups()
        {
            return await Task.FromResult(new IServerGroup[0]);
        }
    }
}
