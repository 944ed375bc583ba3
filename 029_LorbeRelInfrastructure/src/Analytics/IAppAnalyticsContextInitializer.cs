using System.Collections.Generic;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Infrastructure.Analytics;

public interface IAppAnalyticsContextInitializer
{
    /// <summary>
    /// Initializes every analytics context source; each source that failed comes back as one
    /// entry, the others are not stopped by it.
    /// </summary>
    Task<IReadOnlyList<AnalyticsContextException>> Initialize();

    /// <summary>
    /// Applies a sign-in or sign-out to every context source; failures as in Initialize.
    /// </summary>
    Task<IReadOnlyList<AnalyticsContextException>> OnUserChanged(bool isLoggedIn);

    /// <summary>
    /// Attaches the given user and device to analytics context.
    /// </summary>
    Task SetUserAndDeviceContext(User user);
}
