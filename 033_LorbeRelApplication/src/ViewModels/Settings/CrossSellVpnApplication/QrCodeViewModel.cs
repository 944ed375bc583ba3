/*
 * Dialog screen whose only action, Close, closes it through TryCloseAsync.
 */
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.ViewModels.Settings.CrossSellVpnApplication;

public class QrCodeViewModel : Screen
{
    public async Task Close()
    {
        await TryCloseAsync();
    }
}
