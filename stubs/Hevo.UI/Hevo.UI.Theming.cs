// Stand-in for the platform SDK (namespace Hevo.UI.Theming): the theme and language settings
// and the Win32 calls the module makes. Not the platform's code: only the members the module calls.
using System.Runtime.InteropServices;

namespace Hevo.UI.Theming
{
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

    /// <summary>A store of settings by key; a key never set reads as null.</summary>
    public class SettingStore
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();

        public string GetValue(string key)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? value : null;
        }

        public void SetValue(string key, string value)
        {
            lock (_values)
                _values[key] = value;
        }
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
}
