/*
 * Wraps another IManagementStream and forwards each call to it, logging connect and disconnect at
 * info level and reads and writes at trace level. With trace logging enabled, Connect, WriteLine
 * and ReadLine go through Dispatch, which times the inner call in MeasureCallTime and, for reads,
 * also traces the returned line. Otherwise the calls pass straight through. Errors from the inner
 * stream are traced and rethrown, except cancellations, which are rethrown with no log entry.
 */
using System;
using System.Threading;
using System.Threading.Tasks;
using Liberation.Vpn.OpenVpn.Logging;
using Liberation.Vpn.OpenVpn.Management.Interfaces;

namespace Liberation.Vpn.OpenVpn.Management
{
    public sealed class LoggingTcpManagementClient : IManagementStream
    {
        /// <summary>
        /// Every call is forwarded to this stream, stored exactly as the constructor receives it.
        /// </summary>
        private readonly IManagementStream _decorated;
        private readonly ILog _log;

        public LoggingTcpManagementClient(IManagementStream managementStream)
        {
            _log = LogProvider.GetCurrentClassLogger();
            _decorated = managementStream;
        }

        public async Task Connect(string host, ManagementPortGenerator port)
        {
            _log.Info($"Connecting to OpenVPN process management interface {host}:{port}");
            
            await Dispatch(async () =>
            {
                await _decorated.Connect(host, port);
            });
        }

        public async Task WriteLine(string message)
        {
            _log.Trace("Writing line from management interface");

            await Dispatch(async () =>
            {
                await _decorated.WriteLine(message);
            });
        }

        public async Task<string> ReadLine(CancellationToken cancellationToken)
        {
            _log.Trace("Reading line from management interface");
            
            return await Dispatch(async () =>
            {
                return await _decorated.ReadLine(cancellationToken);
            });
        }

        public void Disconnect()
        {
            _log.Info("Disconnecting from OpenVPN process management interface");
            
            _decorated.Disconnect();
        }

        /// <summary>
        /// The trace level is checked first so that, with trace off, the action runs without timing
        /// or extra log calls.
        /// </summary>
        private async Task Dispatch(Func<Task> action)
        {
            if (_log.IsTraceEnabled())
            {
                await MeasureCallTime(action);
            }
            else
            {
                await action();
            }
        }

        private async Task<string> Dispatch(Func<Task<string>> action)
        {
            if (_log.IsTraceEnabled())
            {
                // Captured by the lambda because MeasureCallTime takes a Func<Task> with no
                // result. If the call throws, the exception propagates before this value is
                // traced.
                string response = null;
                await MeasureCallTime(async () =>
                {
                    response = await action();
                });
                
                _log.Trace(response);
                
                return response;
            }

            return await action();
        }

        private async Task MeasureCallTime(Func<Task> action)
        {
            // The elapsed TimeSpan is logged in its default format, e.g. a 250 ms read logs as
            // 00:00:00.2500000.
            var currentTime = DateTime.Now;
            try
            {
                await action();
                _log.Trace($"Elapsed time: {DateTime.Now - currentTime}");
            }
            catch (OperationCanceledException)
            {
                // Cancellation is rethrown without logging, so a cancelled read leaves no error
                // trace.
                throw;
            }
            catch (Exception e)
            {
                _log.Trace($"Error {e}. Elapsed time: {DateTime.Now - currentTime}.");
                // A bare throw keeps the original stack trace for the caller.
                throw;
            }
        }
    }
}
