namespace Melranex.Logging.Abstractions
{
    /// <summary>
    /// A rule that keeps the last lines in memory, read back by LogProvider.GetAppLoggingCache.
    /// </summary>
    public class MemoryLogRule : LogRule
    {
    }
}
