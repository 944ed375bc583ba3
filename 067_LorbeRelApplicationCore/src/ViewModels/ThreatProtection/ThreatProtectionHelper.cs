/*
 * Extension methods that turn threat protection scan records into list models and localized status
 * text for the file activity views. The two mappers split each file path into a name and an
 * extension and keep the source record as Model. Now-scanning entries always get the scanning
 * label, while history entries get status and action enums from private switches.
 * GetHistoryItemStatus gives a status type plus translated text, delegating Unknown and Malware
 * threats to helpers keyed on outcome and action. LocalizeScanResultMessage writes a display
 * message into every scan result of a record, in place.
 */
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.ThreatProtection.Files;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LorbeRel.Application.Core.ViewModels.ThreatProtection
{
    public static class ThreatProtectionHelper
    {
        public static IEnumerable<FileNowScanningItemModel> MapToNowScanningList(
            this IEnumerable<FileInScanInfo> result)
        {
            // Select is deferred: models are built when the result is enumerated, and each
            // enumeration creates new instances.
            return result.Select(nowScanningItem => new FileNowScanningItemModel
            {
                Id = nowScanningItem.Id,
                FileName = Path.GetFileNameWithoutExtension(nowScanningItem.FilePath),
                FileExtension = Path.GetExtension(nowScanningItem.FilePath),
                Status = TranslationKeys.ThreatProtectionFilesStatusScanning.GetValue(),
                Model = nowScanningItem
            });
        }

        /// <summary>
        /// History models get their status and action from GetStatus and GetAction, not from
        /// GetHistoryItemStatus.
        /// </summary>
        public static IEnumerable<FileHistoryItemModel> MapToHistoryList(
            this IEnumerable<FileActivityDetails> result)
        {
            return result.Select(historyItem => new FileHistoryItemModel
            {
                Id = historyItem.Id,
                FileName = Path.GetFileNameWithoutExtension(historyItem.FilePath),
                FileExtension = Path.GetExtension(historyItem.FilePath),
                Status = GetStatus(historyItem),
                Action = GetAction(historyItem),
                Model = historyItem
            });
        }

        public static (FileStatusType StatusType, string TranslatedStatus) GetHistoryItemStatus(
            this FileActivityDetails item)
        {
            // Example: Malware with Action Erase yields FileDeleted and its translated text. A
            // threat value not listed falls to None with the unknown label.
            return item.Threat switch
            {
                ThreatType.Threat =>
                    (FileStatusType.InfectionDeleted,
                        TranslationKeys.ThreatProtectionFilesStatusInfectionDeleted.GetValue()),
                ThreatType.Unknown => item.GetUnknownItemStatus(),
                ThreatType.Malware => item.GetMalwareItemStatus(),
                _ => (FileStatusType.None,
                    TranslationKeys.ThreatProtectionFilesStatusUnknown.GetValue())
            };
        }

        public static void LocalizeScanResultMessage(this FileActivityDetails item)
        {
            // More than one scan result is treated as an archive, which adds a status prefix
            // below.
            bool isMalwareDetectedInArchive = item.ScanResults.Count() > 1;
            foreach (var scanResult in item.ScanResults)
            {
                string messageId = string.Empty;
                // The scan's message id is turned into a TranslationKeys name. An id without a
                // matching key leaves messageId empty.
                if (Enum.TryParse(
                    $"ThreatProtectionFilesScanStatus_{scanResult.Details.MessageId}",
                    out TranslationKeys resultMessageId))
                {
                    messageId = resultMessageId
                        .GetValue();
                }

                // Falls back to the engine's raw message when no translation was found or the
                // translation is blank.
                scanResult.Details.LocalizedMessage =
                    string.IsNullOrWhiteSpace(messageId) ?
                        scanResult.Details.Message : messageId;

                // Webshield has a special case, no information provided
                if (scanResult.Status == ScanStatus.Webshield &&
                    string.IsNullOrWhiteSpace(scanResult.Details.LocalizedMessage))
                {
                    scanResult.Details.LocalizedMessage =
                        scanResult.Status.ToString();
                }

                // Only these three statuses get a prefix, and only for archives. With two Malware
                // results, each message becomes the translated status, a period and a space, then
                // the localized message. A single result stays unprefixed.
                if (scanResult.Status == ScanStatus.Pwned ||
                    scanResult.Status == ScanStatus.Malware ||
                    scanResult.Status == ScanStatus.Phishing)
                {
                    string detectionsCountInArchive = isMalwareDetectedInArchive ?
                        $"{scanResult.Status.GetTranslation()}. " :
                        string.Empty;

                    scanResult.Details.LocalizedMessage =
                        $"{detectionsCountInArchive}{scanResult.Details.LocalizedMessage}";
                }
            }
        }

        private static FileHistoryItemStatusTypes
            GetStatus(FileActivityDetails item)
        {
            // The guarded Unknown arm must stay above the plain Unknown arm, since switch arms
            // match top to bottom.
            return item.Threat switch
            {
                ThreatType.Malware => FileHistoryItemStatusTypes.Malware,
                ThreatType.Threat => FileHistoryItemStatusTypes.Clean,
                ThreatType.Unknown
                    when item.Outcome == ScanOutcome.Deferred &&
                         item.Action == FileAction.Unknown =>
                    FileHistoryItemStatusTypes.UnknownButSafe,
                ThreatType.Unknown => FileHistoryItemStatusTypes.CouldNotScan,
                _ => FileHistoryItemStatusTypes.UnknownStatus
            };
        }

        private static FileHistoryItemActionTypes
            GetAction(FileActivityDetails item)
        {
            // The same ordering rule applies here: Interrupted Unknown actions map to Canceled,
            // and every other Unknown action maps to Kept.
            return item.Action switch
            {
                FileAction.Erase => FileHistoryItemActionTypes.Deleted,
                FileAction.FailedToErase => FileHistoryItemActionTypes.FailedToDelete,
                FileAction.Unknown when item.Outcome == ScanOutcome.Interrupted =>
                    FileHistoryItemActionTypes.Canceled,
                FileAction.Unknown =>
                    FileHistoryItemActionTypes.Kept,
                _ => FileHistoryItemActionTypes.UnknownAction
            };
        }

        private static (FileStatusType StatusType, string TranslatedStatus) GetUnknownItemStatus(
            this FileActivityDetails item)
        {
            // Deferred means the file could not be scanned. Ok and Interrupted are both shown as
            // cancelled for an Unknown threat.
            return item.Outcome switch
            {
                ScanOutcome.Deferred =>
                    (FileStatusType.CouldNotScan,
                        TranslationKeys.CouldNotBeScanned.GetValue()),
                ScanOutcome.Ok or ScanOutcome.Interrupted =>
                    (FileStatusType.Cancelled,
                        TranslationKeys.ThreatProtectionFilesStatusCanceled.GetValue()),
                _ =>
                    (FileStatusType.None,
                        TranslationKeys.ThreatProtectionFilesStatusUnknown.GetValue())
            };
        }

        private static (FileStatusType StatusType, string TranslatedStatus) GetMalwareItemStatus(
            this FileActivityDetails item)
        {
            // Any action other than Erase or FailedToErase, including Unknown, shows the unknown
            // label.
            return item.Action switch
            {
                FileAction.Erase =>
                    (FileStatusType.FileDeleted,
                        TranslationKeys.ThreatProtectionFilesStatusFileDeleted.GetValue()),
                FileAction.FailedToErase =>
                    (FileStatusType.FailedToDelete,
                        TranslationKeys.ThreatProtectionFilesStatusFailedToDeleteFile.GetValue()),
                _ =>
                    (FileStatusType.None,
                        TranslationKeys.ThreatProtectionFilesStatusUnknown.GetValue())
            };
        }
    }
}
