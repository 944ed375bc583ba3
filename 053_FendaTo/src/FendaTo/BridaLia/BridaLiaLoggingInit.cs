/*
 * Starts and stops the native telemetry library and turns its numeric status codes into result
 * enums. Init passes two callback delegates to the native init call. A nonzero immediate return is
 * parsed at once. Otherwise Init blocks until the native side calls OnInit, which stores the code
 * and completes a TaskCompletionSource. DeInit swaps in a fresh source so a later Init waits for a
 * new callback, and native error callbacks are raised again as EventSentError.
 */
using System;
using System.Threading.Tasks;
using FendaTo.BridaLia.Enums;
using FendaTo.BridaLia.Internal;
using FendaTo.BridaLia.Interfaces;
using FendaTo.BridaLia.Models;

namespace FendaTo.BridaLia
{
    public class BridaLiaLoggingInit : IBridaLiaLoggingInit
    {
        /// <summary>
        /// Not readonly, because DeInit replaces it. Each init cycle needs an uncompleted source to
        /// wait on.
        /// </summary>
        private TaskCompletionSource<uint> _completionSource = new TaskCompletionSource<uint>();

        private uint _initResult;

        /// <summary>
        /// These fields keep the delegates reachable for the object's lifetime. A delegate
        /// referenced only by native code could otherwise be garbage collected while its callback
        /// is still in use.
        /// </summary>
        private readonly moosebridaliacsharp.InitDelegate _initDelegate;
        private readonly moosebridaliacsharp.ErrorDelegate _errorDelegate;


        public event EventHandler<LorbeRelAnalyticsInitErrorArg> EventSentError;

        /// <summary>
        /// Loads the native telemetry library from this assembly's folder before its first call.
        /// </summary>
        public static void LoadDlls() => FendaTo.Core.DllLoader.Init(typeof(BridaLiaLoggingInit).Assembly, "moosebridalia.dll");

        public BridaLiaLoggingInit()
        {
            _initDelegate = OnInit;
            _errorDelegate = OnError;
        }

        public BridaLiaAnalyticsResult Init(string databaseLocation, string appVersion, string appName, bool isProd)
        {
            try
            {
                // The native call takes appName before appVersion, the reverse of this method's
                // parameter order.
                var result = moosebridaliacsharp.moose_bridalia_init(
                    databaseLocation,
                    appName,
                    appVersion,
                    "0.30.0",
                    isProd,
                    _initDelegate,
                    _errorDelegate);

                if (result != 0)
                {
                    return AnalyticsResultHelper.ParseResult(result);
                }

                // Waits with no timeout, so Init returns only once OnInit completes the source.
                _completionSource.Task.Wait();

                return AnalyticsResultHelper.ParseResult(_initResult);
            }
            catch (Exception)
            {
                return BridaLiaAnalyticsResult.WrapperCaughtException;
            }
        }

        public BridaLiaAnalyticsResult DeInit()
        {
            try
            {
                // The source is replaced before the native deinit runs. It is swapped even if that
                // call then throws.
                _completionSource = new TaskCompletionSource<uint>();
                return AnalyticsResultHelper.ParseResult(moosebridaliacsharp.moose_bridalia_deinit());
            }
            catch (Exception)
            {
                return BridaLiaAnalyticsResult.Unknown;
            }
        }

        public string FetchContext()
        {
            return moosebridaliacsharp.bridalia_fetch_context();
        }

        public FlushChangesResult FlushChanges()
        {
            return AnalyticsResultHelper.ParseFlushChangesResult(moosebridaliacsharp.bridalia_flush_changes());
        }

        public void Enable()
        {
            moosebridaliacsharp.bridalia_enable();
        }

        public void Disable()
        {
            moosebridaliacsharp.bridalia_disable();
        }

        private void OnError(uint contentType, uint userAgent, string msg)
        {
            // When there are no subscribers, the error is dropped.
            EventSentError?.Invoke(this, new LorbeRelAnalyticsInitErrorArg(contentType, userAgent, msg));
        }

        private void OnInit(uint result)
        {
            _initResult = result;
            // TrySetResult ignores a second callback on an already completed source, but
            // _initResult is still overwritten.
            _completionSource.TrySetResult(result);
        }
    }
}
