using System;
using System.Security;
using Microsoft.Win32;

namespace LorbeRel.Infrastructure.Browser;

/// <summary>
/// Names the user's default web browser by the program id Windows associates with https links
/// (for example "ChromeHTML" or "MSEdgeHTM"). "unknown" when no association can be read.
/// </summary>
public class BrowserInfoProvider : IBrowserInfoProvider, LorbeRel.Core.Browser.IBrowserInfoProvider
{
    public const string Unknown = "unknown";

    private const string UserChoiceKey =
        @"Software\Microsoft\Windows\Shell\Associations\UrlAssociations\https\UserChoice";

    public string GetDefaultBrowser()
    {
        try
        {
            using var key = Registry.CurrentUser.OpenSubKey(UserChoiceKey);
            var progId = key?.GetValue("ProgId") as string;
            return string.IsNullOrWhiteSpace(progId) ? Unknown : progId;
        }
        catch (Exception e) when (e is SecurityException or UnauthorizedAccessException or PlatformNotSupportedException)
        {
            return Unknown;
        }
    }
}
