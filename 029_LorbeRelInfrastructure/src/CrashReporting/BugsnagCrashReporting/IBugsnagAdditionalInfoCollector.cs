/*
 * Contract for asynchronously adding crash-report context for an exception into a caller-supplied
 * dictionary.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.CrashReporting.BugsnagCrashReporting;

public interface IBugsnagAdditionalInfoCollector
{
    Task AddAdditionalData(Exception exceptionToSend, Dictionary<string, object> additionalInfo);
}
