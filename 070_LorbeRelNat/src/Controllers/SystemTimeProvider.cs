/*
 * Implements ITimeProvider over the system clock, always returning the current time in UTC.
 */
using System;
using LorbeRel.Nat.Interfaces;

namespace LorbeRel.Nat.Controllers
{
    public class SystemTimeProvider : ITimeProvider
    {
        public DateTime Now => DateTime.UtcNow;
    }
}
