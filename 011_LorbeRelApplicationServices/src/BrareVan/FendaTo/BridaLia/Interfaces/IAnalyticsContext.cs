using System.Threading.Tasks;
using BridaLia.Package.Interfaces;

namespace BrareVan.FendaTo.BridaLia.Interfaces;

/// <summary>
/// A part of the app that writes its own fields into the analytics context.
/// </summary>
public interface IAnalyticsContext
{
    Task Set(IBridaLiaContext context);
}
