/*
 * Contract answering asynchronously whether the machine currently has internet connectivity.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Network;

public interface IProbingInternetConnectivityService
{
    Task<bool> IsConnectedToInternet();
}
