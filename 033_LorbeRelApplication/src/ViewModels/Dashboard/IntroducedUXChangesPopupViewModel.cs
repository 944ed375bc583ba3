/*
 * Popup screen whose single command closes it through Caliburn's TryCloseAsync. The command
 * parameter and cancellation token are ignored.
 */
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Application.Commands;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Dashboard;

public class IntroducedUXChangesPopupViewModel : Screen
{
    public IAsyncRelayCommand ClosePopupCommand { get; }

    public IntroducedUXChangesPopupViewModel(ICommandFactory commandFactory)
    {
        ClosePopupCommand = commandFactory.Create<object>("ClosePopupCommand", (_, _) => TryCloseAsync());
    }
}
