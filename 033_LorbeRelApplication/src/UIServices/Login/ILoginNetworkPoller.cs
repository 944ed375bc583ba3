/*
 * Declares a network poller for the login flow with start and stop controls.
 */
using LorbeRel.Core.Concurrency;
using LorbeRel.Application.UIServices.Shell.Startup;

namespace LorbeRel.Application.UIServices.Login
{
    public interface ILoginNetworkPoller
    {
        void Start();
        void Stop();
    }
}
