/*
 * Shows the wait cursor from construction until disposal, then restores the override cursor that
 * was set before, so nested using blocks unwind in order.
 */
using System;
using System.Windows.Input;

namespace LorbeRel.Application.Core.Services.Application
{
    public class WaitCursor : IDisposable
    {
        private readonly Cursor _previousCursor;

        public WaitCursor()
        {
            _previousCursor = Mouse.OverrideCursor;
            Mouse.OverrideCursor = Cursors.Wait;
        }

        #region IDisposable Members

        public void Dispose()
        {
            Mouse.OverrideCursor = _previousCursor;
        }

        #endregion
    }
}
