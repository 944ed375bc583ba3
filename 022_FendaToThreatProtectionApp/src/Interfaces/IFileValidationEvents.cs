/*
 * Declares the five file-validation analytics calls, each returning the parsed result of one sent
 * event, implemented by FileValidationEvents.
 */
using FendaTo.ThreatProtectionApp.Enums;

namespace FendaTo.ThreatProtectionApp.Interfaces
{
    public interface IFileValidationEvents
    {
        ThreatProtectionAppAnalyticsResult FileValidationBlockFailure(int duration, string name, string hash,
            long size, string extension, string malwareCategory, string malwareName = "N/A");

        ThreatProtectionAppAnalyticsResult FileValidationBlockSuccess(int duration, string name, string hash, long size,
            string type, string malwareCategory, string malwareName = "N/A");

        ThreatProtectionAppAnalyticsResult FileValidationPassFailure(int duration, string name, string hash, long size,
            string type, string malwareCategory, string malwareName = "N/A");

        /// <summary>
        /// malwareCategory has no default here, so it is required whenever this interface is the
        /// static type of the call.
        /// </summary>
        ThreatProtectionAppAnalyticsResult FileValidationPassSuccess(int duration, string name, string hash, long size,
            string type, string malwareCategory, string malwareName = "N/A");

        /// <summary>
        /// Takes no malware details; the implementation sends fixed values for them.
        /// </summary>
        ThreatProtectionAppAnalyticsResult FileValidationUnknownSuccess(int duration, string fileName, string hash,
            long size, string extension);
    }
}
