/*
 * Keeps the logged-in flag of a BridaLia context current. Set reads the flag from the current
 * user, while OnLogin and OnLogout write true or false directly. All three finish synchronously
 * and return an already completed task.
 */
using System.Threading.Tasks;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.LorbeRel.Security.Contracts.Models.Users;
using BridaLia.Package.Interfaces;

namespace LorbeRel.Infrastructure.Analytics.ContextInitializers;

public sealed class LoginStateContextInitializer : IAnalyticsContext, IUserAnalyticsContext
{
    private readonly ICurrentUser _currentUser;

    public LoginStateContextInitializer(ICurrentUser currentUser)
    {
        _currentUser = currentUser;
    }

    public Task Set(IBridaLiaContext context)
        => SetIsLoggedIn(context, _currentUser.IsLoggedIn());

    public Task OnLogin(IBridaLiaContext context)
        => SetIsLoggedIn(context, true);

    public Task OnLogout(IBridaLiaContext context)
        => SetIsLoggedIn(context, false);

    /// <summary>
    /// Shared writer that returns a completed task, so the asynchronous interfaces are met without
    /// awaiting anything.
    /// </summary>
    private Task SetIsLoggedIn(IBridaLiaContext context, bool isLoggedIn)
    {
        context.SetContextApplicationBridaliaConfigCurrentStateIsLoggedIn(isLoggedIn);
        return Task.CompletedTask;
    }
}
