using System;
using System.Runtime.InteropServices;
using System.Windows.Controls.Primitives;
using System.Windows.Interop;

namespace ObteMex.Misc
{
    /// <summary>
    /// A popup that, unlike the WPF default, does not stay above other applications' windows: once
    /// open, its window is made not-topmost.
    /// </summary>
    public class NonTopmostPopup : Popup
    {
        private static readonly IntPtr HwndNoTopmost = new IntPtr(-2);
        private const uint SwpNoSize = 0x0001;
        private const uint SwpNoMove = 0x0002;
        private const uint SwpNoActivate = 0x0010;

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            if (Child != null && HwndSource.FromVisual(Child) is HwndSource source)
            {
                SetWindowPos(source.Handle, HwndNoTopmost, 0, 0, 0, 0, SwpNoSize | SwpNoMove | SwpNoActivate);
            }
        }

        [DllImport("user32.dll")]
        [return: MarshalAs(UnmanagedType.Bool)]
        private static extern bool SetWindowPos(IntPtr hWnd, IntPtr hWndInsertAfter, int x, int y, int cx, int cy, uint flags);
    }
}
