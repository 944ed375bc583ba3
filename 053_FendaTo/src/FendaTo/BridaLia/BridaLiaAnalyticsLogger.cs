/*
 * Sends developer log entries, each an error code and a message tagged with a severity level, to a
 * native logging call and converts the raw result into a BridaLiaAnalyticsResult. Every public
 * method first calls ValidateInit, which loads the native libraries on an instance's first call
 * and records this in _init so later calls skip the load. A null message becomes an empty string
 * before it is passed to native code.
 */
using FendaTo.BridaLia.Enums;
using FendaTo.BridaLia.Interfaces;
using FendaTo.BridaLia.Internal;

namespace FendaTo.BridaLia
{
    public class BridaLiaAnalyticsLogger : IBridaLiaAnalyticsLogger
    {
        /// <summary>
        /// This is per instance, so each new logger calls LoadDlls again on its first log call.
        /// </summary>
        private bool _init = false;

        public BridaLiaAnalyticsResult LogLevelInfo(int errorCode, string message)
        {
            ValidateInit();

            // The ?? operator ensures the native call gets a non-null string.
            message = message ?? "";

            var result = moosebridaliacsharp.bridalia_send_developer_logging_log(
                errorCode, 
                BridaliaLogLevel.BridaliaLogLevelInfo, 
                message);

            // The raw native result is converted to BridaLiaAnalyticsResult rather than returned
            // directly.
            return AnalyticsResultHelper.ParseResult(result);
        }

        public BridaLiaAnalyticsResult LogLevelDebug(int errorCode, string message)
        {
            ValidateInit();

            message = message ?? "";

            var result = moosebridaliacsharp.bridalia_send_developer_logging_log(
                errorCode, 
                BridaliaLogLevel.BridaliaLogLevelDebug, 
                message);

            return AnalyticsResultHelper.ParseResult(result);
        }

        public BridaLiaAnalyticsResult LogLevelError(int errorCode, string message)
        {
            ValidateInit();

            message = message ?? "";

            var result = moosebridaliacsharp.bridalia_send_developer_logging_log(
                errorCode, 
                BridaliaLogLevel.BridaliaLogLevelError, 
                message);

            return AnalyticsResultHelper.ParseResult(result);
        }

        public BridaLiaAnalyticsResult LogLevelCritical(int errorCode, string message)
        {
            ValidateInit();

            message = message ?? "";

            var result = moosebridaliacsharp.bridalia_send_developer_logging_log(
                errorCode, 
                BridaliaLogLevel.BridaliaLogLevelCritical, 
                message);

            return AnalyticsResultHelper.ParseResult(result);
        }

        public BridaLiaAnalyticsResult LogLevelWarning(int errorCode, string message)
        {
            ValidateInit();

            message = message ?? "";

            var result = moosebridaliacsharp.bridalia_send_developer_logging_log(
                errorCode, 
                BridaliaLogLevel.BridaliaLogLevelError, 
                message);

            return AnalyticsResultHelper.ParseResult(result);
        }

        /// <summary>
        /// _init is set only after LoadDlls returns, so if the load throws, the next log call tries
        /// again.
        /// </summary>
        private void ValidateInit()
        {
            if (!_init)
            {
                BridaLiaLoggingInit.LoadDlls();
                _init = true;
            }
        }
    }
}
