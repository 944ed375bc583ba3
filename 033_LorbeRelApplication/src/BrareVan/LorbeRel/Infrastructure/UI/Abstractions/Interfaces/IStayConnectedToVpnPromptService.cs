using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Interfaces;

/// <summary>
/// Asks whether the VPN stays connected when the app closes.
/// </summary>
public interface IStayConnectedToVpnPromptService
{
    Task<bool> ShowStayConnectedToVpnDialog();

    Task<bool> ConfirmCloseDuringSystemScan(bool isVpnConnected);

    Task NavigateToClose();
}
