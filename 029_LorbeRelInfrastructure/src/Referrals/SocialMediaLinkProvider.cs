/*
 * Builds share links as plain strings. Each public method supplies a fixed base address and its
 * query pairs. Build appends only the pairs that have a value, escapes each value with
 * Uri.EscapeDataString, and joins them with &.
 */
using System;
using System.Linq;
using LorbeRel.Core.Interfaces.SocialMedia;

namespace LorbeRel.Infrastructure.Referrals;

/// <summary>
/// The share addresses refer-a-friend opens in the browser: each medium's public share page (or a
/// mailto link) with the link or text as escaped query values; empty values are left out.
/// </summary>
public class SocialMediaLinkProvider : ISocialMediaLinkProvider
{
    public string GetFacebookShareUri(Uri link, string appId, Uri redirectUri) =>
        Build("https://www.facebook.com/dialog/share?", ("app_id", appId), ("href", link.ToString()), ("redirect_uri", redirectUri.ToString()));

    public string GetMessengerShareUri(Uri link, string appId, Uri redirectUri) =>
        Build("https://www.facebook.com/dialog/send?", ("app_id", appId), ("link", link.ToString()), ("redirect_uri", redirectUri.ToString()));

    public string GetTwitterShareUri(string text) => Build("https://twitter.com/intent/tweet?", ("text", text));

    public string GetWhatsAppWebShareUri(string text) => Build("https://web.whatsapp.com/send?", ("text", text));

    /// <summary>
    /// The recipient goes before the query and is escaped as well. A null recipient gives
    /// "mailto:?" followed by the subject and body.
    /// </summary>
    public string GetEmailShareUri(string? to, string subject, string body) =>
        Build($"mailto:{Uri.EscapeDataString(to ?? string.Empty)}?", ("subject", subject), ("body", body));

    public string GetGmailShareUri(string? to, string subject, string body, string? bcc = null) =>
        Build("https://mail.google.com/mail/?", ("view", "cm"), ("fs", "1"), ("to", to), ("su", subject), ("body", body), ("bcc", bcc));

    public string GetLinkedInShareUri(Uri link) => Build("https://www.linkedin.com/sharing/share-offsite/?", ("url", link.ToString()));

    /// <summary>
    /// A null or empty value drops its name too. For example, text "a b&amp;c" becomes
    /// text=a%20b%26c. Gmail with to and bcc both null keeps only view, fs, su and body. If every
    /// value is empty, the result is the bare address ending in "?".
    /// </summary>
    private static string Build(string address, params (string Name, string? Value)[] query) =>
        address + string.Join("&", query
            .Where(q => !string.IsNullOrEmpty(q.Value))
            .Select(q => $"{q.Name}={Uri.EscapeDataString(q.Value!)}"));
}
