/*
 * Reports an exception to every configured crash-reporting client, but only when the settings
 * allow sending usage data. Before sending, it tags the exception with a feature name and builds
 * one shared dictionary holding the current call stack and extra data from the collector. An
 * aggregate exception is unwrapped to its first inner exception, and the exception's message is
 * sanitized. Clients are awaited one at a time in array order, so a client that throws stops the
 * later ones from receiving the report.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces.ErrorHandling;
using LorbeRel.Core.Interfaces.Settings;

using IExceptionFeature = BrareVan.ErrorDrain.Types.IExceptionFeature;
using ExceptionExtensions = BrareVan.ErrorDrain.Types.ExceptionExtensions;

namespace LorbeRel.Infrastructure.CrashReporting;

public class CrashReportingHub : ICrashReporting
{
    private readonly IErrorHandlerSettings _errorHandlerSettings;
    private readonly ICrashReportingClient[] _crashReportingClients;
    private readonly IExceptionMessageSanitizer _exceptionSanitizer;
    private readonly IAdditionalInfoCollector _additionalInfoCollector;
    private readonly IExceptionFeature _featureLookup;

    public CrashReportingHub(IErrorHandlerSettings errorHandlerSettings, ICrashReportingClient[] crashReportingClients
    , IExceptionMessageSanitizer exceptionSanitizer, IAdditionalInfoCollector additionalInfoCollector, IExceptionFeature featureLookup)
    {
        _errorHandlerSettings = errorHandlerSettings;
        _crashReportingClients = crashReportingClients;
        _exceptionSanitizer = exceptionSanitizer;
        _additionalInfoCollector = additionalInfoCollector;
        _featureLookup = featureLookup;
    }

    public async Task SendException(Exception ex, bool updateIgnoredErrors = true, bool markExceptionAsHandled = true)
    {
        if (!_errorHandlerSettings.CanSendUsageData())
        {
            return;
        }

        // Feature tagging runs before unwrapping, so it gets the original exception, even when
        // that is an aggregate.
        ExceptionExtensions.TryAddFeature(ex, e => _featureLookup.GetFeature(e).Name);

        // This stack is captured at the reporting call, not where the exception was thrown, so
        // reports show the path that reported it.
        Dictionary<string, object> additionalInfo = new()
        {
            { "LocalStackTrace", new StackTrace().ToString() }
        };

        // The collector writes into the same dictionary that every client later receives.
        await _additionalInfoCollector.AddAdditionalData(ex, additionalInfo).ConfigureAwait(false);

        // For example, an AggregateException wrapping a TimeoutException and an IOException is
        // sent as the TimeoutException, with "TimeoutException, IOException" stored under
        // AllInnerExceptions.
        if (ex is AggregateException aggregateException)
        {
            (ex, string innerExceptions) = DeAggregateException(aggregateException);
            additionalInfo.Add("AllInnerExceptions", innerExceptions);
        }

        // Sanitizing comes after unwrapping, so it acts on the exception the clients actually
        // receive.
        _exceptionSanitizer.Sanitize(ex);

        foreach (ICrashReportingClient client in _crashReportingClients)
        {
            await client.SendException(ex, additionalInfo, updateIgnoredErrors, markExceptionAsHandled).ConfigureAwait(false);
        }
    }

    /// <summary>
    /// Returns the first inner exception, or the aggregate itself when there is none, along with
    /// the inner exception type names joined by commas.
    /// </summary>
    private static (Exception InnerExceptions, string InnerExceptionsSummary) DeAggregateException(AggregateException ex)
    {
        Exception exception = ex;

        Exception? innerException = ex.InnerExceptions?.FirstOrDefault();

        if (innerException != null)
        {
            exception = innerException;
        }

        string innerExceptions = string.Join(", ", ex
            .InnerExceptions?
            .Select(s => s.GetType().Name));

        return (exception, innerExceptions);
    }
}
