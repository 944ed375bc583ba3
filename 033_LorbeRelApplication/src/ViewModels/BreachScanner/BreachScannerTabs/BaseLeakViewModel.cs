/*
 * Holds the breach list shared by the breach-scanner tabs and a ShowList flag the view binds to.
 * Subclasses override UpdateBreaches to add their own handling after the base call refreshes
 * Breaches.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using LorbeRel.Application.Extensions;

namespace LorbeRel.Application.ViewModels.BreachScanner.BreachScannerTabs;

public class BaseLeakViewModel : Screen
{
    private bool _showList;

    public BindableCollection<BreachScannerBreach> Breaches { get; } = new BindableCollection<BreachScannerBreach>();

    /// <summary>
    /// Only breaches is used here; email, lastCheck and hadBreach are there for overrides.
    /// </summary>
    public virtual void UpdateBreaches(IEnumerable<BreachScannerBreach> breaches, string email, string lastCheck, bool hadBreach)
    {
        Breaches.Update(breaches);
    }

    public bool ShowList
    {
        get { return _showList; }
        set
        {
            if (_showList == value) return;
            _showList = value;
            NotifyOfPropertyChange("ShowList");
        }
    }
}
