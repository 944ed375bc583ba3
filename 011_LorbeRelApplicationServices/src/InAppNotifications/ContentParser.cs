/*
 * Turns a notification's ContentV2 attributes into dynamic Content through the injected mapper,
 * passing ResolveNcImage so that each non-null image name becomes a CDN path before it is
 * validated. Any exception raised during mapping is logged and reported as an unsuccessful parse
 * instead of escaping.
 */
namespace LorbeRel.Application.Services.InAppNotifications;

using System;
using System.IO;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using LorbeRel.Core.Common;
using LorbeRel.Core.Errors;
using LorbeRel.Core.Interfaces.NotificationCenter;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;
using LorbeRel.Core.Models.NotificationCenter.Contracts;
using LorbeRel.Shared;

internal static class ContentParser
{
    /// <summary>
    /// When the mapper finds no items the result is (true, null), so a successful parse does not
    /// guarantee content.
    /// </summary>
    public async static Task<(bool IsParsed, Content? content)> TryParseDynamicContent(Attributes ncAttributes,
        IInAppNotificationsContentMapper contentMapper, ILogger log)
    {
        try
        {
            var content = await contentMapper.Map(ncAttributes.ContentV2, ResolveNcImage);
            return (true, content);
        }
        catch (NotificationContentValidationException exception)
        {
            // Validator rejections and any other failure, such as a cast error in the mapper, both
            // give (false, null) after logging; only the log message differs.
            log.LogError(exception, "Notification payload has not valid ContentV2 failed.");
            return (false, null);
        }
        catch (Exception exception)
        {
            log.LogError(exception, "Parsing ContentV2 failed.");
            return (false, null);
        }
    }

    /// <summary>
    /// Names without an extension get the PNG extension, e.g. "star" becomes "star" plus that
    /// extension, then the name is placed under the CDN image directory. No name gives an empty path.
    /// </summary>
    public static string ResolveNcImage(string fileName)
    {
        if (fileName.IsNullOrWhiteSpace())
        {
            return string.Empty;
        }

        var fileInfo = new FileInfo(fileName);
        // Extension is taken from the last dot, so "banner.v2" counts as having the extension
        // ".v2" and gets no suffix.
        if (fileInfo.Extension.IsNullOrWhiteSpace())
        {
            fileName += Consts.PngFileExtension;
        }

        // Path.Combine returns fileName by itself when it is already an absolute path.
        return Path.Combine(Resources.Properties.ConstResources.CdnImageDirectoryPath, fileName);
    }
}
