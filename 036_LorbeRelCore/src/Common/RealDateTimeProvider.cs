/*
 * Supplies the date-time interface from the system clock: local now, UTC now, and today.
 */
using LorbeRel.Core.Interfaces.DateTimeProvider;

namespace LorbeRel.Core.Common;

public class RealDateTimeProvider : IDateTimeProvider
{
    public DateTime Now => DateTime.Now;
    public DateTime UtcNow => DateTime.UtcNow;
    public DateTime Today => DateTime.Today;
}
