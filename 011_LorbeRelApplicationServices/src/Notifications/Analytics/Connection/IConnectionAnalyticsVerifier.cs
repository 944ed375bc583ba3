/*
 * Contract for recording each handling step of a connection by its Guid, with five Record methods
 * named like the ConnectionHandlingStep members, plus a malformed-analytics report with its
 * exception.
 */
using System;

namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

public interface IConnectionAnalyticsVerifier
{
    void RecordAttemptTriggered(Guid connectionId);

    void RecordAttemptHandled(Guid connectionId);

    void RecordSuccessHandled(Guid connectionId);

    void RecordUserFailureHandled(Guid connectionId);

    void RecordRuntimeFailureHandled(Guid connectionId);

    void ReportMalformedAnalytics(Guid connectionId, Exception exception);
}
