/*
 * Contract with two async checks, one for dedicated IP and one for dedicated server settings; each
 * token defaults to none.
 */
using System.Threading;

using System.Threading.Tasks;

namespace LorbeRel.Application.Services.Settings;

public interface IPreferredLocationResetter
{
    Task EnsureDedicatedIpSettingsAreValid(CancellationToken cancellationToken = default);

    Task EnsureDedicatedServerSettingsAreValid(CancellationToken cancellationToken = default);
}
