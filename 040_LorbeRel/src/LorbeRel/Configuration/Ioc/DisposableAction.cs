using System;
using Autofac.Util;

namespace LorbeRel.Configuration.Ioc
{
    /// <summary>
    /// Runs the given action once when the owning lifetime scope disposes it.
    /// </summary>
    public class DisposableAction : Disposable
    {
        public DisposableAction(Action action)
        {
            Action = action;
        }

        private Action Action { get; }

        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing)
            {
                Action();
            }
        }
    }
}
