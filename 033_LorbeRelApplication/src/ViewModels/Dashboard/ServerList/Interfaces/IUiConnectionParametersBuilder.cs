/*
 * Contract that builds UI connect parameters asynchronously from a connection target. T is
 * contravariant, so a builder for a base target type also accepts derived targets.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Models.UiStates;
using IConnectionTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IConnectionTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces
{
    public interface IUiConnectionParametersBuilder<in T>
        where T : IConnectionTarget
    {
        Task<UiConnectParameters> Build(T target);
    }
}
