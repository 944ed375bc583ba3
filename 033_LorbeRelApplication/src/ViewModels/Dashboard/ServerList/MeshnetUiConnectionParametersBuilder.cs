using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;
using IMeshnetTarget = LorbeRel.Application.ViewModels.Servers.ServerList.Interfaces.IMeshnetTarget;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList;

public partial class MeshnetUiConnectionParametersBuilder : IUiConnectionParametersBuilder<IMeshnetTarget>
{
}
