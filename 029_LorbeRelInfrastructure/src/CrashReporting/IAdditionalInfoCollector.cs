/*
 * Async contract that adds extra entries about an outgoing exception into a dictionary the caller
 * supplies.
 */
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.CrashReporting;

public interface IAdditionalInfoCollector
{
    Task AddAdditionalData(System.Exception exceptionToSend, Dictionary<string, object> additionalInfo);
}
