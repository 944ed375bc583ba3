namespace Melranex.Logging.Abstractions
{
    /// <summary>
    /// Which loggers (by name pattern, e.g. "*") at which minimum level a LogConfigBuilder rule
    /// receives; a Final rule stops later rules from seeing matching events.
    /// </summary>
    public class LogRule
    {
        public string LoggerNamePattern { get; set; } = "*";
        public LogLevel LogLevel { get; set; } = LogLevel.Info;
        public bool IsFinal { get; set; }
    }
}
