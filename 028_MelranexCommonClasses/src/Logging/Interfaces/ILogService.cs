/*
 * A six-level logging contract: Fatal takes the exception first and an optional message, while
 * Error and Warning take the message first.
 */
using System;

namespace Melranex.Common.Logging.Interfaces
{
    public interface ILogService
    {
        void Fatal(Exception ex, string message = null);
        void Error(string message, Exception ex = null);
        void Warning(string message, Exception ex = null);
        void Info(string message);
        void Debug(string message);
        void Trace(string message);
    }
}
