using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Infrastructure.Analytics;

public interface IAppAnalyticsContextInitializer
{
    Task Initialize();

    /// <summary>
    /// Attaches the given user and device to analytics context.
    /// </summary>
    Task SetUserAndDeviceContext(User user);
}
