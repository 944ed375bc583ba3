/*
 * Turns an initial page URL into a Uri that carries a trust pass.
 */
using System;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.TrustPass
{
    public interface ITrustPassUrlProvider
    {
        Task<Uri> GetUrlWithTrustPass(string initialPageUrl);
    }

}
