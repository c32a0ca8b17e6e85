/*
 * Adapts a WPF visual to the Windows Forms IWin32Window interface by wrapping the handle of the
 * window that hosts it. This lets Windows Forms APIs that ask for an owner window be given a WPF
 * window.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interop;
using System.Windows.Markup;
using System.Windows.Media;

namespace rEASYze
{
    public static class MyWpfExtensions
    {
        /// <summary>
        /// The visual must already be shown in an HWND-backed window; otherwise the cast yields
        /// null and reading Handle throws.
        /// </summary>
        public static System.Windows.Forms.IWin32Window GetIWin32Window(this Visual visual)
        {
            var source = PresentationSource.FromVisual(visual) as HwndSource;
            System.Windows.Forms.IWin32Window win = new OldWindow(source.Handle);
            return win;
        }

        /// <summary>
        /// Holds the handle and exposes it through an explicit interface implementation.
        /// </summary>
        private class OldWindow : System.Windows.Forms.IWin32Window
        {
            private readonly IntPtr _handle;
            public OldWindow(IntPtr handle)
            {
                _handle = handle;
            }

            #region IWin32Window Members

            IntPtr System.Windows.Forms.IWin32Window.Handle
            {
                get { return _handle; }
            }

            #endregion
        }

    }
}
