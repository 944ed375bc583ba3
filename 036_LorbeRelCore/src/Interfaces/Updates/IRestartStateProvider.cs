/*
 * Exposes restart state, an after-update launch flag, and a Clear call.
 */
using LorbeRel.Core.Interfaces.Updates.Models;

namespace LorbeRel.Core.Interfaces.Updates;

public interface IRestartStateProvider
{
    RestartState State { get; }
    bool LaunchedAfterUpdate { get; }
    void Clear();
}
