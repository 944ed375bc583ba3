/*
 * Shows view models as windows; ShowDialogAsync yields a nullable bool, and WindowShown carries
 * WindowShownEventArgs to subscribers.
 */
using System;
using System.Threading.Tasks;
using LorbeRel.Core.Models.Application;

namespace LorbeRel.Core.Interfaces.Application;

public interface IAppWindowManager
{
    Task ShowAsync<TViewModel>(TViewModel viewModel, bool shouldShowOverlay = true);

    Task<bool?> ShowDialogAsync<TViewModel>(TViewModel viewModel);

    event EventHandler<WindowShownEventArgs> WindowShown;
}
