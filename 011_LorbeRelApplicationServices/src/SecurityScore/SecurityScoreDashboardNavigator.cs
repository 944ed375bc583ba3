using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Application.UIServices.Navigation;
using LorbeRel.Application.ViewModels.SecurityScore;
using LorbeRel.Core.Interfaces.Messaging;
using LorbeRel.Core.Messages.SecurityScore;

namespace LorbeRel.Application.Services.SecurityScore;

/// <summary>
/// Shows the security score dashboard when the main window is asked for the security score tab.
/// </summary>
public class SecurityScoreDashboardNavigator : IUiEventHandler<DisplaySecurityScoreTabMessage>
{
    private readonly INavigationService _navigationService;

    public SecurityScoreDashboardNavigator(INavigationService navigationService)
    {
        _navigationService = navigationService;
    }

    public Task Handle(DisplaySecurityScoreTabMessage message, CancellationToken cancellationToken) =>
        _navigationService.NavigateTo(nameof(SecurityScoreDashboardViewModel));
}
