/*
 * Sends one exception with an additional-info dictionary; updateIgnoredErrors and
 * markExceptionAsHandled both default to true.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ErrorHandling;

public interface ICrashReportingClient
{
    Task SendException(Exception e, Dictionary<string, object> additionalInfo, bool updateIgnoredErrors = true, bool markExceptionAsHandled = true);
}
