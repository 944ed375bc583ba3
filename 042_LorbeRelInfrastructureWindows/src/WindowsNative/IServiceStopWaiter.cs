/*
 * Contract for awaiting the stop of a service named by string.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Windows.WindowsNative
{
    public interface IServiceStopWaiter
    {
        Task WaitForServiceToStop(string serviceName);
    }
}
