/*
 * Tray version of the connection sub-header bar that ignores the incoming error text and always
 * shows one translated tray tooltip.
 */
using LorbeRel.Application.Core.ViewModels.Header;
using LorbeRel.Resources;
using LorbeRel.Application.Core.Extensions;

namespace LorbeRel.Application.Core.ViewModels.Tray
{
    public class TrayPopupSubHeaderBarViewModel : ConnectionSubHeaderBarViewModel
    {
        protected override string GetErrorMessage(string errorMessage)
        {
            return TranslationKeys.TraySubheaderBarTooltip.GetValue();
        }
    }
}
