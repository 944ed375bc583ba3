/*
 * Exposes two parameterless application events, one for deactivation and one for the start of
 * shutdown.
 */
using System;

namespace LorbeRel.Core.Interfaces.Application;

public interface IApplicationEvents
{
    event EventHandler Deactivated;
    event EventHandler ShutdownStarted;
}
