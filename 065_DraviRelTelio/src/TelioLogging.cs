/*
 * Filters log messages by level and passes the rest to a replaceable callback; a message is
 * dropped when its level is greater than LogLevel, which defaults to LogInfo.
 */
using DraviRel.Telio.Common;
using System;

namespace DraviRel.Telio
{
    public class TelioLogging : ITelioLogging
    {
        public void Log(TelioLogLevel messageLogLevel, string message)
        {
            if (messageLogLevel > LogLevel)
            {
                return;
            }

            LogAction.Invoke(messageLogLevel, message);
        }

        public Action<TelioLogLevel, string> LogAction { get; set; } = (_, _) => { };
        public TelioLogLevel LogLevel { get; set; } = TelioLogLevel.LogInfo;
    }
}
