/*
 * Opens a URL carried by notification arguments. A trusted-URL value takes precedence and is
 * launched with a TrustPass. Otherwise, an open-URL value that parses as an absolute URI goes
 * through the force-login opener, and any other value is passed as raw text to the browser.
 * Arguments with neither key do nothing.
 */
using System;
using System.Threading.Tasks;
using BrareVan.LorbeRel.Shell.Abstractions;
using BrareVan.LorbeRel.Notifications.Contracts.ToastNotifications;
using LorbeRel.Core.Common;
using LorbeRel.Core.Interfaces.Application;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Core.Models.ToastNotifications.Notifications;

namespace LorbeRel.Application.Services.ToastNotifications.NotificationListeners;

public class ListenNotificationOpenUrl : ListenNotificationInteractedBase
{
    private readonly IBrowser _browser;
    private readonly IForceLoginUrlOpener _forceLoginUrlOpener;
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;

    public ListenNotificationOpenUrl(
        IBrowser browser,
        IForceLoginUrlOpener forceLoginUrlOpener,
        IUrlWithTrustPassLauncher urlWithTrustPassLauncher)
    {
        _browser = browser;
        _forceLoginUrlOpener = forceLoginUrlOpener;
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
    }

    public override async Task OnInteractionAsync(NotificationActionArgs args)
    {
        if (args.Arguments.TryGetValue(Consts.DeeplinkActionOpenTrustedUrl, out var trustedUrl))
        {
            await _urlWithTrustPassLauncher.OpenUrlWithTrustPass(trustedUrl).ConfigureAwait(false);
            // Returning here means an open-URL value is ignored whenever a trusted URL is also
            // present.
            return;
        }

        if (!args.Arguments.TryGetValue(Consts.DeeplinkActionOpenUrl, out var url))
        {
            return;
        }

        if (Uri.TryCreate(url, UriKind.Absolute, out var uri))
        {
            await _forceLoginUrlOpener.OpenUrl(uri).ConfigureAwait(false);
        }
        else
        {
            await _browser.Open(url).ConfigureAwait(false);
        }
    }
}
