/*
 * A Caliburn.Micro screen that carries tab metadata. Available and AutomationId raise change
 * notifications through Set, while the integer Weight is a plain property and does not.
 */
using System.Threading.Tasks;
using Caliburn.Micro;
using LorbeRel.Core.Models.Users;

namespace LorbeRel.Application.Core.ViewModels.Shell
{
    public class MainScreenTab : Screen
    {
        private bool _available;
        private string _automationId;

        /// <summary>
        /// Completes at once unless a subclass overrides it.
        /// </summary>
        public virtual async Task OnTabInitializingAsync()
        {
            return;
        }

        public int Weight { get; set; }

        public bool Available
        {
            get => _available;
            set => Set(ref _available, value);
        }

        public string AutomationId
        {
            get => _automationId;
            set => Set(ref _automationId, value);
        }
    }
}
