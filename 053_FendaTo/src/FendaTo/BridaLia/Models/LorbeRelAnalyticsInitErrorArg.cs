namespace FendaTo.BridaLia.Models
{
    /// <summary>
    /// A class for passing data from LorbeRelAnalytics.EventSentError to an EventHandler.
    /// </summary>
    public class LorbeRelAnalyticsInitErrorArg
    {
        /// <summary>
        /// Carries the native library's raw codes unchanged; they are not parsed into enums.
        /// </summary>
        public uint ContentType { get; }

        public uint Agent { get; }

        public string Message { get; }

        public LorbeRelAnalyticsInitErrorArg(uint contentType, uint agent, string message)
        {
            ContentType = contentType;
            Agent = agent;
            Message = message;
        }
    }
}
