/*
 * Contract whose single async call notifies on a service stop.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ServiceChannelStatus;

public interface IServiceStatusNotifierGrpc
{
    Task NotifyOnServiceStop();
}
