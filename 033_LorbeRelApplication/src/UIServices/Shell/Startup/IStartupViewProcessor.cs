using System.Threading.Tasks;

namespace LorbeRel.Application.UIServices.Shell.Startup;

/// <summary>
/// A contract for running the startup view sequence; it takes no arguments.
/// </summary>
public interface IStartupViewProcessor
{
    Task Execute();
}
