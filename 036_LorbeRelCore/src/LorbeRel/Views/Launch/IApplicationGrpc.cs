/*
 * Asynchronous calls that pass arguments to a running instance, read its process id and admin
 * state, and shut down by pid.
 */
using System.Threading.Tasks;

namespace LorbeRel.Views.Launch;
public interface IApplicationGrpc
{
    Task InvokeRunningInstance(string[] args);

    Task<int> GetPid();

    Task<bool> IsAdmin();

    Task Shutdown(int pid);
}
