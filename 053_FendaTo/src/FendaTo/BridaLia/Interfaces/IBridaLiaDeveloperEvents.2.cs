using FendaTo.BridaLia.Enums;

namespace FendaTo.BridaLia.Interfaces
{
    public interface IBridaLiaDeveloperEvents
    {
        /// <summary>
        /// The integer argument is passed through as-is, with no meaning given on this side.
        /// </summary>
        BridaLiaAnalyticsResult ExceptionHandlingCatchException(int arbitraryIntegerValue, int code, string developerNote,
            string message, string name);

        BridaLiaAnalyticsResult Log(int arbitraryIntegerValue, LogLevel logLevel, string message);

        /// <summary>
        /// Sets a string field of the developer events' own context, found under GetContextKey().
        /// </summary>
        BridaLiaAnalyticsResult SetEventContextString(string key, string value);

        string GetContextKey();
    }
}
