/*
 * Declares one argument-free awaitable call that ensures the settings are valid.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.Settings;

public interface IPreferredLocationDedicatedIpSettingsResetter
{
    Task EnsureSettingsAreValid();
}
