using System.Threading.Tasks;
using BrareVan.LorbeRel.Security.Contracts.TrustPass;
using LorbeRel.Core.Interfaces.Application;
using LorbeRel.Core.Interfaces.TrustPass;

namespace LorbeRel.Infrastructure.TrustPass
{
    /// <summary>
    /// Opens the page in the browser with the trust pass the provider adds (the provider gives the
    /// page back unchanged when the pass is off or cannot be had).
    /// </summary>
    public class UrlWithTrustPassLauncher : IUrlWithTrustPassLauncher
    {
        private readonly ITrustPassUrlProvider _trustPassUrlProvider;
        private readonly IBrowser _browser;

        public UrlWithTrustPassLauncher(ITrustPassUrlProvider trustPassUrlProvider, IBrowser browser)
        {
            _trustPassUrlProvider = trustPassUrlProvider;
            _browser = browser;
        }

        public async Task OpenUrlWithTrustPass(string url)
        {
            var page = await _trustPassUrlProvider.GetUrlWithTrustPass(url).ConfigureAwait(false);
            await _browser.Open(page.ToString()).ConfigureAwait(false);
        }
    }
}
