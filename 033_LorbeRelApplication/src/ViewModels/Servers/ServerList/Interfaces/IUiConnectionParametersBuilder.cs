/*
 * Contravariant in T. Build with only a source may yield null, while Build with a target is typed
 * to return non-null parameters.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.UiStates;

namespace LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces;

public interface IUiConnectionParametersBuilder<in T> where T : IConnectionTarget
{
    Task<UiConnectParameters?> Build(ConnectionSource source);

    Task<UiConnectParameters> Build(T target, ConnectionSource source, bool isSearch);
}
