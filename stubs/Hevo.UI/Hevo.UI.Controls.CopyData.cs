// Stand-in for the platform SDK, namespace Hevo.UI.Controls.CopyData: the WM_COPYDATA records. Not
// the platform's code: only the members the module calls, under the names it calls.
using System.Runtime.InteropServices;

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
