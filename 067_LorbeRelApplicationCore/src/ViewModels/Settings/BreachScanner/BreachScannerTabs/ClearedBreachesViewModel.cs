/*
 * Cleared-breaches tab. Its tab header text comes from a translation lookup. After the base
 * refresh it derives list visibility and the counter text from the same incoming sequence.
 */
using System.Collections.Generic;
using System.Linq;
using Melranex.UI.Controls.Controls.Icons;
using Melranex.UI.Controls.Controls.Tab;
using LorbeRel.Application.Core.Extensions;
using LorbeRel.Application.Core.ViewModels.BreachScanner;
using LorbeRel.Logging;
using LorbeRel.Resources;
using LorbeRel.Resources.Properties;

namespace LorbeRel.Application.Core.ViewModels.Settings.BreachScanner.BreachScannerTabs
{
    public class ClearedBreachesViewModel : BaseLeakViewModel, ITabItem
    {
        [System.Obsolete("WVPN-3328 remove after new ui launched")]
        public override string DisplayName { get; set; } = Translations.BreachScannerAcknowledgedLeaksTabHeader;
        public string Name
        {
            get => TranslationKeys.DarkWebMonitorClearedTabHeader.GetValue();
            // Writes are ignored; each read of the getter looks up the translated header again.
            set { }
        }
        public bool ShowIcon { get; set; }
        public IconTypes IconType { get; set; }

        public override void UpdateBreaches(IEnumerable<BreachScannerBreach> breaches, string email, string lastCheck, bool hadBreach)
        {
            base.UpdateBreaches(breaches, email, lastCheck, hadBreach);

            // The sequence is enumerated here and again for Count; with the deferred query from
            // the tab view model, each pass re-runs the filter. For example, two acknowledged
            // breaches give ShowList true and CounterText "2".
            ShowList = breaches.Any();
    
            CounterText = breaches.Count().ToString();
        }
    }
}
