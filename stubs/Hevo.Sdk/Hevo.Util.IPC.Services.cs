// Stand-in for the platform SDK (namespaces Hevo.Util.IPC and Hevo.Util): the requests of the
// channel between a window process and the data process, and the helpers the service handlers
// and the trade bridge call. Both ends of the channel meet inside one process. Not the
// platform's code: only the members the module calls.
using Hevo.Interface;

namespace Hevo.Util.IPC
{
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

namespace Hevo.Util
{
    /// <summary>The options of the settings' JSON.</summary>
    public partial class JsonParser
    {
        public static JsonParser Instanse { get; } = new JsonParser();

        public System.Text.Json.JsonSerializerOptions DeserializerOptions { get; } = new System.Text.Json.JsonSerializerOptions { PropertyNameCaseInsensitive = true };
    }

    /// <summary>The screen's settings.</summary>
    public partial class OS
    {
        /// <summary>The display scale; 1 until the platform measures it.</summary>
        public static double dpi_scale { get; set; } = 1;
    }

    /// <summary>
    /// The platform's cipher for the files that the trade client asks to be written. Not rebuilt:
    /// the stand-in leaves the output as it is given (zeros).
    /// </summary>
    public partial class Packet_Des
    {
        public void do_des(string text, ref byte[] output, int length, string password) { }
    }
}
