using System.Collections.Generic;
using System.Linq;
using LorbeRel.Application.UIServices.Navigation.Resolver;

namespace LorbeRel.Application.UIServices.Navigation.Disposal;

/// <summary>
/// Keeps the resolved view models that own a lifetime scope, and disposes those no longer active
/// each time another one is saved, so screens navigated away from are released.
/// </summary>
internal class ViewModelDisposer : IViewModelDisposer
{
    private readonly List<ViewModelResolveResult> _saved = [];
    private readonly object _lock = new();

    public void SaveForDisposal(ViewModelResolveResult viewModelResolveResult)
    {
        List<ViewModelResolveResult> released;
        lock (_lock)
        {
            released = _saved.Where(r => r != viewModelResolveResult && !r.ViewModel.IsActive).ToList();
            foreach (var result in released)
            {
                _saved.Remove(result);
            }

            // A shared (container-owned) view model is never disposed here.
            if (viewModelResolveResult.Owner != null && !_saved.Contains(viewModelResolveResult))
            {
                _saved.Add(viewModelResolveResult);
            }
        }

        foreach (var result in released)
        {
            result.Dispose();
        }
    }
}
