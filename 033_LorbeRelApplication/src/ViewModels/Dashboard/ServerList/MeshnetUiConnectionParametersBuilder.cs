using LorbeRel.Application.ViewModels.Dashboard.ServerList.Interfaces;

namespace LorbeRel.Application.ViewModels.Dashboard.ServerList;

public partial class MeshnetUiConnectionParametersBuilder : IUiConnectionParametersBuilder<IMeshnetTarget>
{
}
