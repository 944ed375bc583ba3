/*
 * Binds event feature settings, with ConfigurationKeyName mapping keys such as
 * MooseCrashReportingEnabled onto the Is-prefixed properties. Moose crash reporting defaults to on
 * and all-exception-count reporting to off.
 */
using Microsoft.Extensions.Configuration;

namespace LorbeRel.Core.Models.Settings;

public class FendatoEventFeatureConfig
{
    [ConfigurationKeyName("Blacklist")]
    public Blacklist Blacklist { get; set; } = new();

    [ConfigurationKeyName("MooseCrashReportingEnabled")]
    public bool IsMooseCrashReportingEnabled { get; set; } = true;

    [ConfigurationKeyName("AllExceptionCountsReportingEnabled")]
    public bool IsAllExceptionCountsReportingEnabled { get; set; } = false;

    public int OldEventsDeletingAge { get; set; } = 2592000;
    public int OldEventsDeletingInterval { get; set; } = 3600;
}
