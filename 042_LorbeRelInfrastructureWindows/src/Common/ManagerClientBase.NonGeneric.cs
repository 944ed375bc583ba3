/*
 * Runs remote manager calls so that they never throw to the caller. SafeExecuteTask awaits the
 * given action. Connection-type failures are written to the log with the runtime class name and
 * the action's method name, but not the exception details. Any other exception is passed to the
 * crash reporter.
 */
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Logging;
using LorbeRel.Logging.Abstractions;
using System;
using System.ServiceModel;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Windows.Common
{
    public class ManagerClientBase
    {
        protected readonly ICrashReporting CrashReporter;
        protected readonly ILog Log = LogProvider.GetCurrentClassLogger();

        public ManagerClientBase(ICrashReporting crashReporter)
        {
            CrashReporter = crashReporter;
        }

        /// <summary>
        /// Neither catch rethrows, so the returned task completes normally even when the call
        /// fails. EndpointNotFoundException derives from CommunicationException, so the filter
        /// would match it either way.
        /// </summary>
        protected async Task SafeExecuteTask(Func<Task> action)
        {
            try
            {
                await action.Invoke();
            }
            catch (Exception exception) when (exception is EndpointNotFoundException
                                                                || exception is TimeoutException
                                                                || exception is MelranexClientGrpcException
                                                                || exception is CommunicationException)
            {
                Log.Error($"{GetType().Name} error while executing {action.Method.Name}");
            }
            catch (Exception e)
            {
                CrashReporter.SendException(e);
            }
        }
    }
}
