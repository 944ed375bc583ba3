/*
 * Converts threat protection IPC DTOs into core models, and converts settings and categories back
 * into DTOs. The partial methods are implemented by Mapperly from MapperAttribute. The
 * hand-written private MapTo methods define how each element type is converted. In these methods a
 * null string or array leaves the target's default value in place. Enum values are cast by their
 * number. Ids are parsed as GUIDs.
 */
using System;
using ThreatProtection.Contracts;
using ThreatProtection.Contracts.Ipc.Models;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Models.Settings;
using LorbeRel.Core.Models.ThreatProtection;
using Riok.Mapperly.Abstractions;
using ScanResult = LorbeRel.Core.Models.ThreatProtection.ScanResult;
using ThreatProtectionSettings = LorbeRel.Core.Models.Settings.ThreatProtectionSettings;

namespace LorbeRel.Infrastructure.ThreatProtection;

[MapperAttribute]
internal static partial class ThreatProtectionMapper
{
    /// <summary>
    /// Each array overload keeps the length and order of its input. One failing element makes the
    /// whole call fail.
    /// </summary>
    public static partial WebCategory[] MapArray(WebCategoryDto[] webCategoryDtos);
    public static partial ReferrerModel[] MapArray(ReferrerDto[] referrerDtos);
    public static partial ReferrerInfo[] MapArray(ReferrerInfoDto[] referrerInfoDtos);
    public static partial FileActivityDetails[] MapArray(FileActivityDetailsDto[] fileActivityDetailsDtos);
    public static partial FileInScanInfo[] MapArray(FileInScanDto[] fileInScanDtos);
    public static partial FileActivityEvent Map(FileActivityEventDto fileActivityEventDto);
    public static partial VulnerableApp[] MapArray(VulnerableAppDto[] vulnerableAppDto);
    public static partial ThreatProtectionSettingsDto Map(ThreatProtectionSettings threatProtectionSettings);
    public static partial BlockableCategoryDto Map(BlockableCategory category);

    /// <summary>
    /// A null Category leaves the value set by the WebCategory constructor, so it does not
    /// overwrite it with null.
    /// </summary>
    private static WebCategory MapToWebCategory(WebCategoryDto source)
    {
        WebCategory target = new();

        if (source.Category != null)
        {
            target.Category = source.Category;
        }
        target.Id = source.Id;
        target.Enabled = source.Enabled;
        return target;
    }

    private static ReferrerModel MapToReferrerModel(ReferrerDto source)
    {
        ReferrerModel target = new();

        if (source.ReferrerName != null)
        {
            target.ReferrerName = source.ReferrerName;
        }
        target.ReferrerId = source.ReferrerId;
        // The cast has no range check. For example, a DTO value of 7 with no matching FilterState
        // member stays 7 in the model.
        target.FilterState = (FilterState)source.FilterState;
        target.BlockedCount = source.BlockedCount;
        target.AllowedCount = source.AllowedCount;
        target.StatsBlockCount = source.StatsBlockCount;
        target.Timestamp = source.Timestamp;
        return target;
    }

    private static ReferrerInfo MapToReferrerInfo(ReferrerInfoDto source)
    {
        ReferrerInfo target = new();

        if (source.Category != null)
        {
            target.Category = source.Category;
        }
        if (source.Urls != null)
        {
            // Nested URL arrays are copied with the manual loop below.
            target.Urls = MapToUrlInfoArray(source.Urls);
        }
        return target;
    }

    private static FileActivityDetails MapToFileActivityDetails(FileActivityDetailsDto source)
    {
        FileActivityDetails target = new();

        if (source.FilePath != null)
        {
            target.FilePath = source.FilePath;
        }
        if (source.FileOrigin != null)
        {
            target.FileOrigin = source.FileOrigin;
        }
        if (source.ScanResults != null)
        {
            target.ScanResults = MapToScanResultArray(source.ScanResults);
        }
        // Guid.Parse throws when Id is null or not in GUID format, so one bad record stops the
        // whole MapArray call.
        target.Id = Guid.Parse(source.Id);
        target.Threat = (ThreatType)source.Threat;
        target.Outcome = (ScanOutcome)source.Outcome;
        target.Action = (FileAction)source.Action;
        target.ScanDate = source.ScanDate;
        return target;
    }

    private static FileInScanInfo MapToFileInScanInfo(FileInScanDto source)
    {
        FileInScanInfo target = new();

        if (source.FilePath != null)
        {
            target.FilePath = source.FilePath;
        }
        if (source.FileOrigin != null)
        {
            target.FileOrigin = source.FileOrigin;
        }
        // Same GUID rule as for file activity details.
        target.Id = Guid.Parse(source.Id);
        return target;
    }

    private static VulnerableApp MapToVulnerableApp(VulnerableAppDto source)
    {
        VulnerableApp target = new();

        if (source.Name != null)
        {
            target.Name = source.Name;
        }
        if (source.Version != null)
        {
            target.Version = source.Version;
        }
        if (source.Description != null)
        {
            target.Description = source.Description;
        }
        if (source.FixedVersion != null)
        {
            target.FixedVersion = source.FixedVersion;
        }
        if (source.Icon != null)
        {
            target.Icon = source.Icon;
        }
        // Severity is copied as is, without a null check or cast.
        target.Severity = source.Severity;
        return target;
    }

    private static UrlInfo MapToUrlInfo(UrlInfoDto source)
    {
        UrlInfo target = new();

        if (source.Url != null)
        {
            target.Url = source.Url;
        }
        target.UrlId = source.UrlId;
        target.FilterState = (FilterState)source.FilterState;
        target.Timestamp = source.Timestamp;
        return target;
    }

    /// <summary>
    /// Builds a new array of the same length and maps each element in place. An empty input gives
    /// an empty array.
    /// </summary>
    private static UrlInfo[] MapToUrlInfoArray(UrlInfoDto[] source)
    {
        UrlInfo[] target = new UrlInfo[source.Length];
        for (int i = 0; i < source.Length; i++)
        {
            target[i] = MapToUrlInfo(source[i]);
        }

        return target;
    }

    private static ScanResult MapToScanResult(ScanResultDto source)
    {
        ScanResult target = new();

        if (source.FileName != null)
        {
            target.FileName = source.FileName;
        }
        if (source.Path != null)
        {
            target.Path = source.Path;
        }
        target.Status = (ScanStatus)source.Status;
        // Details is always passed on to MapToScanDetails, without the null guard used for the
        // string fields.
        target.Details = MapToScanDetails(source.Details);
        return target;
    }

    private static ScanResult[] MapToScanResultArray(ScanResultDto[] source)
    {
        // Uses the same index-by-index copy as MapToUrlInfoArray, keeping the input order.
        ScanResult[] target = new ScanResult[source.Length];
        for (int i = 0; i < source.Length; i++)
        {
            target[i] = MapToScanResult(source[i]);
        }

        return target;
    }

    private static ScanDetails MapToScanDetails(ScanDetailsDto source)
    {
        ScanDetails target = new();

        if (source.Message != null)
        {
            target.Message = source.Message;
        }
        // Only Message is guarded. The two ids are copied directly.
        target.ErrorId = source.ErrorId;
        target.MessageId = source.MessageId;
        return target;
    }
}
