/*
 * Logs each ErrorMessage it receives at error level, together with the wrapped exception. It
 * receives nothing until Start subscribes it to the event facade.
 */
using Caliburn.Micro;
using System.Threading;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Logging;
using ILog = LorbeRel.Logging.Abstractions.ILog;

namespace LorbeRel.Application.Core.Errors;

public class ErrorsObserver : IHandle<ErrorMessage>
{
    private readonly IEventFacade _eventFacade;
    private readonly ILog _log = LogProvider.GetCurrentClassLogger();
    
    public ErrorsObserver(IEventFacade eventFacade)
    {
        _eventFacade = eventFacade;
    }

    public async Task HandleAsync(ErrorMessage message, CancellationToken cancellationToken = new())
    {
       _log.Error("Something went wrong", message.Exception);
       await Task.CompletedTask;
    }

    /// <summary>
    /// Must be called before any errors are observed, because the constructor does not subscribe.
    /// </summary>
    public void Start()
    {
        _eventFacade.Subscribe(this);
    }
}
