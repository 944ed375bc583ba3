/*
 * Opens a link in the browser, or sends it through the TrustPass launcher when the link asks for
 * it. OpenUrl defers to ShouldAttachTrustPass, which needs three things: an absolute URI, a
 * force_login query value of "true" in any letter case, and a URI the validator accepts.
 */
using System;
using System.Threading.Tasks;
using System.Web;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using BrareVan.LorbeRel.Shell.Abstractions;
using LorbeRel.Core.Interfaces.Application;

namespace LorbeRel.Infrastructure.Browser;

public class ForceLoginUrlOpener : IForceLoginUrlOpener
{
    private const string ForceLoginParameter = "force_login";

    private readonly IUrlValidator _urlValidator;
    private readonly IUrlWithTrustPassLauncher _urlWithTrustPassLauncher;
    private readonly IBrowser _browser;

    public ForceLoginUrlOpener(
        IUrlValidator urlValidator,
        IUrlWithTrustPassLauncher urlWithTrustPassLauncher,
        IBrowser browser)
    {
        _urlValidator = urlValidator;
        _urlWithTrustPassLauncher = urlWithTrustPassLauncher;
        _browser = browser;
    }

    public async Task OpenUrl(Uri uri)
    {
        if (ShouldAttachTrustPass(uri))
        {
            await _urlWithTrustPassLauncher.OpenUrlWithTrustPass(uri.ToString()).ConfigureAwait(false);
        }
        else
        {
            await _browser.Open(uri.ToString()).ConfigureAwait(false);
        }
    }

    public bool ShouldAttachTrustPass(Uri link)
    {
        // Relative URIs return early because Uri.Query throws on them.
        if (!link.IsAbsoluteUri)
        {
            return false;
        }

        string? forceLoginValue = HttpUtility.ParseQueryString(link.Query)[ForceLoginParameter];
        // For example, "?force_login=TRUE" passes, while "?force_login=1" or a missing parameter
        // fails before the validator is called.
        return string.Equals(forceLoginValue, "true", StringComparison.OrdinalIgnoreCase) &&
               _urlValidator.TryValidateUrl(link.ToString(), out _);
    }
}
