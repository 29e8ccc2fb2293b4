/*
 * Reads the current mouse cursor position through user32 calls. The result is either in screen
 * pixels or converted into the client coordinates of the window that hosts a given WPF visual.
 */
using System;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Media;
using System.Windows.Interop;

namespace CALRIVEX.control.GUI.LPanel
{
    /// <summary>
    /// マウスカーソル情報計算の静的クラス
    /// </summary>
    public static class CursorInfo
    {
        public static Point GetNowPos(Visual visual)
        {
            POINT retPoint;
            GetCursorPos(out retPoint);
            // The visual must be shown in an HwndSource-backed window; otherwise FromVisual or the
            // cast yields null and reading Handle throws.
            ScreenToClient((PresentationSource.FromVisual(visual) as HwndSource).Handle, ref retPoint);

            // Values are device pixels from Win32, not WPF device-independent units.
            return new Point(retPoint.X, retPoint.Y);
        }

        public static Point GetNowScreenPos()
        {
            POINT retPoint;
            GetCursorPos(out retPoint);
            return new Point(retPoint.X, retPoint.Y);
        }

        [DllImport("user32.dll")]
        static extern void GetCursorPos(out POINT pt);

        [DllImport("user32.dll")]
        static extern int ScreenToClient(IntPtr hwnd, ref POINT pt);

        private struct POINT
        {
            public int X;
            public int Y;
        }
    }
}
