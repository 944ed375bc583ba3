/*
 * An empty Caliburn.Micro screen that adds no state or behavior.
 */
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Dashboard.VPN.IPInfoStates
{
    public class UnknownIpInfoViewModel : Screen
    {
    }
}
