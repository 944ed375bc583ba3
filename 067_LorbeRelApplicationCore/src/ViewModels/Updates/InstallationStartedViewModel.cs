/*
 * Popup screen whose only action, Close, asks to close the screen itself.
 */
using System.Threading.Tasks;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.Updates
{
    public class InstallationStartedViewModel : Screen
    {
        public async Task Close()
        {
            await TryCloseAsync();
        }
    }
}
