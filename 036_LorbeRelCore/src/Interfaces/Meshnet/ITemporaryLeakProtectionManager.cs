/*
 * Contract with one async call that enables temporary leak protection.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Meshnet;

public interface ITemporaryLeakProtectionManager
{
    Task EnableTemporaryLeakProtection();
}
