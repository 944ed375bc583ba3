using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Expiration;

/// <summary>
/// Card-expiry warning shown inside the dashboard, map and settings screens; each host sets
/// AnalyticsIdentifier to the screen name its events are reported under.
/// </summary>
public class CreditCardExpirationViewModel : Screen
{
    public string AnalyticsIdentifier { get; set; } = string.Empty;
}
