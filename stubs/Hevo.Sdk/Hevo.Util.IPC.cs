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
    /// The shared-memory connections between two process ids. In the stand-in both ends share one
    /// process and reach each other through <see cref="Ths.Sdk.IPCServiceHost"/> and
    /// <see cref="IPCRequestAsync"/>, so no message crosses a connection: opening and releasing
    /// one does nothing.
    /// </summary>
    public static partial class SharedMemoryIPCChannel
    {
        public static void CreateSender(int from, int to) { }

        public static void CreateReceiver(int from, int to, Func<MsgContent, Task> handler) { }

        public static void ReleaseConnection(int from, int to) { }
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
