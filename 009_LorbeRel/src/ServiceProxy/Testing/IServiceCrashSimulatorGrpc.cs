/*
 * Asynchronous call that asks the service to simulate a crash, for testing.
 */
using System.Threading.Tasks;

namespace LorbeRel.ServiceProxy.Testing
{
    public interface IServiceCrashSimulatorGrpc
    {
        Task SimulateServiceCrash();
    }
}
