using Caliburn.Micro;

namespace LorbeRel.Application.UIServices.Navigation.ViewModel;

/// <summary>
/// A contract that creates a Caliburn.Micro Screen for a given name.
/// </summary>
internal interface IViewModelInstanceCreator
{
    Screen CreateInstance(string name);
}
