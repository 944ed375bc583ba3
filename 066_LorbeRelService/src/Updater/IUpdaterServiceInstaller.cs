using System.Threading.Tasks;

namespace LorbeRel.Service.Updater;

/// <summary>
/// Installs the updater service when it is missing.
/// </summary>
public interface IUpdaterServiceInstaller
{
    Task Install();
}
