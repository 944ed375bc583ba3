/*
 * IsEnabled is true for TurningOn as well as On, and false for every other state.
 */
using LorbeRel.Core.Models.Meshnet;

namespace LorbeRel.Core.Extensions;

public static class MeshnetStateExtensions
{
    public static bool IsEnabled(this MeshnetState state)
    {
        return state is MeshnetState.TurningOn or MeshnetState.On;
    }
}
