using System;
using System.Threading.Tasks;
using DraviRel.Telio.Entities.Commands;
using DraviRel.Telio.Results;

namespace DraviRel.Telio.Common
{
    public interface INetworkManagement
    {
        /// <summary>
        ///     Set desired IP address and subnet mask on the specified device.
        /// </summary>
        /// <param name="deviceName">Device name</param>
        /// <param name="ipAddress">IP address</param>
        /// <param name="subnetMask">Subnet mask</param>
        /// <returns>Result indicating success or failure of the setting the IP address.</returns>
        Task<ErrorMessage[]> SetIpWithFallback(int deviceName, string ipAddress, string subnetMask);

        /// <summary>
        ///     Set Dns addresses for specified interface. If first Dns address can't be
        ///     set, fallback will be used.
        /// </summary>
        /// <param name="deviceIndex">Device index</param>
        /// <param name="dnsAddresses">Dns addresses</param>
        /// <returns>Result indicating success or failure of the setting the Dns addresses.</returns>
        Task<ErrorMessage[]> SetDnsWithFallbacks(int deviceIndex, params string[] dnsAddresses);

        /// <summary>
        ///     Set route to host, network, or default gateway.
        /// </summary>
        /// <param name="sourceIps">
        ///     Destination. Network address, IP address, or 0.0.0.0 for default route.
        /// </param>
        /// <param name="gatewayIp">Gateway IP address</param>
        /// <param name="netMask">Subnet mask</param>
        Task<Result<CommandRunnerResult>> SetRoute(string sourceIps, string gatewayIp, string netMask);

        /// <summary>
        ///     Add Ip Route
        /// </summary>
        Task<Result<CommandRunnerResult>> SetRoute(string sourceIps, string gatewayIp, string netMask, string interfaceIndex);

        /// <summary>
        ///     Clear specific client route
        /// </summary>
        /// <param name="destinationIp">
        ///     Destination. Ip address address, or 0.0.0.0 for default route.
        /// </param>
        /// <param name="gatewayIp">Gateway IP address</param>
        /// <param name="netMask">Subnet mask</param>
        /// <param name="interfaceIndex">Interface Index</param>
        /// <returns> Result indicating the outcome of clearing network route </returns>
        Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp, string gatewayIp, string netMask, string interfaceIndex);

        /// <summary>
        ///     Clear specific client route
        /// </summary>
        /// <param name="destinationIp">
        ///     Destination. Ip address address, or 0.0.0.0 for default route.
        /// </param>
        /// <param name="gatewayIp">Gateway IP address</param>
        /// <param name="netMask">Subnet mask</param>
        /// <returns>Result indicating the outcome of clearing network route</returns>
        Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp, string gatewayIp, string netMask);

        /// <summary>
        ///     Clear specific client route
        /// </summary>
        /// <param name="destinationIp">
        ///     Destination. Ip address address, or 0.0.0.0 for default route.
        /// </param>
        /// <returns>Result indicating the outcome of clearing network route</returns>
        Task<Result<CommandRunnerResult>> ClearRoute(string destinationIp);

        /// <summary>
        ///     Clears the Ip addresses for dns servers assigned to the interface.
        /// </summary>
        /// <param name="deviceId">The device identifier.</param>
        /// <returns>Result indicating the outcome of clearing the dns servers.</returns>
        Task<Result<CommandRunnerResult>> ClearDns(int deviceId);

        /// <summary>
        ///     Creates new static routes on the interface in routing table
        ///     Route are issued separetly for each iP
        /// </summary>
        /// <param name="clientIps">Server client CIDR ips</param>
        /// <param name="gatewayIp"> Gateway IP address </param>
        /// <param name="netMask">Net mask</param>
        /// <returns> Result indicating success or failure on adding routes into interface routing table </returns>
        Task<Result<CommandRunnerResult>> SetClientsRoutes(string[] clientIps, string gatewayIp, string netMask);

        /// <summary>
        ///     Clear a route on the interface interface in routing table
        ///     Route are issued separetly for each iP
        /// </summary>
        /// <param name="clientIps">Server client CIDR ips</param>
        /// <param name="gatewayIp"> Gateway IP address </param>
        /// <param name="netMask">Net mask</param>
        /// <returns> Result indicating success or failure on clearing routes from interface routing table </returns>
        Task<Result<CommandRunnerResult>> ClearClientsRoutes(string[] clientIps, string gatewayIp, string netMask);

        /// <summary>
        ///     Deletes the routes to a destination network that go through the named interface
        /// </summary>
        /// <param name="destinationIp">Destination network address</param>
        /// <param name="netMask">Net mask of the destination</param>
        /// <param name="interfaceName">Name of the interface the routes use</param>
        Task<Result<CommandRunnerResult>> DeleteRoutesFromInterface(string destinationIp, string netMask, string interfaceName);
    }
}
