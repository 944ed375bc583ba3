/*
 * Empty screen used as the IP info panel for this state.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.DashboardOld.VPN.IPInfoStates
{
    public class UnknownIpInfoViewModel : Screen
    {
        public UnknownIpInfoViewModel()
        {
        }
    }
}
