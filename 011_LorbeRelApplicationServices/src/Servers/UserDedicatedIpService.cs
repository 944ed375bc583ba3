/*
 * Exposes the user's dedicated IP information by passing the provider's properties straight
 * through, and picks a server to connect to from the server store.
 */
using System.Linq;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.DedicatedIp;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using LorbeRel.Core.Interfaces.Servers;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Services.Servers
{
    public class UserDedicatedIpService : IUserDedicatedIpService
    {
        private readonly IUserDedicatedIpProvider _userDedicatedIpProvider;
        private readonly IServerStore _serverStore;

        public UserDedicatedIpService(IUserDedicatedIpProvider userDedicatedIpProvider, IServerStore serverStore)
        {
            _userDedicatedIpProvider = userDedicatedIpProvider;
            _serverStore = serverStore;
        }

        /// <summary>
        /// These flags come from the provider unchanged, so any consistency between them is up to
        /// the provider.
        /// </summary>
        public bool UserHasDedicatedIps => _userDedicatedIpProvider.UserHasDedicatedIps;

        public bool UserHasOneDedicatedIp => _userDedicatedIpProvider.UserHasOneDedicatedIp;

        public bool UserHasMultipleDedicatedIps => _userDedicatedIpProvider.UserHasMultipleDedicatedIps;

        public DedicatedIPServer[] UserDedicatedIpServers => _userDedicatedIpProvider.UserDedicatedIpServers;
        
        public async Task<ServerDescription> GetConnectableDedicatedIpServer()
        {
            var userServers = await _serverStore.GetUserBoughtDedicatedIpServers();
            // This takes the first of the user's bought dedicated IP servers in the store's order,
            // or the type's default when there are none.
            return userServers.FirstOrDefault();
        }
    }
}
