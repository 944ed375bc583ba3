using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Windows.Updater.Product;

/// <summary>
/// Name, version and update channel of the app, as the updater service is told them.
/// </summary>
public interface IProductInfoProvider
{
    string Name { get; }

    string AppVersion { get; }

    string GetUpdateChannel();

    Task<bool> IsSilentBackgroundUpdateEnabled();
}
