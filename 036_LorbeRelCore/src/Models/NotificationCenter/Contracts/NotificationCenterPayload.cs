/*
 * Maps the notification-center JSON message: the payload wraps a message holding a user-facing
 * notification and a data part with the event and its metadata. The event's attributes carry
 * texts, call-to-action names and URLs, flags, expiry, font size and both content versions.
 * Version-1 BaseContent lives in this namespace and version-2 in ContentV2, under the same class
 * names. Several attributes start from non-null defaults, so keys missing from the JSON still
 * leave usable values. OptIn, placed here as well, holds analytics credentials and compares by
 * value.
 */
using System;
using System.Text.Json.Serialization;
using LorbeRel.Core.Common;
using LorbeRel.Core.Models.NotificationCenter.Contracts.ContentV2;

namespace LorbeRel.Core.Models.NotificationCenter.Contracts;

public class NotificationCenterPayload
{
    [JsonPropertyName("message")]
    public Message Message { get; set; }
}

public class Message
{
    [JsonPropertyName("notification")] 
    public UserNotification UserNotification { get; set; }

    [JsonPropertyName("data")]
    public Data Data { get; set; }
}

public class Data
{
    [JsonPropertyName("event")]
    public Event Event { get; set; }

    [JsonPropertyName("metadata")]
    public Metadata Metadata { get; set; }
}

public class Event
{
    [JsonPropertyName("type")]
    [JsonConverter(typeof(InAppNotificationEventTypeConverter))]
    public InAppNotificationEventType Type { get; set; }

    [JsonPropertyName("attributes")]
    public Attributes Attributes { get; set; }

    /// <summary>
    /// Has no JsonPropertyName, unlike the other members here, so its JSON name follows the
    /// serializer's naming settings; its public setter lets code set it after reading.
    /// </summary>
    public bool IsUcpDarkWebMonitorEvent { get; set; }
}

public class Metadata
{
    [JsonPropertyName("message_id")]
    public string MessageId { get; set; }

    [JsonPropertyName("acked")]
    public bool Acked { get; set; }

    [JsonPropertyName("target_uid")]
    public string TargetUid { get; set; }
}

public class UserNotification
{
    [JsonPropertyName("title")]
    public string Title { get; set; }

    [JsonPropertyName("body")]
    public string Body { get; set; }

    /// <summary>
    /// Starts as an empty array, so an absent key leaves it empty; an explicit JSON null still
    /// replaces it with null.
    /// </summary>
    [JsonPropertyName("actions")]
    public Action[] Actions { get; set; } = Array.Empty<Action>();
}

public class Action
{
    [JsonPropertyName("name")]
    public string Name { get; set; }

    [JsonPropertyName("url")]
    public string Url { get; set; }
}

public class Attributes
{
    [JsonPropertyName("iconID")]
    public string Icon { get; set; }

    [JsonPropertyName("title")]
    public string Title { get; set; }

    [JsonPropertyName("body")]
    public string Body { get; set; }

    [JsonPropertyName("ctaName")]
    public string CtaName { get; set; }

    [JsonPropertyName("ctaNameExt")]
    public string CtaExtendedName { get; set; }

    [JsonPropertyName("ctaExtURL")]
    public string CtaExtendedUrl { get; set; }

    [JsonPropertyName("gaLabel")]
    public string AnalyticsLabel { get; set; }

    [JsonPropertyName("userLocale")]
    public string UserLocale { get; set; }

    [JsonPropertyName("disclNote")]
    public string DisclaimerNote { get; set; }

    [JsonPropertyName("dismissible")]
    public bool Dismissible { get; set; }

    [JsonPropertyName("trusted")]
    public bool Trusted { get; set; }

    /// <summary>
    /// Stays at DateTime.MaxValue when the key is absent; values that are present are parsed by
    /// NcExpiryTimeConverter.
    /// </summary>
    [JsonPropertyName("expiry")]
    [JsonConverter(typeof(NcExpiryTimeConverter))]
    public DateTime Expiry { get; set; } = DateTime.MaxValue;

