/*
 * Declares async retrieval of the blocked domains as a string array.
 */
using System.Threading.Tasks;

namespace LorbeRel.Infrastructure.Settings;

public interface IBlockedDomainSettings
{
    Task<string[]> GetBlockedDomains();
}
