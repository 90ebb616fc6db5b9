// Stand-in for the platform SDK (namespace Hevo.UI.Theming): the Win32 calls with which the DIY
// page finds the window under the cursor. Not the platform's code: the Win32 functions themselves.
using System.Runtime.InteropServices;

namespace Hevo.UI.Theming
{
    public static partial class WinApi
    {
        [StructLayout(LayoutKind.Sequential)]
        public struct POINT
        {
            public int x;
            public int y;
        }

        [DllImport("user32.dll")]
        public static extern bool GetCursorPos(ref POINT point);

        [DllImport("user32.dll")]
        public static extern IntPtr WindowFromPoint(POINT point);
    }
}
