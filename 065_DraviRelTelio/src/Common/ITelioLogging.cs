namespace DraviRel.Telio.Common
{
    /// <summary>
    /// Logging hook for the tunnel library, with an adjustable LogLevel threshold.
    /// </summary>
    public interface ITelioLogging
    {
        /// <summary>
        ///     Log to telio log system for debugging purposes
        /// </summary>
        void Log(TelioLogLevel logLevel, string message);

        /// <summary>
        ///     Get and set the log level
        /// </summary>
        TelioLogLevel LogLevel { get; set; }
    }
}
