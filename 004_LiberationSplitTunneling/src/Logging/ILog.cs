/*
 * Internal logging contract taking a message factory, optional exception and format arguments.
 */
using System;

namespace Liberation.SplitTunneling.Logging
{
    internal interface ILog
    {
        bool Log(LogLevel logLevel, Func<string> messageFunc, Exception exception = null, params object[] formatParameters);
    }
}
