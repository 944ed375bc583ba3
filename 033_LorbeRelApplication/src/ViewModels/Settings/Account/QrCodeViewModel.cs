/*
 * Backs the QR code modal. Its only command closes the screen through TryCloseAsync and ignores
 * the command's token.
 */
using System.Threading;
using System.Threading.Tasks;
using Caliburn.Micro;
using CommunityToolkit.Mvvm.Input;
using LorbeRel.Application.Commands;

namespace LorbeRel.Application.ViewModels.Settings.Account;

public class QrCodeViewModel : Screen
{
    public QrCodeViewModel(ICommandFactory commandFactory)
    {
        CloseCommand = commandFactory.Create(nameof(CloseCommand), Close);
    }

    public IAsyncRelayCommand CloseCommand { get; }

    private async Task Close(CancellationToken token)
    {
        await TryCloseAsync();
    }
}
