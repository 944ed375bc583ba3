using System.Threading;
using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Shell.Startup;

/// <summary>
/// A contract for an async startup step that returns a boolean and takes a cancellation token.
/// </summary>
public interface IStartupViewHandler
{
    Task<bool> Execute(CancellationToken cancellationToken);
}
