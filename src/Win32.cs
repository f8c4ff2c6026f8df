using System;
using System.Runtime.InteropServices;

namespace Obtanix.Sat
{
    /// <summary>
    /// Window style calls of user32.
    /// </summary>
    internal static class Win32
    {
        [DllImport("user32.dll")]
        internal static extern int GetWindowLong(IntPtr hWnd, int nIndex);

        [DllImport("user32.dll")]
        internal static extern int SetWindowLong(IntPtr hWnd, int nIndex, int dwNewLong);
    }
}
