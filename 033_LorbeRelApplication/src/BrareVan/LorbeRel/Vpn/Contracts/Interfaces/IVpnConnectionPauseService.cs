/*
 * Contract to pause for a given duration, in the background unless told otherwise, and later
 * resume or abort the pause.
 */
using System;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Vpn.Contracts.Interfaces;

public interface IVpnConnectionPauseService
{
    Task Pause(TimeSpan duration, bool background = true);

    Task Resume();

    Task AbortPause();
}
