/*
 * Checks for updates on demand, raises events when an update needs user input or none is found,
 * and runs a named user action.
 */
using System;
using System.Threading;
using System.Threading.Tasks;

namespace BrareVan.LorbeRel.Infrastructure.UI.Abstractions.Update;

public interface IShellUpdateService
{
    event EventHandler<UserInputRequiredArgs> UpdateRequiresUserInput;

    event EventHandler NoUpdateFound;

    Task ForceUpdateCheck();

    Task ExecuteUserAction(string action, CancellationToken ct);
}
