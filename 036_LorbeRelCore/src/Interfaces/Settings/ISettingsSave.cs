/*
 * Writes one key's string value for a named user.
 */
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings
{
    public interface ISettingsSave
    {
        Task Update(string userName, string key, string value);
    }
}
