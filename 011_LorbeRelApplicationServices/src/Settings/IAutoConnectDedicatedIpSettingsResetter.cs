/*
 * Declares one asynchronous operation that takes no arguments and returns no value.
 */
using System.Threading.Tasks;

namespace LorbeRel.Application.Services.Settings;

public interface IAutoConnectDedicatedIpSettingsResetter
{
    Task EnsureSettingsAreValid();
}
