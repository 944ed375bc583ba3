/*
 * Supplies the current time and the time of the last system reboot.
 */
using System;

namespace LorbeRel.Application.Core.SystemHelpers
{
    public interface ISystemDateProvider
    {
        DateTime LastRebootTime();

        DateTime Now();
    }
}
