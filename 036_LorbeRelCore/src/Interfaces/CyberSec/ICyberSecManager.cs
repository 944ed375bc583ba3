/*
 * Tells whether the cyber-security feature is on and tries to switch it on or off, with each
 * attempt returning a bool result.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.CyberSec;

public interface ICyberSecManager
{
    bool IsEnabled { get; }

    Task<bool> TryEnable();

    Task<bool> TryDisable();
}
