/*
 * Reads the incoming-connections block flag synchronously, then sets it and reapplies stored state
 * asynchronously.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IAllowIncomingConnectionsSettingsManager
{
    bool GetAllowIncomingConnectionsBlockStatus();
    Task SetAllowIncomingConnectionsBlock(bool enable);
    Task ApplyAllowIncomingConnectionBlockSettingsState();
}
