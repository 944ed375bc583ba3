/*
 * Reads the local network block flag synchronously, sets it, and reapplies stored settings.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings;

public interface ILocalNetworkBlockSettingsManager
{
    bool GetLocalNetworkBlockStatus();
    Task SetLocalNetworkBlock(bool enable);
    Task ApplyStoredSettings();
}
