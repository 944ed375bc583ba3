/*
 * One flag for showing connection details, with async accessors and a Cached config.
 */
namespace LorbeRel.Core.Models.Settings;
using System.Threading.Tasks;
public interface IConnectionDetailsConfigStore
{
    ConnectionDetailsConfig Cached { get; }
    Task<bool> GetShowConnectionDetails();
    Task SetShowConnectionDetails(bool value);
}
