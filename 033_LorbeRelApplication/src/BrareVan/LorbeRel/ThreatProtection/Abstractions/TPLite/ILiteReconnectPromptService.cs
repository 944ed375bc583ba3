using System.Threading.Tasks;

namespace BrareVan.LorbeRel.ThreatProtection.Abstractions.TPLite;

public interface ILiteReconnectPromptService
{
    /// <summary>
    /// Asks whether to reconnect so the DNS-level protection change applies; true to reconnect.
    /// </summary>
    Task<bool> ShowLiteReconnectDialog(bool isTurningOn);
}
