// Stand-in for the platform SDK, namespace Hevo.Util.IPC: the channel between the data process and
// the window processes: both ends meet inside one process. Not the platform's code: only the
// members the module calls, under the names it calls.
using Hevo.Interface;

namespace Hevo.Util.IPC
{
    /// <summary>What the data process hands a window process on its command line.</summary>
    public class StartupInfoIPC
    {
        public int DataAppPId { get; set; }
        public string ParentEventName { get; set; }
        public string ChildEventName { get; set; }
        public bool IsMainBu { get; set; }
        public string WindowId { get; set; }
    }

    public class MsgHeader
    {
        public int DataType { get; set; }
    }

    /// <summary>One message on the channel: a header with its type and the body's bytes.</summary>
    public class MsgContent
    {
        public MsgHeader Header { get; set; } = new MsgHeader();
        public ArraySegment<byte> Body { get; set; }
    }

    /// <summary>Who this process is on the channel.</summary>
    public static partial class IPCMessageDispatcher
    {
        public static int DataAppPID { get; set; }
        public static string CurrentProcessRole { get; set; }
        public static string CurrentWindowId { get; set; }
    }

    /// <summary>
    /// Connections between two process ids. A message sent from one id to another reaches the
    /// receiver that the other end created for that pair, if both ends are open.
    /// </summary>
    public static partial class SharedMemoryIPCChannel
    {
        private static readonly HashSet<(int From, int To)> _senders = new HashSet<(int, int)>();
        private static readonly Dictionary<(int From, int To), Func<MsgContent, Task>> _receivers = new Dictionary<(int, int), Func<MsgContent, Task>>();

        public static void CreateSender(int from, int to)
        {
            lock (_receivers)
                _senders.Add((from, to));
        }

        public static void CreateReceiver(int from, int to, Func<MsgContent, Task> handler)
        {
            lock (_receivers)
                _receivers[(from, to)] = handler;
        }

        public static void ReleaseConnection(int from, int to)
        {
            lock (_receivers)
            {
                _senders.Remove((from, to));
                _receivers.Remove((from, to));
            }
        }

        /// <summary>Delivers <paramref name="msg"/> from one end to the other; false when the pair is not connected.</summary>
        public static async Task<bool> SendAsync(int from, int to, MsgContent msg)
        {
            Func<MsgContent, Task> handler;
            lock (_receivers)
            {
                if (!_senders.Contains((from, to)) || !_receivers.TryGetValue((from, to), out handler))
                    return false;
            }
            await handler(msg);
            return true;
        }
    }

    /// <summary>The kinds of traffic on the channel.</summary>
    public enum IPCDataType
    {
        Custom,
        Json,
        Local,
        NamedPipes,
        RequestQuoteV2,
        RequestQuoteV3,
        StockLinkSnapshotRequest,
        SubscribeQuoteV2,
        SubscribeQuoteV3,
        TradeEntry,
        UnSubscribeQuote,
    }

    public partial class IPCMessageDispatcher
    {
        /// <summary>The id of the last request sent from this process.</summary>
        public static long RequestID;
    }

    public partial class SharedMemoryIPCChannel
    {
        /// <summary>
        /// The data process's answer to a request: by default the stand-in's data side
        /// (<see cref="Ths.Sdk.DataSideServices.AnswerQuoteRequest"/>).
        /// </summary>
        public static Func<IPCDataRequest, Task<IPCDataResponse>> RequestHandler { get; set; } = Ths.Sdk.DataSideServices.AnswerQuoteRequest;

        /// <summary>Sends <paramref name="request"/> to the data process and returns its answer.</summary>
        public static Task<IPCDataResponse> IPCRequestAsync(IPCDataRequest request) => RequestHandler(request);
    }
}
