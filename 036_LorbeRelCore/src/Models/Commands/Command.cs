/*
 * Base class that stamps each command with the local time at which it was constructed.
 */
using System;

namespace LorbeRel.Core.Models.Commands;

public abstract class Command
{
    protected Command()
    {
        Timestamp = DateTime.Now;
    }

    public DateTime Timestamp { get; }
}
