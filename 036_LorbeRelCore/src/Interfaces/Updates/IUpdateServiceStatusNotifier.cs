/*
 * Declares two synchronous signals reporting whether the updater service responded or failed to
 * respond.
 */
using System;

namespace LorbeRel.Core.Interfaces.Updates
{
    [Obsolete("Only here to provide fallback in case updater service is not functioning or disabled")]
    public interface IUpdateServiceStatusNotifier
    {
        void ServiceNotResponding();

        void ServiceResponded();
    }
}
