/*
 * Activates the settings tab identified by a key string, asynchronously.
 */
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Shell.Abstractions.Settings;

public interface ISettingsActivator
{
    Task ActivateTabByKey(string key);
}
