using System;
using System.Collections.Generic;
using System.Linq;
using Melranex.Logging;

namespace BrareVan.Infrastructure.Logging.InProcess.MemoryLogs
{
    /// <summary>
    /// The process's recent log lines (the memory rule of LogConfigBuilder), each ending with its
    /// own line break.
    /// </summary>
    public static class MemoryLogCache
    {
        public static IEnumerable<string> GetAll()
        {
            return LogProvider.GetAppLoggingCache().Select(line => line + Environment.NewLine);
        }
    }
}
