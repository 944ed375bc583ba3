/*
 * Decides for each exception, and whether it was handled, if reporting is allowed.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.ErrorHandling;

public interface ICrashReportingLimiter
{
    Task<bool> CheckIfReportingIsAllowed(Exception exception, bool isHandled);
}
