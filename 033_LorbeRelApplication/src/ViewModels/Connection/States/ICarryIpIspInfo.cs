/*
 * Same contract as the dashboard ICarryIpIspInfo, declared separately for connection states in
 * this namespace.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.ViewModels.Connection.States
{
    internal interface ICarryIpIspInfo
    {
        Task LoadIpIspInfo(bool silently, CancellationToken cancellationToken);
    }
}
