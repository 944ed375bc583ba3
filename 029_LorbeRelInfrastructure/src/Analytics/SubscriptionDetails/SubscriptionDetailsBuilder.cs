using System;
using System.Globalization;
using System.Linq;
using System.Text.Json;
using FendaTo.Core.Models;
using LorbeRel.Core.Models.Authentication;

namespace LorbeRel.Infrastructure.Analytics.SubscriptionDetails;

/// <summary>
/// Builds the analytics subscription details from the user's subscriptions: the history is a JSON
/// array of every subscription (service, activation and expiry date, oldest first), and the current
/// state is the most recently activated subscription: its activation date (date only), whether any
/// subscription is still running, and whether this is the user's only subscription. Payment fields
/// are left empty; the user's subscriptions carry no payment data.
/// </summary>
public class SubscriptionDetailsBuilder : ISubscriptionDetailsBuilder
{
    private const string DateFormat = "yyyy-MM-dd";

    private readonly TimeProvider _timeProvider;

    public SubscriptionDetailsBuilder(TimeProvider timeProvider)
    {
        _timeProvider = timeProvider;
    }

    public UserSubscriptionDetails Build(User user)
    {
        var subscriptions = user.Subscriptions
            .OrderBy(s => s.RegistrationDate ?? DateTime.MinValue)
            .ToArray();

        var history = JsonSerializer.Serialize(subscriptions.Select(s => new
        {
            service = s.ServiceName,
            activation_date = FormatDate(s.RegistrationDate),
            expiration_date = FormatDate(s.ExpirationDate),
        }));

        var now = _timeProvider.GetUtcNow().UtcDateTime;
        var latest = subscriptions.LastOrDefault();
        var info = new SubscriptionInfo
        {
            ActivationDate = FormatDate(latest?.RegistrationDate),
            PlanType = latest?.ServiceType.ToString() ?? string.Empty,
            FrequencyUnit = string.Empty,
            PaymentStatus = string.Empty,
            PaymentCurrency = string.Empty,
            PaymentProvider = string.Empty,
            SubscriptionStatus = string.Empty,
            IsActive = subscriptions.Any(s => s.ExpirationDate > now),
            IsNewCustomer = subscriptions.Length == 1,
        };

        return new UserSubscriptionDetails(history, info);
    }

    private static string FormatDate(DateTime? date) =>
        date?.ToString(DateFormat, CultureInfo.InvariantCulture) ?? string.Empty;
}
