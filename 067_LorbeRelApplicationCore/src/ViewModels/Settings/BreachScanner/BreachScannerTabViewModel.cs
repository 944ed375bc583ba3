/*
 * Splits one breach array between two child tabs held by a Caliburn conductor. Unacknowledged
 * breaches go to the leaks tab as interactive items that get the messaging bus, and acknowledged
 * ones go to the cleared tab as plain items. The constructor adds both children in that order, so
 * the leaks tab is the first item.
 */
using System.Linq;
using System.Windows;
using Caliburn.Micro;
using LorbeRel.Application.Core.ViewModels.BreachScanner;
using LorbeRel.Application.Core.ViewModels.Settings.BreachScanner.BreachScannerTabs;
using LorbeRel.Core.Interfaces.Bus;
using LorbeRel.Core.Models.BreachScanner;

namespace LorbeRel.Application.Core.ViewModels.Settings.BreachScanner
{
    public class BreachScannerTabViewModel : Conductor<Screen>.Collection.OneActive
    {
        private readonly LeaksViewModel _leaksViewModel;
        private readonly ClearedBreachesViewModel _clearedBreachesViewModel;
        private readonly IMessagingBus _messagingBus;

        public BreachScannerTabViewModel(
            LeaksViewModel leaksViewModel,
            ClearedBreachesViewModel clearedBreachesViewModel,
            IMessagingBus messagingBus)
        {
            _leaksViewModel = leaksViewModel;
            _clearedBreachesViewModel = clearedBreachesViewModel;
            _messagingBus = messagingBus;
            
            Items.AddRange(new Screen[]
            {
                _leaksViewModel,
                _clearedBreachesViewModel
            });
        }

        /// <summary>
        /// Where/Select are deferred, so each time a child enumerates its sequence it builds new
        /// wrapper objects. Both children get hadBreach = breaches.Any() of the whole array: three
        /// breaches, all acknowledged, give the leaks tab an empty sequence with hadBreach true. A
        /// null array throws from Where.
        /// </summary>
        public void UpdateBreaches(BreachScannerBreaches[] breaches, string email, string lastCheck)
        {
            _leaksViewModel.UpdateBreaches(breaches
                .Where(x => !x.Acknowledged)
                .Select(data => new BreachScannerBreachInteractive(_messagingBus, data)), email, lastCheck, breaches.Any());

            _clearedBreachesViewModel.UpdateBreaches(breaches
                .Where(x => x.Acknowledged)
                .Select(data => new ViewModels.BreachScanner.BreachScannerBreach(data)), email, lastCheck,
                breaches.Any());
        }

        /// <summary>
        /// Marking the routed event handled stops it from bubbling, so ancestors such as a
        /// ScrollViewer do not scroll to bring the element into view.
        /// </summary>
        public void OnRequestBringIntoView(RequestBringIntoViewEventArgs e)
        {
            e.Handled = true;
        }
    }
}
