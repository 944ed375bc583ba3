/*
 * Base screen for tray popups. Close is virtual so subclasses can extend it, and
 * RaiseCloseRequested fires CloseRequested for the view.
 */
using System;
using Caliburn.Micro;

namespace LorbeRel.Application.Core.ViewModels.Tray
{
    public class TrayPopupViewModelBase : Screen
    {
        public event EventHandler CloseRequested;

        public virtual void Close()
        {
            RaiseCloseRequested();
        }

        protected void RaiseCloseRequested()
        {
            CloseRequested?.Invoke(this, EventArgs.Empty);
        }
    }
}
