using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Users.Contracts.DedicatedIP;
using LorbeRel.Core.Models.Servers;

namespace LorbeRel.Application.Services.Servers
{
    /// <summary>Service that works with dedicated IP servers.</summary>
    public interface IUserDedicatedIpService
    {
        /// <summary>
        /// Method returns a completed task with dedicated IP server that has an ovpn certificate.
        /// If user does not have dedicated IP servers, returns task with default <see cref="ServerDescription"/>
        /// </summary>
        /// <returns>Returns completed task with dedicated IP server that has an ovpn certificate</returns>
        Task<ServerDescription> GetConnectableDedicatedIpServer();

        /// <summary>Returns true if user has at least one dedicated IP server</summary>
        bool UserHasDedicatedIps { get; }

        /// <summary>Returns true if user has only one dedicated IP server</summary>
        bool UserHasOneDedicatedIp { get; }

        /// <summary>Returns true if user has more than one dedicated IP server</summary>
        bool UserHasMultipleDedicatedIps { get; }

        /// <summary>Returns array of <see cref="DedicatedIPServer"/></summary>
        DedicatedIPServer[] UserDedicatedIpServers { get; }
    }
}