    /// <summary>
    /// Defaults to 14 when the payload omits the key.
    /// </summary>
    [JsonPropertyName("mainBodyFontSize")]
    public double BodyFontSize { get; set; } = 14;

    [JsonPropertyName("content")]
    public BaseContent[] Content { get; set; } = Array.Empty<BaseContent>();

    /// <summary>
    /// Qualified as ContentV2.BaseContent because this namespace has its own version-1 BaseContent,
    /// which the Content property above uses.
    /// </summary>
    [JsonPropertyName("contentV2")]
    public ContentV2.BaseContent[] ContentV2 { get; set; } =
        Array.Empty<ContentV2.BaseContent>();

    [JsonPropertyName("breached_email")]
    public string BreachedEmail { get; set; }

    [JsonPropertyName("affected_machines")]
    public string[] AffectedMachines { get; set; } = Array.Empty<string>();

    [JsonPropertyName("cta")]
    public string Cta { get; set; }

    [JsonPropertyName("url")]
    public string Url { get; set; }
}

/// <summary>
/// Version-1 content base, whose kind is a ContentV1Type rather than the version-2 ContentType;
/// InAppNotificationContentConverter handles JSON for the whole type.
/// </summary>
[JsonConverter(typeof(InAppNotificationContentConverter))]
public class BaseContent
{
    [JsonPropertyName("type")]
    [JsonConverter(typeof(ContentTypeConverter))]
    public ContentV1Type Type { get; set; }

    [JsonPropertyName("bottomSpacing")]
    public double BottomSpacing { get; set; }
}

public class Image : BaseContent
{
    [JsonPropertyName("imageName")]
    public string Name { get; set; }
}

public class BodyText : BaseContent
{
    [JsonPropertyName("title")]
    public string Title { get; set; }

    /// <summary>
    /// Kept as raw text here, unlike the Alignment-typed fields on AppNotification.
    /// </summary>
    [JsonPropertyName("alignment")]
    public string Alignment { get; set; }
}

/// <summary>
/// Inherits Title, Alignment, Type and BottomSpacing and adds only BoldPhrase.
/// </summary>
public class Headline : BodyText
{
    [JsonPropertyName("boldPhrase")]
    public string BoldPhrase { get; set; }
}
/// <summary>
/// Holds data required to enable analytics
/// </summary>
public  class OptIn
{
    /// <summary>
    /// Analytics endpoint
    /// </summary>
    public System.Uri Endpoint { get; set; }
    
    /// <summary>
    /// Analytics username
    /// </summary>
    public string UserName { get; set; }
    
    /// <summary>
    /// Analytics password
    /// </summary>
    public string Password { get; set; }
    
    /// <summary>
    /// When these credentials were created
    /// </summary>
    public System.DateTime IssuedAt { get; set; }
    
    /// <summary>
    /// When these credentials expire
    /// </summary>
    public System.DateTime ExpiresAt { get; set; }
    
    /// <summary>
    /// Unique application identifier
    /// </summary>
    public string AppUserId { get; set; }

    /// <summary>
    /// Equality comparison
    /// </summary>
    /// <param name="obj">Other object</param>
    /// <returns>true if equal</returns>
    public override bool Equals(object obj)
    {
        // Compares all six fields through object.Equals, so two nulls match and DateTime values
        // match by ticks; the password is part of equality.
        return obj is OptIn reqVersion && Equals(Endpoint, reqVersion.Endpoint)
                                       && Equals(UserName, reqVersion.UserName)
                                       && Equals(Password, reqVersion.Password)
                                       && Equals(IssuedAt, reqVersion.IssuedAt)
                                       && Equals(ExpiresAt, reqVersion.ExpiresAt)
                                       && Equals(AppUserId, reqVersion.AppUserId);
    }

    /// <summary>
    /// Calculates hash code
    /// </summary>
    /// <returns>Hash code</returns>
    public override int GetHashCode()
    {
        // Hashes the same six fields through a value tuple, so equal objects get equal hashes.
        return (Endpoint, UserName, Password, IssuedAt, ExpiresAt, AppUserId).GetHashCode();
    }
}
