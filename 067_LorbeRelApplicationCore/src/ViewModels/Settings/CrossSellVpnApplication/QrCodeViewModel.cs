/*
 * A popup screen shown by the cross-sell settings' QR action; its Close action closes it through
 * Caliburn's TryCloseAsync.
 */
using System.Threading.Tasks;
using LorbeRel.Core.Interfaces;
using LorbeRel.Core.Interfaces.Analytics;
using LorbeRel.Core.Models.Analytics;
using LorbeRel.Core.Models.Vpn;
using LorbeRel.Resources;

namespace LorbeRel.Application.Core.ViewModels.Settings.CrossSellVpnApplication
{
    public class QrCodeViewModel : ThemeAwareScreen
    {
        public async Task Close()
        {
            await this.TryCloseAsync();
        }
    }
}
