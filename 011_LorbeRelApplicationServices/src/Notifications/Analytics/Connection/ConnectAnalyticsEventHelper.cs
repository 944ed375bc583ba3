/*
 * Converts connection-attempt, snooze-resume, connected-success and connection-context data into
 * the values carried by connection analytics events: trigger kinds, retry strings, per-step
 * time-to-connect strings and a ServerInfo record. Every method is static and reads only its
 * arguments, so there is no shared state and no required call order.
 * GetConnectionTimeToConnectComponents runs BuildConnectionStepComponent once per ConnectionStep
 * value, and its strings can then be passed to LogTtc. GetServerInfo takes a ConnectionTrigger as
 * an argument, such as one returned by GetConnectionTrigger.
 */
using Microsoft.Extensions.Logging;
using BrareVan.FendaTo.BridaLia;
using FendaTo.BridaLia;
using BrareVan.FendaTo.BridaLia.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Enums;
using BrareVan.LorbeRel.LegacyConnection.Contracts.Responses;
using LorbeRel.Core.Models.Notifications.Connection;
using LorbeRel.Core.Models.Servers;
using LorbeRel.Core.Enums.Connection.Analytics;
using LorbeRel.Core.Extensions;
using LorbeRel.Shared;
using FendaTo.BridaLia.Enums;
using LorbeRel.Core.Models.Vpn;
using ServerGroup = BrareVan.FendaTo.BridaLia.Enums.ServerGroup;

namespace LorbeRel.Application.Services.Notifications.Analytics.Connection;

internal static class ConnectAnalyticsEventHelper
{
    public static EventTrigger GetEventTrigger(
        ConnectionAttemptNotification? connectionAttemptNotification,
        SnoozeResumeNotification? snoozeResumeNotification)
    {
        // If the attempt notification is null or its source is neither Ui nor Startup, the snooze
        // notification's Auto flag decides. With no snooze notification, the "?? true" fallback
        // yields Auto.
        return connectionAttemptNotification?.TriggerSource switch
        {
            ConnectionTriggerSource.Ui => EventTrigger.User,
            ConnectionTriggerSource.Startup => EventTrigger.Auto,
            _ => snoozeResumeNotification?.Auto ?? true ? EventTrigger.Auto : EventTrigger.User,
        };
    }

    public static ConnectionTrigger GetConnectionTrigger(
        ConnectionAttemptNotification? connectionAttemptNotification,
        SnoozeResumeNotification? snoozeResumeNotification)
    {
        // A null attempt notification or an unmatched intent maps to Snooze when a snooze
        // notification exists, and to Manual otherwise.
        return connectionAttemptNotification?.IntentTrigger switch
        {
            ConnectionIntentTrigger.AutoConnectOnAppStartup => ConnectionTrigger.AutoConnectAtStartup,
            ConnectionIntentTrigger.AutoConnect => ConnectionTrigger.Automatic,
            ConnectionIntentTrigger.Favorites => ConnectionTrigger.Favorites,
            ConnectionIntentTrigger.Fastest => ConnectionTrigger.Fastest,
            ConnectionIntentTrigger.Recents => ConnectionTrigger.Recents,
            ConnectionIntentTrigger.KillswitchAtStartup => ConnectionTrigger.KillSwitchAtStartup,
            ConnectionIntentTrigger.DoubleVpnSticky => ConnectionTrigger.MultiHop,
            _ => snoozeResumeNotification is not null ? ConnectionTrigger.Snooze : ConnectionTrigger.Manual,
        };
    }

    public static string BuildRetrySequence(VpnProtocol[] protocols)
    {
        // A null or empty array gives an empty string. Otherwise the descriptions are appended
        // after "retry:" with no separator, so two protocols give "retry:" followed by both
        // descriptions run together.
        return protocols is { Length: > 0 }
            ? protocols.Aggregate("retry:", (current, t) => current + t.GetAnalyticsDescription())
            : string.Empty;
    }

    public static string BuildRetryCycle(ConnectionContextResponse ctx)
    {
        // For example, a RetryCycle of 3 gives "retry_counter:3".
        return $"retry_counter:{ctx.RetryCycle}";
    }

