/*
 * Image for a notification, pairing a Uri with its image type. Two images are equal when both the
 * Uri and the type match, and the hash combines the same two values.
 */
using System;

namespace LorbeRel.Core.Models.ToastNotifications.Notifications;

public class NotificationImage
{
    public NotificationImage(Uri uri, NotificationImageTypes imageType)
    {
        Uri = uri;
        ImageType = imageType;
    }
    public Uri Uri { get; }

    public NotificationImageTypes ImageType { get; }

    public override bool Equals(object obj)
    {
        var other = obj as NotificationImage;
        return Uri.Equals(other?.Uri)
               && ImageType == other?.ImageType;
    }

    public override int GetHashCode()
    {
        return (Uri, ImageType).GetHashCode();
    }
}
