/*
 * In-app notification data extended with an image URL, a card type, viewed and impression flags,
 * and its own impression and click callbacks.
 */
using System;
using LorbeRel.Core.Interfaces.Messaging;
using BrareVan.LorbeRel.Notifications.Contracts;
using System.Threading.Tasks;
using LorbeRel.Core.Models.InAppNotifications;
using BrazeCardType = LorbeRel.Core.Models.Braze.BrazeCardType;

namespace LorbeRel.Core.Models.Braze;

public class BrazeInAppNotificationData : InAppNotificationData
{
    public Uri ImageUrl { get; init; }
    public BrazeCardType BrazeCardType { get; init; }
    public bool Viewed { get; init; }
    /// <summary>
    /// Unlike the init-only members, this flag can change after the object is created.
    /// </summary>
    public bool ImpressionSent { get; set; }
    /// <summary>
    /// The new modifier hides the base member. Code holding an InAppNotificationData reference
    /// reads the base OnImpression, not this one, and the same applies to OnClick.
    /// </summary>
    public new Func<Task> OnImpression { get; init; }
    public new Func<Task> OnClick { get; init; }
}
