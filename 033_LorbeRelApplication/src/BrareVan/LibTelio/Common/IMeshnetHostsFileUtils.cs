using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LibTelio.Common
{
    /// <summary>
    /// Reads the Windows hosts file, where meshnet writes its peers' names.
    /// </summary>
    public interface IMeshnetHostsFileUtils
    {
        /// <summary>
        /// Whether any hosts file entry maps this name (letter case ignored).
        /// </summary>
        Result<bool> IsDomainMapped(string domain);
    }
}
