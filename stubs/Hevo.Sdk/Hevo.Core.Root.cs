// Stand-in for the platform SDK (namespaces Hevo.Core, Hevo.Core.Auth.V1, Hevo.Interface,
// Hevo.Util, Ths.Sdk, Flight.API): what the window root, its replay bar and ranking window call of
// blocks, markets, rights, results, text helpers, the event bus, the statistics client and the
// trade side. Not the platform's code: only the members the module calls.
using System.Runtime.InteropServices;
using Flight.API;
using Hevo.Core;

namespace Hevo.Core
{
    public partial class Blocks
    {
        /// <summary>The futures of the overall ranking.</summary>
        public static readonly Block FuturesSummaryRank = B(nameof(FuturesSummaryRank));
    }

    public static partial class MarketExtension
    {
        public static bool IsOneOfHongkong(this Market market) =>
            market.IsOneOf(Markets.HongkongStock, Markets.HongkongStockG, Markets.HongkongIndex, Markets.HongkongFund, Markets.HongkongB, Markets.HongkongD, Markets.HongkongW);
    }
}

namespace Hevo.Core.Auth.V1
{
    public partial class AuthPassportV1
    {
        /// <summary>Whether the user may see Hong Kong Level-2 quotes: not unless the sign-in says so.</summary>
        public bool IsHongkongLevel2 { get; set; }
    }
}

namespace Hevo.Interface
{
    public partial class ResultInfo
    {
        public ResultInfo() { }

        /// <summary>A result with its code (0 for success, else an error) and message.</summary>
        public ResultInfo(int code, string message)
        {
            Code = code;
            Message = message;
            IsError = code != 0;
        }

        public int Code { get; set; }
        public string Message { get; set; }
    }
}

namespace Hevo.Interface
{
    public partial class KeyboardElfResultCastArgs
    {
        /// <summary>The list the security was chosen from, its length and the order it was sorted in.</summary>
        public List<Security> ListSecurity { get; set; }
        public int TotalCount { get; set; }
        public object Source { get; set; }
        public int SortId { get; set; }
        public int CurrentOrder { get; set; }
        public int fieldType { get; set; }
        public int sortType { get; set; }
        public int defaultSortField { get; set; }
        public int defaultSortOrder { get; set; }
        public int firstSortField { get; set; }
        public int firstSortOrder { get; set; }
        public List<Security> defaultLocalSecurities { get; set; }

        /// <summary>Set when the arguments were read back from the saved settings.</summary>
        public bool IsLoadConfig { get; set; }
    }
}

namespace Hevo.Util
{
    public partial class StringHelperClass
    {
        /// <summary>The enum value of the text (a name or a number), or the enum's default.</summary>
        public static T ToEnum<T>(string text) where T : struct, Enum => Enum.TryParse(text, out T value) ? value : default;

        public static long ToLongDef(string text, long defaultValue) => long.TryParse(text, out var value) ? value : defaultValue;
    }

    public static partial class DateTimeStampExtension
    {
        /// <summary>The Unix time stamp (seconds) of the local time.</summary>
        public static long DateTimeToUnixTimeStamp(this DateTime time) => new DateTimeOffset(time).ToUnixTimeSeconds();
    }

    public static partial class IntPtrTextExtension
    {
        /// <summary>The text at the pointer (a null-terminated ANSI string).</summary>
        public static string IntptrToStr(this IntPtr pointer) => pointer == IntPtr.Zero ? string.Empty : Marshal.PtrToStringAnsi(pointer);
    }

    public static partial class QuoteExceptionExtension
    {
        public static void AddQuoteExceptionAndLocal(this Exception ex, string where) => APMLogger.AddQuoteExceptionAndLocal(ex, where);
    }
}

namespace Ths.Sdk
{
    public partial class DistributedEventBus
    {
        public void Unsubscribe<T>(Action<T> handler)
        {
            lock (_handlers)
            {
                if (_handlers.TryGetValue(typeof(T), out var current))
                    _handlers[typeof(T)] = Delegate.Remove(current, handler);
            }
        }
    }

    public partial class TimeZoneMarketInfoService
    {
        /// <summary>The market whose time zone the pages show, as last changed.</summary>
        public string CurrentMarket { get; private set; }

        public void MarketChanged(string market) => CurrentMarket = market;
    }

    public partial class CbasControl
    {
        /// <summary>The security the statistics of actions are about.</summary>
        public static Security current_security { get; set; }
    }

    public partial class FutureOrderHelperService
    {
        public event Action OnTradeToolBarVisibleChanged;
        public event Action<bool> EmbedNotify;
        public event Action<MsgType, string> ReciveFlightMsgAction;

        public void FutureEmbedChanged(bool embed) => EmbedNotify?.Invoke(embed);
    }
}

namespace Flight.API
{
    public partial class ApiController
    {
        /// <summary>Sets up the channel to the trade module again (after a change of theme); the module is not rebuilt.</summary>
        public void Initcommunication() { }
    }
}
