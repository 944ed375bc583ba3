/*
 * Reports whether an interfering antivirus product is installed.
 */
namespace LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces
{
    public interface IOnboardingAntivirusDetector
    {
        bool IsInterferingAntivirusInstalled();
    }
}
