/*
 * Turns threat-protection scan records into list rows and status pairs for the threat-protection
 * screens, and rewrites scan records in place before they are displayed. The two Map methods
 * project live scans and finished file activity into row models. Each row splits its path into a
 * name and an extension, and history rows get their status, action and display status from the
 * private helpers. GetHistoryItemStatus returns a status type with its translated text, branching
 * on the threat type. LocalizeScanResultMessage and RemoveArchiveScanResultsFromDoubleExtension
 * change a FileActivityDetails in place, so anything later derived from its Threat or ScanResults
 * reflects their changes.
 */
using LorbeRel.Application.ViewModels.ThreatProtection.Files;
using FileHistoryItemStatusTypes = LorbeRel.Application.Core.ViewModels.ThreatProtection.Files.FileHistoryItemStatusTypes;
using FileHistoryItemActionTypes = LorbeRel.Application.Core.ViewModels.ThreatProtection.Files.FileHistoryItemActionTypes;
using LorbeRel.Core.Enums;
using LorbeRel.Core.Extensions;
using LorbeRel.Core.Models.ThreatProtection;
using LorbeRel.Resources;
using LorbeRel.Shared;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace LorbeRel.Application.ViewModels.ThreatProtection
{
    public static class ThreatProtectionHelper
    {
        /// <summary>
        /// The projection is lazy: no row is built until the result is enumerated, and each
        /// enumeration creates new row models. For a path such as C:\dl\report.pdf.exe the name is
        /// report.pdf and the extension is .exe.
        /// </summary>
        public static IEnumerable<FileNowScanningItemModel> MapToNowScanningList(this IEnumerable<FileInScanInfo> result)
        {
            return result.Select(nowScanningItem => new FileNowScanningItemModel
            {
                Id = nowScanningItem.Id,
                FileName = Path.GetFileNameWithoutExtension(nowScanningItem.FilePath),
                FileExtension = Path.GetExtension(nowScanningItem.FilePath),
                Status = TranslationKeys.ThreatProtectionFilesNowScanning.GetValue(),
                Model = nowScanningItem
            });
        }

        /// <summary>
        /// Also lazy, so status, action and display status are computed from the record's state at
        /// enumeration time, not at the time of this call.
        /// </summary>
        public static IEnumerable<FileHistoryItemModel> MapToHistoryList(this IEnumerable<FileActivityDetails> result)
        {
            return result.Select(historyItem => new FileHistoryItemModel
            {
                Id = historyItem.Id,
                FileName = Path.GetFileNameWithoutExtension(historyItem.FilePath),
                FileExtension = Path.GetExtension(historyItem.FilePath),
                Status = GetStatus(historyItem),
                Action = GetAction(historyItem),
                DisplayStatus = GetDisplayStatus(historyItem),
                Model = historyItem
            });
        }

        public static (FileStatusType Type, string Text) GetHistoryItemStatus(this FileActivityDetails item)
        {
            switch (item.Threat)
            {
                case ThreatType.NotDetected:
                    return (FileStatusType.Protected, TranslationKeys.ThreatProtectionFileProtected.GetValue());
                case ThreatType.Unknown:
                    // Unknown threats are split by scan outcome and malware by file action in the
                    // private helpers below; any other threat value falls to Skipped.
                    return GetUnknownItemStatus(item);
                case ThreatType.Malwares:
                    return GetMalwareItemStatus(item);
                default:
                    return (FileStatusType.Skipped, TranslationKeys.LoggedOut_ItemUnavailable.GetValue());
            }
        }
        
        public static void LocalizeScanResultMessage(this FileActivityDetails item)
        {
            // Counted once up front; the status prefix below is added only when the record holds
            // two or more results.
            var multipleScanResults = item.ScanResults.Count() > 1;
            foreach (var scanResult in item.ScanResults)
            {
                var messageId = string.Empty;
                // The message id is built into an enum name, so id 3 looks up
                // ThreatProtectionFilesScanStatus_3. If no such key exists, or its translation is
                // blank, the raw Message is kept.
                if (Enum.TryParse($"ThreatProtectionFilesScanStatus_{scanResult.Details.MessageId}",
                        out TranslationKeys parsedMessageId))
                {
                    messageId = parsedMessageId.GetValue();
                }

                scanResult.Details.LocalizedMessage = string.IsNullOrWhiteSpace(messageId)
                    ? scanResult.Details.Message
                    : messageId;

                // Runs after the fallback, so a malware result left with no text from either
                // source shows the status name itself.
                if (scanResult.Status == ScanStatus.Malware &&
                    string.IsNullOrWhiteSpace(scanResult.Details.LocalizedMessage))
                {
                    scanResult.Details.LocalizedMessage = scanResult.Status.ToString();
                }

                // With several results, these three statuses get the translated status and a
                // period as a prefix. A NotDetected result with message X becomes the NotDetected
                // translation followed by ". X"; with a single result the text is left unchanged.
                if (scanResult.Status is ScanStatus.NotDetected or ScanStatus.InfectionRemoved or ScanStatus.ScanFail)
                {
                    var type = multipleScanResults ? $"{scanResult.Status.GetTranslation()}. " : string.Empty;
                    scanResult.Details.LocalizedMessage = $"{type}{scanResult.Details.LocalizedMessage}";
                }
            }
        }
        
        public static void RemoveArchiveScanResultsFromDoubleExtension(this FileActivityDetails item)
        {
            var multipleScanResults = item.ScanResults.Count();
            // Records with zero or one result are left untouched.
            if (multipleScanResults <= 1)
            {
                return;
            }

            // The last result's folder is its Path with its FileName trimmed from the end,
            // ignoring case.
            var lastItem = item.ScanResults.Last();
            var lastScanResultPath = lastItem.Path.RemoveEndIgnoringCase(lastItem.FileName);
            // The record collapses only when the last result identified just the file type and
            // every earlier result is non-malware and in a different folder from the last. In that
            // case the record is marked NotDetected and reduced to the last result. For example,
            // with folders A, A and B, B's result OnlyFiletypeIdentified and none malware, only
            // the B result is kept.
            if (lastItem.Status == ScanStatus.OnlyFiletypeIdentified &&
                item.ScanResults.Take(multipleScanResults - 1).All(r =>
                    r.Status != ScanStatus.Malware &&
                    !string.Equals(r.Path.RemoveEndIgnoringCase(r.FileName),
                        lastScanResultPath, StringComparison.OrdinalIgnoreCase)))
            {
                item.Threat = ThreatType.NotDetected;
                item.ScanResults = new[] { lastItem };
            }
        }

        private static FileHistoryItemStatusTypes GetStatus(FileActivityDetails item)
        {
            switch (item.Threat)
            {
                case ThreatType.Malwares:
                    return FileHistoryItemStatusTypes.Malware;
                case ThreatType.NotDetected:
                    // A NotDetected record with any result that only identified the file type is
                    // unknown but safe rather than clean.
                    if (item.ScanResults.Any(x => x.Status == ScanStatus.OnlyFiletypeIdentified))
                    {
                        return FileHistoryItemStatusTypes.UnknownButSafe;
                    }

                    return FileHistoryItemStatusTypes.Clean;

                case ThreatType.Unknown:
                    // Unknown threats count as safe only when the scan finished clean and the file
                    // was kept.
                    if (item.Outcome == ScanOutcome.Clean && item.Action == FileAction.Kept)
                    {
                        return FileHistoryItemStatusTypes.UnknownButSafe;
                    }

                    return FileHistoryItemStatusTypes.CouldNotScan;
                default:
                    return FileHistoryItemStatusTypes.UnknownStatus;
            }
        }

        private static FileHistoryItemActionTypes GetAction(FileActivityDetails item)
        {
            switch (item.Action)
            {
                case FileAction.Deleted:
                    return FileHistoryItemActionTypes.Deleted;
                case FileAction.DeletingFailed:
                    return FileHistoryItemActionTypes.FailedToDelete;
                case FileAction.Kept:
                    // A kept file whose scan was cancelled shows as canceled; actions not listed
                    // here fall through to UnknownAction.
                    if (item.Outcome == ScanOutcome.Cancelled)
                    {
                        return FileHistoryItemActionTypes.Canceled;
                    }

                    return FileHistoryItemActionTypes.Kept;
            }

            return FileHistoryItemActionTypes.UnknownAction;
        }

        private static FileHistoryItemDisplayStatusTypes GetDisplayStatus(FileActivityDetails item)
        {
            // Branch order matters. Malware deletion results come first. Next, any failed scan
            // result, or any result with message id 6, gives Failed even for a NotDetected record,
            // before the clean and double-extension checks are reached.
            if (item.Threat == ThreatType.Malwares && item.Action == FileAction.Deleted)
            {
                return FileHistoryItemDisplayStatusTypes.MalwareDeleted;
            }
            else if (item.Threat == ThreatType.Malwares && item.Action == FileAction.DeletingFailed)
            {
                return FileHistoryItemDisplayStatusTypes.MalwareDeletionFailed;
            }
            else if (item.ScanResults.Any(x => x.Status == ScanStatus.ScanFail) ||
                     item.ScanResults.Any(x => x.Details.MessageId == 6))
            {
                return FileHistoryItemDisplayStatusTypes.Failed;
            }
            else if (item.Threat == ThreatType.NotDetected)
            {
                if (item.ScanResults.Any(x => x.Status == ScanStatus.OnlyFiletypeIdentified))
                {
                    return FileHistoryItemDisplayStatusTypes.DoubleExtension;
                }

                return FileHistoryItemDisplayStatusTypes.Clean;
            }
            else if (item.ScanResults.Any(x => x.Status == ScanStatus.NotDetected))
            {
                return FileHistoryItemDisplayStatusTypes.Clean;
            }

            return FileHistoryItemDisplayStatusTypes.UnknownAction;
        }

        private static (FileStatusType Type, string Text) GetUnknownItemStatus(FileActivityDetails item)
        {
            switch (item.Outcome)
            {
                case ScanOutcome.Clean:
                    // A clean outcome on an unknown threat is Unscannable but carries the same
                    // protected text used for NotDetected.
                    return (FileStatusType.Unscannable, TranslationKeys.ThreatProtectionFileProtected.GetValue());
                case ScanOutcome.Interrupted:
                case ScanOutcome.Cancelled:
                    return (FileStatusType.Stopped, TranslationKeys.ThreatProtectionFileStopped.GetValue());
                default:
                    return (FileStatusType.Skipped, TranslationKeys.LoggedOut_ItemUnavailable.GetValue());
            }
        }

        private static (FileStatusType Type, string Text) GetMalwareItemStatus(FileActivityDetails item)
        {
            switch (item.Action)
            {
                case FileAction.Deleted:
                    return (FileStatusType.Deleted, TranslationKeys.ThreatProtectionFileDumped.GetValue());
                case FileAction.DeletingFailed:
                    return (FileStatusType.DeletionFailed, TranslationKeys.ThreatProtectionFileNotDumped.GetValue());
                default:
                    return (FileStatusType.Skipped, TranslationKeys.LoggedOut_ItemUnavailable.GetValue());
            }
        }
    }
}
