/*
 * Holds one email row for the dark web monitor list. The constructor derives the primary and
 * unverified flags from the verification status, and builds the leak label, only once; changing
 * NumberOfLeaks or VerificationStatus through their setters later does not refresh these values.
 */
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.DarkWebMonitor;
using LorbeRel.Resources;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor.Models;

public class EmailListItem
{
    public EmailListItem(int subscriptionId, string emailAddress,
        DarkWebMonitorSubscriptionVerificationStatus? verificationStatus, int numberOfLeaks)
    {
        SubscriptionId = subscriptionId;
        VerificationStatus = verificationStatus;
        EmailAddress = emailAddress;
        IsPrimary = verificationStatus.IsOfPrimaryAccount();
        NumberOfLeaks = numberOfLeaks;
        IsUnVerified = verificationStatus.IsOfUnverifiedAccount();
        // Any count above zero uses the plural format filled with the number; zero or a negative
        // count uses the singular format with no arguments.
        LeaksText = NumberOfLeaks > 0
            ? TranslationKeys.DarkWebMonitorTimesLeaksDetectedFormatPlural.GetValue(NumberOfLeaks)
            : TranslationKeys.DarkWebMonitorTimesLeaksDetectedFormatSingular.GetValue();
    }

    public int SubscriptionId { get; set; }
    public DarkWebMonitorSubscriptionVerificationStatus? VerificationStatus { get; set; }
    public string EmailAddress { get; set; }
    public bool IsUnVerified { get; set; }
    public bool IsPrimary { get; set; }
    public int NumberOfLeaks { get; set; }
    public string LeaksText { get; set; }
}
