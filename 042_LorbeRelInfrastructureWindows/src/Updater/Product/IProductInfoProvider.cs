using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Windows.Updater.Product;

/// <summary>
/// What the app tells the update service about itself.
/// </summary>
public interface IProductInfoProvider
{
    string Name { get; }

    string AppVersion { get; }

    string GetUpdateChannel();

    Task<bool> IsSilentBackgroundUpdateEnabled();
}
