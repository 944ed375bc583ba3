using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Security.Contracts.TrustPass;

/// <summary>
/// Opens a web page in the browser with the user signed in through a trusted-pass token.
/// </summary>
public interface IUrlWithTrustPassLauncher
{
    Task OpenUrlWithTrustPass(string url);
}
