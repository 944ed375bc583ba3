/*
 * Handles the ShowFileSharingMainWindow UI event by asking the injected navigator to switch the
 * main window to the tab at the "fileSharing" navigation URI.
 */
using System.Threading;
using System.Threading.Tasks;
using MediatR;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation;
using LorbeRel.Core.Messages.FileSharing;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Navigation.Uri;

namespace LorbeRel.Application.Handlers.Meshnet;

public class FileSharingNavigationHandler : IUiEventHandler<ShowFileSharingMainWindow>
{
	private readonly INavigator _navigator;

	public FileSharingNavigationHandler(INavigator navigator)
	{
		_navigator = navigator;
	}

	public async Task Handle(ShowFileSharingMainWindow message, CancellationToken ct)
	{
		// The string is converted to NavigationUri by an explicit cast, and the cancellation token
		// is passed by reference, as the extension method's signature requires.
		await _navigator.NavigateToMainTab((NavigationUri)"fileSharing", ref ct);
	}
}