    public static string[] GetConnectionTimeToConnectComponents(ConnectionContextResponse ctx)
    {
        // Produces one string per ConnectionStep value in the order Enum.GetValues returns them.
        // None yields an empty string, which the Where filter then drops.
        return Enum.GetValues(typeof(ConnectionStep))
            .SafeToArrayOfObj<ConnectionStep>()
            .Select(step => BuildConnectionStepComponent(step, ctx))
            .Where(step => !string.IsNullOrEmpty(step))
            .ToArray();
    }

    public static ServerInfo GetServerInfo(
        LorbeRel.Core.Models.Notifications.ConnectedSuccessNotification connectedSuccessNotification,
        ConnectionAttemptNotification? connectionAttemptEvent,
        ConnectionTrigger connectionTrigger)
    {
        // These defaults are reported when no attempt event is supplied.
        var protocol = Protocol.Unknown;
        var serverListSource = ServerListSource.Recents;
        var serverSelectionRule = ServerSelectionRule.Recommended;
        var technology = Technology.Unknown;
        var serverGroup = ServerGroup.Unknown;
        if (connectionAttemptEvent is not null)
        {
            protocol = connectionAttemptEvent.ServerInfo.Protocol;
            serverListSource = connectionAttemptEvent.ServerInfo.ServerListSource;
            serverSelectionRule = connectionAttemptEvent.ServerInfo.ServerSelectionRule;
            technology = connectionAttemptEvent.ServerInfo.Technology;
            serverGroup = connectionAttemptEvent.ServerInfo.Group;
        }

        // A null description gives Unknown, a description whose IsVirtualServer is false gives
        // Physical, and any other case gives Virtual.
        var serverType = connectedSuccessNotification.ServerDescription switch
        {
            null => ServerType.Unknown,
            { MetaData.IsVirtualServer: false } => ServerType.Physical,
            _ => ServerType.Virtual,
        };
        var city = connectedSuccessNotification.ServerDescription?.MetaData.CityName ?? string.Empty;
        var countryCode = connectedSuccessNotification.ServerDescription?.MetaData.CountryCode ?? string.Empty;
        var publicKey = connectedSuccessNotification.ServerDescription?.ServerConnectRelatedInfo.PublicKey ?? string.Empty;
        // A group taken from the attempt event wins unless it is Unknown. In that case the
        // metadata category is mapped instead, and the group stays Unknown when there is no
        // description or Category() returns null. The group is sent as its enum name.
        ServerGroup group = serverGroup == ServerGroup.Unknown
            ? connectedSuccessNotification.ServerDescription?.MetaData.Category() is { } category
                ? category.AsMooseServerGroup()
                : ServerGroup.Unknown
            : serverGroup;
        return new(
            city,
            countryCode,
            publicKey,
            group.ToString(),
            connectedSuccessNotification.ServerDescription?.ServerConnectRelatedInfo.Ip ?? string.Empty,
            protocol,
            serverListSource,
            serverSelectionRule,
            technology,
            connectionTrigger);
    }

    public static void LogTtc(IEnumerable<string> ttcComponents, ILogger log)
    {
        // The separator lines mark the start and end of one block of timing entries in the log.
        log.LogInformation("=====================================================================");

        foreach (var ttcComponent in ttcComponents)
        {
            log.LogInformation(ttcComponent);
        }

        log.LogInformation("=====================================================================");
    }

    private static string BuildConnectionStepComponent(ConnectionStep step, ConnectionContextResponse ctx)
    {
        // Returning empty here is what lets the caller's filter remove None.
        if (step == ConnectionStep.None)
        {
            return string.Empty;
        }

        // A recorded step gives "description:milliseconds:1", where milliseconds is the rounded
        // value of End minus Start. For example, a step lasting 250 ms gives "description:250:1".
        if (ctx.TimeToConnectSteps.TryGetValue(step, out var timing))
        {
            return
                $"{step.GetAnalyticsDescription()}:{TimeSpanExtensions.TotalMilisecondsRounded(timing.End - timing.Start)}:1";
        }

        // An unrecorded step still appears, with a zero duration and a trailing 0 marking that it
        // was not timed.
        return step.GetAnalyticsDescription() + ":0:0";
    }
}
