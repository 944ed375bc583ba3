/*
 * Internal contract for states that load IP and ISP information asynchronously and can be
 * cancelled.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.Dashboard.Connection.States
{
    internal interface ICarryIpIspInfo
    {
        Task LoadIpIspInfo(CancellationToken cancellationToken);
    }
}
