using System.Threading.Tasks;
using BridaLia.Package.Interfaces;

namespace BrareVan.FendaTo.BridaLia.Interfaces;

/// <summary>
/// A part of the app whose analytics context fields change when the user signs in or out.
/// </summary>
public interface IUserAnalyticsContext
{
    Task OnLogin(IBridaLiaContext context);

    Task OnLogout(IBridaLiaContext context);
}
