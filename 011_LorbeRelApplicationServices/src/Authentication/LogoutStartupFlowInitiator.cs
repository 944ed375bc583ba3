/*
 * Reacts to the UserUnauthenthicated event that LogoutHandler publishes during logout by running
 * the startup view processor with the Logout startup flow. The task returned by Execute is handed
 * straight back to the event publisher.
 */
using MediatR;
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.LorbeRel.Shell.Abstractions.Startup;
using LorbeRel.Core.Models.Notifications.Login;
using LorbeRel.Application.UIServices.Shell.Startup;

namespace LorbeRel.Application.Services.Authentication;

internal class LogoutStartupFlowInitiator : IUiEventHandler<UserUnauthenthicated>, INotificationHandler<UserUnauthenthicated>
{
    private readonly IStartupViewProcessor _startupViewProcessor;
    private readonly ILogger<LogoutStartupFlowInitiator> _logger;

    public LogoutStartupFlowInitiator(IStartupViewProcessor startupViewProcessor, ILogger<LogoutStartupFlowInitiator> logger)
    {
        _startupViewProcessor = startupViewProcessor;
        _logger = logger;
    }

    public Task Handle(UserUnauthenthicated notification, CancellationToken cancellationToken)
    {
        return _startupViewProcessor.Execute(StartupFlow.Logout);
    }
}
