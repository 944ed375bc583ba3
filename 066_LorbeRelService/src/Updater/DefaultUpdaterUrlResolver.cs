using LorbeRel.Core.Interfaces.Updates;
using LorbeRel.Core.Updates;

namespace LorbeRel.Service.Updater;

/// <summary>
/// The service has no startup arguments to take an update address from, so it always gives the
/// default feed address.
/// </summary>
public class DefaultUpdaterUrlResolver : IUpdateUrlResolver
{
    public string Resolve() => UpdateUrlResolver.DefaultUrl;
}
