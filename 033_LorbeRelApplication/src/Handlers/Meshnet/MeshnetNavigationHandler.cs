/*
 * Handles the ShowMeshnetMainWindow UI event by asking the injected navigator to switch the main
 * tab to the "meshnet" route.
 */
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Core.Messages.Meshnet;

namespace LorbeRel.Application.Handlers.Meshnet;

public class MeshnetNavigationHandler : IUiEventHandler<ShowMeshnetMainWindow>
{
    private readonly INavigator _navigator;

    public MeshnetNavigationHandler(INavigator navigator)
    {
        _navigator = navigator;
    }

    public async Task Handle(ShowMeshnetMainWindow message, CancellationToken cancellationToken)
    {
        // The string is cast to NavigationUri, and the cancellation token is passed by ref to the
        // navigation extension.
        await _navigator.NavigateToMainTab((NavigationUri)"meshnet", ref cancellationToken);
    }
}
