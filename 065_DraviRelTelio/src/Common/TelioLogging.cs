/*
 * Passes each message whose level does not exceed LogLevel, which defaults to LogInfo, to a
 * settable callback that by default ignores it.
 */
namespace DraviRel.Telio.Common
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

        public System.Action<TelioLogLevel, string> LogAction { get; set; } = (logLevel, message) => { };

        public TelioLogLevel LogLevel { get; set; } = TelioLogLevel.LogInfo;
    }
}
