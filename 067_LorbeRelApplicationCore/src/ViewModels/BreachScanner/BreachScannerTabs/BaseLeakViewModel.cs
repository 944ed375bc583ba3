/*
 * Base class for the breach-scanner tabs, holding the bindable breach collection and the ShowList
 * flag. UpdateBreaches only refreshes the collection and leaves the email, last check and breach
 * flag to subclasses.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using LorbeRel.Application.Core.Extensions;

namespace LorbeRel.Application.Core.ViewModels.BreachScanner.BreachScannerTabs;

public class BaseLeakViewModel : ThemeAwareScreen
{
    private bool _showList;
    public BindableCollection<BreachScannerBreach> Breaches { get; } = new();

    public virtual void UpdateBreaches(IEnumerable<BreachScannerBreach> breaches, string email, string lastCheck, bool hadBreach)
    {
        Breaches.Update(breaches);
    }

    public bool ShowList
    {
        get => _showList;
        set => Set(ref _showList, value);
    }
}
