using System.Threading.Tasks;
using Melranex.Communication.UpdateService.Interfaces;

namespace LorbeRel.Infrastructure.Windows.Updater.Product;

/// <summary>
/// Registers the app with the update service on a freshly opened connection.
/// </summary>
public interface IProductRegistrator
{
    Task Register(IUpdateServiceIpcClient client);
}
