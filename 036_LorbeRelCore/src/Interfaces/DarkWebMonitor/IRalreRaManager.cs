using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.DarkWebMonitor;

/// <summary>
/// The installed flag passed to OpenRalreRaUrl lets the caller pick which URL to open.
/// </summary>
public interface IRalreRaManager
{
    Task OpenRalreRaUrl(bool isRalreRaInstalled);

    bool IsRalreRaInstalled();
}
