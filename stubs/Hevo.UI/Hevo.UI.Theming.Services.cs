// Stand-in for the platform SDK (namespaces Hevo.UI.Theming and Hevo.UI.Controls.CopyData): the
// Win32 calls that embed another program's window and exchange WM_COPYDATA messages with it.
// Not the platform's code: only the members the module calls.
using System.Runtime.InteropServices;

namespace Hevo.UI.Theming
{
    public partial class WinApi
    {
        [DllImport("user32.dll")]
        public static extern bool IsWindow(IntPtr hWnd);

        [DllImport("user32.dll")]
        public static extern int GetWindowLong(IntPtr hWnd, int index);

        [DllImport("user32.dll")]
        public static extern int SetWindowLong(IntPtr hWnd, int index, int value);

        [DllImport("user32.dll")]
        public static extern IntPtr SetParent(IntPtr child, IntPtr newParent);

        [DllImport("user32.dll")]
        public static extern bool ShowWindow(IntPtr hWnd, int cmdShow);

        [DllImport("user32.dll")]
        public static extern int SendMessageTimeoutA(int hWnd, int msg, int wParam, int lParam, int flags, int timeout, ref int result);

        [DllImport("user32.dll", CharSet = CharSet.Unicode)]
        private static extern IntPtr SendMessage(IntPtr hWnd, int msg, IntPtr wParam, ref Hevo.UI.Controls.CopyData.COPYDATASTRUCT data);

        /// <summary>Sends <paramref name="text"/> (as ANSI bytes) from one window to another with WM_COPYDATA.</summary>
        public static void SendCopyData(IntPtr from, IntPtr to, string text)
        {
            var bytes = System.Text.Encoding.Default.GetBytes(text ?? string.Empty);
            var buffer = Marshal.AllocHGlobal(bytes.Length + 1);
            try
            {
                Marshal.Copy(bytes, 0, buffer, bytes.Length);
                Marshal.WriteByte(buffer, bytes.Length, 0);
                var data = new Hevo.UI.Controls.CopyData.COPYDATASTRUCT { dwData = IntPtr.Zero, cbData = bytes.Length + 1, lpData = buffer };
                SendMessage(to, 0x004A, from, ref data);
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}

namespace Hevo.UI.Controls.CopyData
{
    /// <summary>The WM_COPYDATA record as Win32 lays it out.</summary>
    [StructLayout(LayoutKind.Sequential)]
    public partial struct COPYDATASTRUCT
    {
        public IntPtr dwData;
        public int cbData;
        public IntPtr lpData;
    }

    /// <summary>A received WM_COPYDATA: its type word, its text and the raw data pointer.</summary>
    public partial class COPYDATASTRUCT_C_SHARP_EX
    {
        public IntPtr dwData { get; set; }
        public string lpData { get; set; }
        public IntPtr pre_lpData { get; set; }
    }
}
