using System;
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Application.Core.Errors;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces;
using LorbeRel.Resources.Properties;
using Task = System.Threading.Tasks.Task;

namespace LorbeRel.Application
{
    /// <summary>
    /// Wraps the Caliburn.Micro event aggregator; the parameterless constructor gives an instance a
    /// private aggregator that no other instance shares.
    /// </summary>
    public class EventFacade : IEventFacade
    {
        private readonly IEventAggregator _eventAggregator;

        public EventFacade()
            : this(new EventAggregator())
        {
        }

        public EventFacade(IEventAggregator eventAggregator)
        {
            _eventAggregator = eventAggregator;
        }

        public virtual void Publish(object message)
        {
            _eventAggregator.PublishOnUIThread(message);
        }

        /// <summary>
        /// ContextIdle queues the publish behind pending input and render work; the returned task
        /// completes once the publish has run.
        /// </summary>
        public async Task PublishOnDispatcher(object message)
        {
            await System.Windows.Application.Current.Dispatcher.InvokeAsync(
                () => Publish(message),
                System.Windows.Threading.DispatcherPriority.ContextIdle
            );
        }

        public async Task PublishOnDisconnectError(Func<Task> action)
        {
            await PublishError<ErrorMessage>(
                action: action,
                message: ex => new ErrorMessage(ex));
        }

        public async Task PublishOnConnectionError(Func<Task> action)
        {
            await PublishError<ConnectionErrorMessage>(
                action: action,
                message: FormatConnectionErrorMessage
            );
        }

        /// <summary>
        /// Only core and cancellation exceptions are turned into messages; any other exception
        /// propagates to the caller unchanged.
        /// </summary>
        private async Task PublishError<TMessage>(Func<Task> action, Func<Exception, TMessage> message)
        {
            try
            {
                await action();
            }
            catch (Exception e) when (e is LorbeRelCoreException || e is OperationCanceledException)
            {
                _eventAggregator.PublishOnUIThread(message(e));
            }
        }

        /// <summary>
        /// The default branch is reachable only if PublishError's filter is widened without adding
        /// a case here.
        /// </summary>
        private static ConnectionErrorMessage FormatConnectionErrorMessage(Exception exception)
        {
            switch (exception)
            {
                case LorbeRelCoreException ex:
                    return new ConnectionErrorMessage(ex.Message);

                case OperationCanceledException _:
                    // Cancellation is reported as a timeout.
                    return new ConnectionErrorMessage(Translations.ConnectionTimedOutWithDotText);

                default:
                    throw new NotSupportedException();
            }
        }
    }
}
