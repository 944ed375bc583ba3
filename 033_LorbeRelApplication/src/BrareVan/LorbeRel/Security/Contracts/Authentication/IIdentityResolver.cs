using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.Authentication;

/// <summary>
/// Opens the web sign-in or sign-up page for the user.
/// </summary>
public interface IIdentityResolver
{
    Task ResolveLogin();

    Task ResolveRegister();
}
