/*
 * Reacts to a selected survey form by running it through the survey flow on the dispatcher, one
 * form at a time. Each run logs a dismissal or failure and then announces that the form closed.
 * Listeners therefore hear about the close whatever the outcome.
 */
using Microsoft.Extensions.Logging;
using BrareVan.Communication.InProcess;
using BrareVan.ErrorDrain.Types;
using BrareVan.Infrastructure.Logging.Extensions;
using BrareVan.LorbeRel.Common.Extensions;
using BrareVan.LorbeRel.Shell.Abstractions.Dispatchers;
using LorbeRel.Application.UIServices.SurveyEngine.Exceptions;
using LorbeRel.Core.Messages.SurveyEngine;
using LorbeRel.Core.Models.SurveyEngine;
using LorbeRel.Core.Concurrency;

namespace LorbeRel.Application.UIServices.SurveyEngine;

public sealed class SurveyPresenter(
    ISurveyFlow flow,
    IDispatcher dispatcher,
    IEventFacade eventFacade,
    ILogger<SurveyPresenter> logger
) : IEventHandler<SurveyFormSelected>
{
    private ISurveyFlow _flow = flow;
    private IDispatcher _dispatcher = dispatcher;
    private IEventFacade _eventFacade = eventFacade;
    private ILogger<SurveyPresenter> _logger = logger;

    private readonly AsyncLock _asyncLock = new();

    public Task Handle(SurveyFormSelected notification, CancellationToken cancellationToken)
    {
        // Returns at once because the form runs later via BeginInvoke. The publisher of
        // SurveyFormSelected does not wait for the survey to finish.
        _dispatcher.BeginInvoke(() => RunForm(notification.Form).SafeIgnore(_logger));

        return Task.CompletedTask;
    }

    private async Task RunForm(SurveyForm form)
    {
        // The lock is held until the method ends, so a second selected form waits until the first
        // has finished and its close event has been published. Passing CancellationToken.None
        // means the wait is never cancelled.
        using var _ = await _asyncLock.LockAsync(CancellationToken.None);

        try
        {
            await _flow.Run(form);
        }
        catch (OperationCanceledException)
        {
            _logger.LogInformation("Survey presenter form '{FormId}' was dismissed", form.Id);
        }
        catch (Exception ex)
        {
            var message = $"Survey presenter failed to show form '{form.Id}'";
            switch (ex)
            {
                case SurveyPresenterException:
                    _logger.LogErrorReport(ex, message);
                    break;
                default:
                    // Errors not already of the survey type are wrapped, so each report carries
                    // the survey feature tag. The trailing period goes only into the wrapped
                    // exception's message.
                    _logger.LogErrorReport(new SurveyPresenterException(message + ".", ex).StampStackTrace(), message);
                    break;
            }
        }

        // Reached after success, dismissal or a logged failure. It is published without a token,
        // so it cannot be cancelled.
        await _eventFacade.Publish(new SurveyFormClosed(form.Id), CancellationToken.None);
    }
}
