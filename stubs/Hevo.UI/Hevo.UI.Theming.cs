// Stand-in for the platform SDK, namespace Hevo.UI.Theming: the theme and language settings and
// the Win32 calls. Not the platform's code: only the members the module calls, under the names it
// calls.
using System.Runtime.InteropServices;

namespace Hevo.UI.Theming
{
    public static partial class WinApi
    {
        [DllImport("kernel32.dll", CharSet = CharSet.Unicode)]
        public static extern bool WritePrivateProfileString(string section, string key, string value, string filePath);
    }

    public partial class WinApi
    {
        public enum ShowWindowCommands
        {
            Show = 5,
        }

        /// <summary>
        /// Asks the shell to open a file or address. The stand-in opens nothing (the module's
        /// addresses are the maker's servers) and answers a null handle.
        /// </summary>
        public static IntPtr ShellExecute(IntPtr hwnd, string operation, string file, string parameters, string directory, int showCommand) => IntPtr.Zero;
    }

    public static class ThemeConfigKeys
    {
        public const string ThemeName = "ThemeName";
    }

    public static class LanguageConfigKeys
    {
        public const string LanguageId = "LanguageId";
        public const string BaseFontSize = "BaseFontSize";
        public const string FontWeight = "FontWeight";
    }

    /// <summary>The user's saved settings by key; the stand-in has none saved, so each reads as null (the default).</summary>
    public class SettingStore
    {
        public string GetValue(string key) => null;
    }

    public class ThemeManager : SettingStore
    {
        public static ThemeManager Current { get; } = new ThemeManager();
    }

    public class LanguageManager : SettingStore
    {
        public static LanguageManager Current { get; } = new LanguageManager();
    }

    /// <summary>Win32 calls.</summary>
    public static partial class WinApi
    {
        [DllImport("kernel32.dll")]
        public static extern IntPtr GetCurrentProcess();

        [DllImport("kernel32.dll")]
        public static extern bool TerminateProcess(IntPtr process, uint exitCode);
    }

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
