// Stand-in for the platform SDK, namespace Hevo.Sdk.FuturePro. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespace Hevo.Sdk): the layout window and its manager, the
//   console's events, hot keys, the futures helper and the start's loaders. Not the platform's
//   code: only the members the module calls.
//   Stand-in for the platform SDK (namespace Hevo.Sdk): what the market pages take from it - the
//   widget factory and the setting interfaces of its widgets, the security-list helper, the tab
//   bar of blocks, the console commands, the page base and the enums they pass. Not the
//   platform's code: the widgets are plain WPF borders that keep what is set on them (a security
//   list lists nothing, a chart draws nothing, a browser loads nothing); only the members the
//   module calls.
//   Stand-in for the platform SDK (namespace Hevo.Sdk): the widgets, grids, settings and helpers that
//   the quote-detail sub-pages call. Not the platform's code: only the members the module calls.
//   The platform's widgets (grids, boards, news, charts) are not rebuilt: ModuleHost.CreateWidget
//   makes a plain widget that keeps what the page sets through the widget interfaces and draws
//   nothing. The web panels are not rebuilt either: they keep the address they are given and load
//   nothing. The quote server is not reached: a reply holds no data.
//   Stand-in for the platform SDK (namespaces Hevo.Sdk, Hevo.Sdk.QuoteReplay, Hevo.Sdk.FuturePro,
//   Hevo.Sdk.ModuleModel): what the window root, its quote-replay bar, ranking window, status bar and
//   bottom index strip call. Not the platform's code: only the members the module calls.
//   Not rebuilt: the quote replay (the server's historical playback) - the replay manager keeps each
//   replay's range, time, rate and trade day as the bar sets them and plays nothing, so no replay
//   time or status is ever pushed; the trend popup, the suggestion list of the index editor and the
//   platform's status bar show nothing.
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Hevo.Core;
using Hevo.Interface;
using Hevo.UI.Controls;
using Flight.Base;
using System.Windows.Controls;
using Hevo.Core.Extension;
using Hevo.Sdk.ModuleModel;
using Hevo.Core.Protocols;
using Ths.Sdk;
using ISecuritySettable = Hevo.Interface.ISecuritySettable;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Drawing.Abstraction.Interface;
using System.ComponentModel;
using System.Runtime.InteropServices;
using System.Windows.Documents;
using System.Windows.Threading;
using Flight.API;
using Hevo.Sdk.QuoteReplay;

namespace Hevo.Sdk.FuturePro
{
    /// <summary>The trade side's state as the quote side last heard it.</summary>
    public static partial class FlightCache
    {
        /// <summary>The keyboard-sprite parameter that marks a choice made for the futures-option window.</summary>
        public const string Flight = "Flight";

        public static global::Flight.API.FlightState flightState { get; set; } = global::Flight.API.FlightState.Logined_Close;
        public static bool EnableStop { get; set; }
        public static bool EnableCondition { get; set; }
        public static bool IsOpenCongditionSet { get; set; }
        public static bool IsSimulatedAccount { get; set; }
    }

    /// <summary>The foreign futures contracts; the stand-in has no quote server, so it finds none.</summary>
    public partial class ForeignFutures
    {
        public static List<Security> ForeignSecuritiesList { get; set; } = new List<Security>();

        public static Task<List<Security>> GetForeignFutures() => Task.FromResult(new List<Security>());
    }

    /// <summary>The futures of each industry and the kinds each commodity index is made of; the stand-in holds none.</summary>
    public partial class IndustrySecurityClass
    {
        private static readonly IndustrySecurityClass _instance = new IndustrySecurityClass();

        public static IndustrySecurityClass Getinstance() => _instance;

        public Task<List<Security>> GetAllSecurities() => Task.FromResult(new List<Security>());

        public Task<Dictionary<string, List<string>>> GetDicCommodityIndex() => Task.FromResult(new Dictionary<string, List<string>>());
    }

    /// <summary>The keys of the settings of the futures small windows.</summary>
    public partial class ConfigureKeys
    {
        public const string WatchListPopup = "WatchListPopup";
    }

    /// <summary>
    /// The settings of the futures small windows, with those of their index bar. The stand-in keeps
    /// them in memory: none until set, so the index bar starts with no index.
    /// </summary>
    public partial class SmallWindowConfig : IIndexConfig
    {
        private readonly Dictionary<string, string> _values = new Dictionary<string, string>();
        private readonly Dictionary<int, SecurityInformation> _indices = new Dictionary<int, SecurityInformation>();
        private string _count;

        public static SmallWindowConfig Instance { get; } = new SmallWindowConfig();

        public string GetValue(string key)
        {
            lock (_values)
                return _values.TryGetValue(key, out var value) ? value : null;
        }

        public string GetAGoupCount() => _count ?? "0";

        public bool SetAGoupCount(string count)
        {
            _count = count;
            return true;
        }

        public SecurityInformation GetSecurityInformation(int position)
        {
            lock (_indices)
                return _indices.TryGetValue(position, out var index) ? index : null;
        }

        public void SetA_One_Group(string code, string market, string name, XMLPosition from, int position)
        {
            lock (_indices)
                _indices[position] = new SecurityInformation { security = new Security(market, code), sName = name };
        }

        public void Greate_Default_Doc()
        {
            lock (_indices)
                _indices.Clear();
            _count = null;
        }
    }
}
