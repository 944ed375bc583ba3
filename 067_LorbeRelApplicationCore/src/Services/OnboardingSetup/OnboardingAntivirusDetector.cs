/*
 * Reports whether an antivirus from a fixed list of product names is installed. Each call asks the
 * injected provider for the system's antivirus entries and matches their names against the static
 * array.
 */
using System.Linq;
using LorbeRel.Application.Core.Services.OnboardingSetup.Interfaces;
using LorbeRel.Core.Models.ThreatProtection.Initiator;
using LorbeRel.Infrastructure.AntivirusDetector;

namespace LorbeRel.Application.Core.Services.OnboardingSetup;

public class OnboardingAntivirusDetector : IOnboardingAntivirusDetector
{
    private static readonly string[] _interferingAvs = new []
    {
        "Avast Antivirus", 
        "AVG Antivirus",
        "Sophos Intercept X"
    };
    
    private readonly AntivirusListProvider _antivirusListProvider;
    
    public OnboardingAntivirusDetector(AntivirusListProvider antivirusListProvider)
    {
        _antivirusListProvider = antivirusListProvider;
    }

    /// <summary>
    /// True when any antivirus the system reports has one of the listed names.
    /// </summary>
    public bool IsInterferingAntivirusInstalled()
    {
        // Array Contains uses the default, case-sensitive string comparison, so a reported name
        // that differs only in case or suffix does not match. An empty system list yields false.
        return _antivirusListProvider.GetAntivirusListFromSystem().Any(antivirus => _interferingAvs.Contains(antivirus.Name));
    }
}
