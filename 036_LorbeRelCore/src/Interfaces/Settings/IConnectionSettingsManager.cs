/*
 * Sets post-quantum cryptography on or off and triggers a related check.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IConnectionSettingsManager
{
    Task SetPostQuantumCryptographyEnabled(bool postQuantumCryptographyEnabled);

    Task TriggerPostQuantumFcCheck();
}
