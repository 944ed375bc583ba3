/*
 * Declares a synchronous check of whether usage data may be sent.
 */
namespace LorbeRel.Infrastructure.Settings;

public interface IConsentStatusProvider
{
    bool CanSendUsageData();
}
