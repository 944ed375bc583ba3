/*
 * Shows prompts about staying connected when the app closes and exposes the disconnect prompt
 * status; each prompt call returns a tuple whose first item tells whether a prompt was actually
 * active.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Contracts.Models.Navigation;
using LorbeRel.Core.Enums;

namespace LorbeRel.Core.Interfaces.StayConnectedToVpn;

public interface IStayConnectedToVpnPromptService
{
    UserPromptStatus DisconnectPromptStatus { get; }

    Task<(bool IsActivePrompt, StayConnectedToVpnDialogResult Result)> TryShowStayConnectedToVpnDialog();

    /// <summary>
    /// ExitFromApp is a nullable bool, so callers must handle three outcomes.
    /// </summary>
    Task<(bool IsActivePrompt, bool? ExitFromApp)> TryShowExitNodeConnectedConfirmation(string exitNodeName);

    Task NavigateToClose();
}
