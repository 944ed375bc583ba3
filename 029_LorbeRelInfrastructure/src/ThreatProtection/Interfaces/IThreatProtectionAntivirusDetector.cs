/*
 * Declares one synchronous yes-or-no check of whether an antivirus is found.
 */
namespace LorbeRel.Infrastructure.ThreatProtection.Interfaces
{
    public interface IThreatProtectionAntivirusDetector
    {
        bool IsAntivirusFound();
    }
}
