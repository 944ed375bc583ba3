/*
 * Reports file-validation outcomes (block, pass, mark as unknown) as analytics events through
 * static moosethreatprotectionappcsharp send calls. AnalyticsResultHelper.ParseResult turns each
 * returned value into a ThreatProtectionAppAnalyticsResult. Every public method takes the same
 * path. It fixes the status (success or runtime-exception failure) and the App trigger, replaces
 * null strings with empty ones, and sends a SHA-256 hex digest in the file-name position instead
 * of the name itself. Block events send OptBool false, while pass and unknown events send true.
 * The class keeps no fields, so calls need no particular order.
 */
using System;
using System.Linq;
using System.Security.Cryptography;
using System.Text;
using FendaTo.ThreatProtectionApp.Enums;
using FendaTo.ThreatProtectionApp.Interfaces;
using FendaTo.ThreatProtectionApp.Internal;

namespace FendaTo.ThreatProtectionApp
{
    public class FileValidationEvents : IFileValidationEvents
    {
        /// <summary>
        /// The hash argument is forwarded as given, with only null replaced, while the file name is
        /// reduced to its digest; when the caller omits malwareName, "N/A" is sent.
        /// </summary>
        public ThreatProtectionAppAnalyticsResult FileValidationBlockFailure(int duration, string fileName,
            string hash, long size, string extension, string malwareCategory, string malwareName = "N/A") =>
            AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_serviceQuality_fileValidation_block(duration,
                ThreatprotectionappEventStatus.ThreatprotectionappEventStatusFailureDueToRuntimeException,
                ThreatprotectionappEventTrigger.ThreatprotectionappEventTriggerApp, EnsureNotNullBecauseItBrakesTheLibrary(hash),
                ComputeSha256Hash(fileName), size, EnsureNotNullBecauseItBrakesTheLibrary(extension),
                ThreatprotectionappOptBool.ThreatprotectionappOptBoolFalse, EnsureNotNullBecauseItBrakesTheLibrary(malwareCategory),
                EnsureNotNullBecauseItBrakesTheLibrary(malwareName)));

        public ThreatProtectionAppAnalyticsResult FileValidationBlockSuccess(int duration, string fileName,
            string hash, long size, string extension, string malwareCategory, string malwareName = "N/A") =>
            AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_serviceQuality_fileValidation_block(duration,
                ThreatprotectionappEventStatus.ThreatprotectionappEventStatusSuccess,
                ThreatprotectionappEventTrigger.ThreatprotectionappEventTriggerApp, EnsureNotNullBecauseItBrakesTheLibrary(hash),
                ComputeSha256Hash(fileName), size, EnsureNotNullBecauseItBrakesTheLibrary(extension),
                ThreatprotectionappOptBool.ThreatprotectionappOptBoolFalse, EnsureNotNullBecauseItBrakesTheLibrary(malwareCategory),
                EnsureNotNullBecauseItBrakesTheLibrary(malwareName)));

        /// <summary>
        /// Uses the pass send call with the failure status, so OptBool stays true as in the other
        /// pass and unknown events.
        /// </summary>
        public ThreatProtectionAppAnalyticsResult FileValidationPassFailure(int duration, string fileName,
            string hash, long size, string extension, string malwareCategory, string malwareName = "N/A") =>
            AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_serviceQuality_fileValidation_pass(duration,
                ThreatprotectionappEventStatus.ThreatprotectionappEventStatusFailureDueToRuntimeException,
                ThreatprotectionappEventTrigger.ThreatprotectionappEventTriggerApp, EnsureNotNullBecauseItBrakesTheLibrary(hash),
                ComputeSha256Hash(fileName), size, EnsureNotNullBecauseItBrakesTheLibrary(extension),
                ThreatprotectionappOptBool.ThreatprotectionappOptBoolTrue, EnsureNotNullBecauseItBrakesTheLibrary(malwareCategory),
                EnsureNotNullBecauseItBrakesTheLibrary(malwareName)));

        /// <summary>
        /// Category and name are fixed to an empty string and "N/A", so no malware details can be
        /// supplied for an unknown file.
        /// </summary>
        public ThreatProtectionAppAnalyticsResult FileValidationUnknownSuccess(int duration, string fileName,
            string hash, long size, string extension) =>
            AnalyticsResultHelper.ParseResult(
                moosethreatprotectionappcsharp.threatprotectionapp_send_serviceQuality_fileValidation_markAsUnknown(duration,
                    ThreatprotectionappEventStatus.ThreatprotectionappEventStatusSuccess,
                    ThreatprotectionappEventTrigger.ThreatprotectionappEventTriggerApp, EnsureNotNullBecauseItBrakesTheLibrary(hash),
                    ComputeSha256Hash(fileName), size, EnsureNotNullBecauseItBrakesTheLibrary(extension),
                    ThreatprotectionappOptBool.ThreatprotectionappOptBoolTrue, string.Empty,
                    "N/A"));

        /// <summary>
        /// malwareCategory defaults to an empty string only when the call is made on this class
        /// type; through the interface it must be passed.
        /// </summary>
        public ThreatProtectionAppAnalyticsResult FileValidationPassSuccess(int duration, string fileName, string hash,
            long size, string extension, string malwareCategory = "", string malwareName = "N/A") =>
            AnalyticsResultHelper.ParseResult(moosethreatprotectionappcsharp.threatprotectionapp_send_serviceQuality_fileValidation_pass(duration,
                ThreatprotectionappEventStatus.ThreatprotectionappEventStatusSuccess,
                ThreatprotectionappEventTrigger.ThreatprotectionappEventTriggerApp, EnsureNotNullBecauseItBrakesTheLibrary(hash),
                ComputeSha256Hash(fileName), size, EnsureNotNullBecauseItBrakesTheLibrary(extension),
                ThreatprotectionappOptBool.ThreatprotectionappOptBoolTrue, EnsureNotNullBecauseItBrakesTheLibrary(malwareCategory),
                EnsureNotNullBecauseItBrakesTheLibrary(malwareName)));

        private static T MapTo<T>(FileCleanState state) where T : struct, IConvertible
        {
            if (!typeof(T).IsEnum)
            {
                throw new ArgumentException("T must be an enumerated type");
            }

            return Enum.GetValues(typeof(T)).Cast<T>().Single(x => x.ToString().EndsWith(state.ToString()));
        }

        /// <summary>
        /// Null becomes an empty string, and any other value, including an empty one, passes
        /// through unchanged, so every string handed to the send calls is non-null.
        /// </summary>
        private static string EnsureNotNullBecauseItBrakesTheLibrary(string value) => value ?? "";

        /// <summary>
        /// Hashes the UTF-8 bytes of the input, treating null as an empty string, and renders the
        /// 32-byte digest as 64 lowercase hex characters.
        /// </summary>
        private static string ComputeSha256Hash(string rawData)
        {
            // A new SHA256 instance is created for each call and disposed by the using block when
            // the digest is built.
            using (var sha256Hash = SHA256.Create())
            {
                // ComputeHash - returns byte array  
                byte[] bytes = sha256Hash.ComputeHash(Encoding.UTF8.GetBytes(rawData ?? ""));

                // Convert byte array to a string   
                var builder = new StringBuilder();
                foreach (var b in bytes)
                {
                    // The "x2" format keeps each byte two characters wide, so 0x0A becomes "0a"
                    // rather than "a" and the output length stays fixed.
                    builder.Append(b.ToString("x2"));
                }

                return builder.ToString();
            }
        }
    }
}
