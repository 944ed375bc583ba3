/*
 * Sends the new user's id to the background service through the service settings manager whenever
 * the user changes. Any failure of that call is not caught here and reaches the caller of
 * OnUserChanged.
 */
using Microsoft.Extensions.Logging;
using BrareVan.LorbeRel.Security.Contracts.Models.Authentication;
using LorbeRel.Core.Models.Authentication;
using BrareVan.LorbeRel.Security.Contracts.Startup;
using LorbeRel.Core.Interfaces.Settings;
using LorbeRel.Core.Interfaces.Startup;

namespace LorbeRel.Application.Services.Resiliency;

public sealed class ServiceUserChangedHandler : IOnUserChange
{
    private readonly IServiceSettingsManager _serviceSettingsManager;
    private readonly ILogger _logger;

    public ServiceUserChangedHandler(IServiceSettingsManager serviceSettingsManager, ILogger<ServiceUserChangedHandler> logger)
    {
        _serviceSettingsManager = serviceSettingsManager;
        _logger = logger;
    }

    public async Task OnUserChanged(User user, CancellationToken cancellationToken)
    {
        _logger.LogInformation("Updating userId to service");
        await _serviceSettingsManager.SetUserId(user.Id);
    }
}
