namespace LorbeRel.Core.Models.SocialMedia;

/// <summary>
/// Where the user chose to share a referral link.
/// </summary>
public enum SocialMedia
{
    Other,
    Facebook,
    Messenger,
    Twitter,
    WhatsApp,
    Email,
    Gmail,
    LinkedIn
}
