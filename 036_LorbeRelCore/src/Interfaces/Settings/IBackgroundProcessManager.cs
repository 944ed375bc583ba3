/*
 * Reacts to the background-processes setting changing and reports whether they are closing.
 */
using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Core.Interfaces.Settings;

public interface IBackgroundProcessManager
{
    Task OnAllowBackgroundProcessesChanged(bool enabled, CancellationToken ct);
    bool IsBackgroundProcessesClosing { get; }
}
