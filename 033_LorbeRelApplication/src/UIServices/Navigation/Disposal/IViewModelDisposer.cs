/*
 * A contract that receives a ViewModelResolveResult to keep for later disposal.
 */
using LorbeRel.Application.UIServices.Navigation.Resolver;
using LorbeRel.Application.ViewModels.Shell.ModularZones;

namespace LorbeRel.Application.UIServices.Navigation.Disposal;

internal interface IViewModelDisposer
{
    void SaveForDisposal(ViewModelResolveResult viewModelResolveResult);
}
