using LorbeRel.Service.Contracts.Models;
using System.Threading.Tasks;

namespace LorbeRel.Service.Contracts.Interfaces.InternetKillSwitch
{
    /// <summary>
    /// Applies internet kill switch settings and can suspend them temporarily.
    /// </summary>
    public interface IInternetKillSwitchSettingsManager
    {
        Task SetInternetKillSwitch(InternetKillSwitchSettings settings);

        /// <summary>
        /// Used for temporarily pausing the NDivert layer 4 filters at last.
        /// </summary>
        Task PauseKillSwitch();

        /// <summary>
        /// Reinstall the NDivert layer 4 filters at last.
        /// </summary>
        Task UnpauseKillSwitch();
    }
}
