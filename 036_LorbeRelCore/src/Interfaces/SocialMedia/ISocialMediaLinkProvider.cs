using System;

namespace LorbeRel.Core.Interfaces.SocialMedia;

/// <summary>
/// Builds the address that opens a share of the referral link on each social medium.
/// </summary>
public interface ISocialMediaLinkProvider
{
    string GetFacebookShareUri(Uri link, string appId, Uri redirectUri);

    string GetMessengerShareUri(Uri link, string appId, Uri redirectUri);

    string GetTwitterShareUri(string text);

    string GetWhatsAppWebShareUri(string text);

    string GetEmailShareUri(string? to, string subject, string body);

    string GetGmailShareUri(string? to, string subject, string body, string? bcc = null);

    string GetLinkedInShareUri(Uri link);
}
