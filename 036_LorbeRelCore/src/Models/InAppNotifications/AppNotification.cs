/*
 * Holds the display data for one in-app notification: texts, icon, image, alignment, font size,
 * expiry, dismissibility and two action lists. A notification with no actions counts as
 * informational. CustomContent is left out of JSON serialization, so only the plain fields are
 * written or read.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;
using LorbeRel.Core.Interfaces.InAppNotifications.Models;
using LorbeRel.Core.Models.InAppNotifications.DynamicContent;

namespace LorbeRel.Core.Models.InAppNotifications;

public class AppNotification
{
    public string Icon { get; set; }

    public string Title { get; set; }

    public string Body { get; set; }

    public ICollection<InAppNotificationAction> Actions { get; set; }
    public ICollection<InAppNotificationAction> CloseActions { get; set; }

    public DateTime Expiry { get; set; }

    public string Label { get; set; }

    public string Image { get; set; }

    public bool IsImageSvg { get; set; }

    public string Headline { get; set; }

    public Alignment HeadlineAlignment { get; set; }

    public string MainBodyText { get; set; }

    public Content DynamicMainBodyContent { get; set; }
    
    public Alignment BodyAlignment { get; set; }

    public double MainBodyTextFontSize { get; set; }

    public bool Dismissible { get; set; }

    /// <summary>
    /// True for a null or empty Actions list; CloseActions play no part in this check.
    /// </summary>
    public bool Informational => Actions == null || Actions.Count == 0;

    [JsonIgnore]
    public ICustomInAppNotificationContent CustomContent { get; set; }
}
