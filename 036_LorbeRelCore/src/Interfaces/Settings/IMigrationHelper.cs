/*
 * Returns the Version of an older configuration, for settings migration.
 */
using System;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IMigrationHelper
{
    Version GetOlderConfigVersion();
}
