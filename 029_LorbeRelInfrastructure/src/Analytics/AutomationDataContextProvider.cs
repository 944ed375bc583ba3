/*
 * Supplies an automation data context for analytics and returns null on every call, so no
 * automation context is provided. The constructor keeps a logger and an instance id built from the
 * current local time.
 */
using Microsoft.Extensions.Logging;
using System;
using BrareVan.FendaTo.BridaLia.Interfaces;
using BrareVan.FendaTo.BridaLia.Models;

namespace LorbeRel.Infrastructure.Analytics;

public class AutomationDataContextProvider : IAutomationDataContextProvider
{
    private const string TestId = "testId";

    private string _instanceId;
    private readonly ILogger _log;

    private const string InstanceIdPattern = "yyyyMMddHHmmssfff";
    private const string Namespace = "lorberel-windows";

    public AutomationDataContextProvider(ILogger<AutomationDataContextProvider> log)
    {
        _log = log;
        // The pattern yields a 17-digit stamp from year down to milliseconds, taken in local time
        // from DateTime.Now.
        _instanceId = DateTime.Now.ToString(InstanceIdPattern);
    }

    public AutomationDataContext? GetAutomationDataContext() => null;
}
