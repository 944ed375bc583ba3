using System;
using System.IO;
using System.Linq;
using BrareVan.LibTelio.Common;
using BrareVan.LorbeRel.NetworkConfiguration.Results;

namespace BrareVan.LibTelio
{
    public class MeshnetHostsFileUtils : IMeshnetHostsFileUtils
    {
        public static string HostsFileName => Environment.SystemDirectory + "\\Drivers\\etc\\hosts";

        /// <summary>
        /// A missing hosts file maps nothing; a file that cannot be read gives an error result.
        /// </summary>
        public Result<bool> IsDomainMapped(string domain)
        {
            try
            {
                if (!File.Exists(HostsFileName))
                {
                    return Result<bool>.Ok(false);
                }

                // Each entry is "address name [aliases...]"; anything after '#' is a comment.
                var mapped = File.ReadAllLines(HostsFileName)
                    .Select(line => line.Split('#')[0])
                    .Select(line => line.Split((char[]?)null, StringSplitOptions.RemoveEmptyEntries))
                    .Where(parts => parts.Length > 1)
                    .Any(parts => parts.Skip(1).Any(name => string.Equals(name, domain, StringComparison.OrdinalIgnoreCase)));

                return Result<bool>.Ok(mapped);
            }
            catch (Exception e) when (e is IOException or UnauthorizedAccessException)
            {
                return Result<bool>.Error(e.Message, ErrorCode.CommandExecutionError);
            }
        }
    }
}
