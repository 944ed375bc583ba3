/*
 * Wrappers that await a service call and never let its exception escape. Expected transport
 * failures (endpoint not found, timeout, communication errors and, for gRPC, the Melranex client
 * exception) are logged with the class and method name. Any other exception is sent to the crash
 * reporter. Value-returning variants then return the caller's default value. Variants that take a
 * SafeChannel close it in a finally block, so the channel is closed after success as well as
 * failure.
 */
using System;
using System.ServiceModel;
using System.Threading.Tasks;
using Melranex.Communication.Ipc.Annotations;
using LorbeRel.Core.Abstract.Log.Logging;
using LorbeRel.Core.Interfaces.ErrorHandling;
using Liberation.ServiceModel.Client;

namespace LorbeRel.Infrastructure.Windows.Common
{
    public class ManagerClientBase<TProxy> where TProxy : class
    {
        protected readonly ILog Log = LogProvider.GetCurrentClassLogger();
        protected readonly ICrashReporting CrashReporter;

        public ManagerClientBase(ICrashReporting crashReporter)
        {
            CrashReporter = crashReporter;
        }

        /// <summary>
        /// The exception is swallowed in both branches, so callers cannot tell a failed call from a
        /// successful one.
        /// </summary>
        protected async Task SafeExecute(Func<Task> action, SafeChannel<TProxy> channel)
        {
            try
            {
                await action();
            }
            catch (Exception e)
            {
                if (e is EndpointNotFoundException || e is TimeoutException || e is CommunicationException)
                {
                    Log.Error(GetType().Name + " error while executing " + action.Method.Name);
                    return;
                }

                CrashReporter.SendException(e);
            }
            finally
            {
                await channel.CloseAsync();
            }
        }

        /// <summary>
        /// Unlike SafeExecuteTask, only the Melranex gRPC exception counts as expected here; a
        /// timeout or communication exception goes to the crash reporter.
        /// </summary>
        protected async Task SafeExecuteGrpc(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception e)
            {
                ReportErrorGrpc(e, action.Method, CrashReporter, Log, GetType());
            }
        }

        /// <summary>
        /// Exception filters choose the branch without catching and rethrowing; no channel is
        /// involved, so nothing is closed.
        /// </summary>
        protected async Task SafeExecuteTask(Func<Task> action)
        {
            try
            {
                await action();
            }
            catch (Exception e) when (e is EndpointNotFoundException || e is TimeoutException 
                || e is MelranexClientGrpcException || e is CommunicationException)
            {
                Log.Error(GetType().Name + " error while executing " + action.Method.Name);
            }
            catch (Exception e)
            {
                CrashReporter.SendException(e);
            }
        }

        /// <summary>
        /// Both branches return defaultValue, which is default(T), such as false, 0 or null, when
        /// the caller omits it.
        /// </summary>
        protected async Task<T> SafeExecuteTaskOfT<T>(Func<Task<T>> action, T defaultValue = default)
        {
            try
            {
                return await action();
            }
            catch (Exception e)
            {
                if (e is EndpointNotFoundException || e is TimeoutException 
                    || e is MelranexClientGrpcException || e is CommunicationException)
                {
                    Log.Error(GetType().Name + " error while executing " + action.Method.Name);
                    return defaultValue;
                }

                CrashReporter.SendException(e);
                return defaultValue;
            }
        }

        /// <summary>
        /// Same classification as the void SafeExecute, but the log entry carries the exception
        /// itself through ErrorException.
        /// </summary>
        protected async Task<T> SafeExecute<T>(Func<Task<T>> action, SafeChannel<TProxy> channel, T defaultValue)
        {
            try
            {
                return await action();
            }
            catch (Exception e)
            {
                if (e is EndpointNotFoundException || e is TimeoutException || e is CommunicationException)
                {
                    Log.ErrorException(GetType().Name + " error while executing " + action.Method.Name, e);
                }
                else
                {
                    CrashReporter.SendException(e);
                }

                return defaultValue;
            }
            finally
            {
                await channel.CloseAsync();
            }
        }

        /// <summary>
        /// Static and public so code outside this hierarchy can classify gRPC failures the same
        /// way; the log line also carries the exception message after "Message:".
        /// </summary>
        public static void ReportErrorGrpc(Exception e, System.Reflection.MethodInfo methodWithError, ICrashReporting crashReporter, ILog log, Type targetType)
        {
            if (e is MelranexClientGrpcException)
            {
                log.Error($"{targetType.Name} error while executing {methodWithError.Name}. Message: {e.Message}");
            }
            else
            {
                crashReporter.SendException(e);
            }
        }
    }
    
    /// <summary>
    /// Fixes the result type at the class level, so derived clients call SafeExecute and
    /// SafeExecuteGrpc without a type argument.
    /// </summary>
    public class ManagerClientBase<T, TProxy> : ManagerClientBase<TProxy> where TProxy : class
    {
        public ManagerClientBase(ICrashReporting crashReporter) : base(crashReporter)
        {
        }

        protected async Task<T> SafeExecute(Func<Task<T>> action, SafeChannel<TProxy> channel, T defaultValue)
        {
            try
            {
                return await action();
            }
            catch (Exception e)
            {
                // ObjectDisposedException is also treated as expected here, unlike in the base
                // class methods.
                if (e is EndpointNotFoundException ||
                    e is TimeoutException ||
                    e is CommunicationException ||
                    e is ObjectDisposedException)

                {
                    Log.Error(GetType().Name + " error while executing " + action.Method.Name);
                }
                else
                {
                    CrashReporter.SendException(e);
                }

                return defaultValue;
            }
            finally
            {
                await channel.CloseAsync();
            }
        }

        protected async Task<T> SafeExecuteGrpc(Func<Task<T>> action, T defaultValue)
        {
            try
            {
                return await action();
            }
            catch (Exception e)
            {
                ReportErrorGrpc(e, action.Method, CrashReporter, Log, GetType());
                return defaultValue;
            }
        }
    }
}
