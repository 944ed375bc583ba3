using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IAutoConnectProtocolPromptService
{
    /// <summary>
    /// Asks whether auto-connect may switch protocol; true when the user agrees.
    /// </summary>
    Task<bool> ShowAutoConnectProtocolDialog();
}
