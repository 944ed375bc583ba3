/*
 * Sanitizes a passed exception; the void return means no replacement exception is handed back.
 */
using System;

namespace LorbeRel.Core.Interfaces.ErrorHandling;

public interface IExceptionMessageSanitizer
{
    void Sanitize(Exception ex);
}
