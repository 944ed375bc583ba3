/*
 * Base tab view model holding the breaches shown in a leak list. UpdateBreaches hands them to the
 * collection's Update extension; this base version ignores hadBreach.
 */
using System.Collections.Generic;
using Caliburn.Micro;
using LorbeRel.Application.Extensions;
using LorbeRel.Application.ViewModels.DarkWebMonitor.Models;

namespace LorbeRel.Application.ViewModels.DarkWebMonitor.Tabs
{
    public class BaseLeakViewModel : Screen
    {
        public BindableCollection<Breach> Breaches { get; } = new();
        public virtual void UpdateBreaches(IEnumerable<Breach> breaches, bool hadBreach)
        {
            Breaches.Update(breaches);
        }
    }
}
