/*
 * Exposes Now, UtcNow and Today as interface properties in place of static DateTime members.
 */
using System;

namespace LorbeRel.Core.Interfaces.DateTimeProvider;

public interface IDateTimeProvider
{
    DateTime Now { get; }

    DateTime UtcNow { get; }

    DateTime Today { get; }
}
