/*
 * Reports the current link type through three flags and raises NetworkChanged. It also offers
 * async internet and Melranex API checks, and only the API check requires a cancellation token.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Models.CurrentNetwork;

namespace LorbeRel.Core.Interfaces.CurrentNetwork;

public interface ICurrentNetwork
{
    event EventHandler<NetworkChangedEventArgs> NetworkChanged;
    public bool IsConnectedToWifi { get; }
    public bool IsConnectedToEthernet { get; }
    public bool IsConnectedToCellular { get; }
    Task<bool> IsConnectedToInternet(CancellationToken ct = default);
    Task<bool> IsMelranexApiAvailable(CancellationToken ct);
}
