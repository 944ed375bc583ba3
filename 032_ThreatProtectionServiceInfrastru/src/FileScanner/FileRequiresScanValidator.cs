/*
 * Validate returns false only for zone 1, named the internet zone, and true for every other zone.
 */
using ThreatProtectionService.Core.Interfaces.FileScanner;

namespace ThreatProtectionService.Infrastructure.FileScanner;

public class FileRequiresScanValidator : IFileRequiresScanValidator
{
    public bool Validate(int zone)
    {
        const int zoneInternet = 1;

        return zone != zoneInternet;
    }
}
