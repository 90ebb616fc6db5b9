// Stand-in for the platform SDK, namespace Hevo.Core.Protocols. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespaces Hevo.Core, Hevo.Core.Protocols): what the option
//   screens call of markets and securities, the sort orders, the option watch's keys and the
//   option helper (OptionCommon). Not the platform's code: only the members the module calls. The
//   quote server is not rebuilt: the option helper holds no option kinds, contracts or prices, so
//   its lookups answer empty.
//   Stand-in for the platform SDK (namespace Hevo.Core.Protocols): quote requests, responses and
//   the binary pack they travel in. The pack here is a 4-byte little-endian body length followed
//   by the body, a UTF-8 JSON text. Not the platform's code: only the members the module calls.
//   Stand-in for the platform SDK (namespaces Hevo.Interface, Ths.Sdk, Hevo.Util): what the market
//   pages take from them - the security-list interface, where a chosen security came from, the
//   quote requests (which the stand-in answers with empty replies: it has no quote server), the
//   configured addresses (none: the stand-in names no URL) and the JSON helper. Not the
//   platform's code: only the members the module calls.
//   Stand-in for the platform SDK (namespace Hevo.Sdk): the widgets, grids, settings and helpers that
//   the quote-detail sub-pages call. Not the platform's code: only the members the module calls.
//   The platform's widgets (grids, boards, news, charts) are not rebuilt: ModuleHost.CreateWidget
//   makes a plain widget that keeps what the page sets through the widget interfaces and draws
//   nothing. The web panels are not rebuilt either: they keep the address they are given and load
//   nothing. The quote server is not reached: a reply holds no data.
//   Stand-in for the platform SDK (namespaces Ths.Sdk, Ths.Sdk.StockNameQuery, Flight.Base,
//   Drawing.Abstraction.Interface, Hevo.Common, Hevo.Util, Hevo.Sdk.Internals, Hevo.Core.Protocols):
//   page names, link kinds, the console's chart events, the user's layout settings, contract
//   names, trading hours and the realtime request as the chart pages call them. Not the
//   platform's code: only the members the module calls. Nothing reaches a server: a request is
//   answered with an empty response, and no URL is known.
//   Stand-in for the platform SDK (namespace Ths.Sdk): the page names, the watch list's members, the
//   window-closed event, the change-notifying base of view models, the DIY menu item's interface
//   and the realtime request of a security's name. Not the platform's code: only the members the
//   module calls. Nothing reaches a server: a realtime request is answered with an empty reply.
using System.Globalization;
using System.Windows;
using Hevo.Core.Extension;
using Ths.Sdk;
using System.Text;
using Hevo.Core;
using Hevo.Interface;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Media;
using Drawing.Abstraction.Interface;
using Hevo.Sdk.ModuleModel;
using Hevo.Sdk;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Hevo.Core.Protocols
{
    public partial class DataResponseV2
    {
        /// <summary>The fields that changed in a push, by security; the stand-in's pushes carry none.</summary>
        public Dictionary<Security, List<QuoteField>> AsPushChanged() => new Dictionary<Security, List<QuoteField>>();
    }

    /// <summary>A header of <see cref="BodyStartIndex"/> bytes (the body's length), then the body.</summary>
    public class BinaryPack
    {
        public int BodyStartIndex => 4;

        public byte[] Body { get; private set; } = Array.Empty<byte>();

        /// <summary>Takes a whole pack: the header and the body after it.</summary>
        public void ImportBytes(byte[] bytes)
        {
            var length = BitConverter.ToInt32(bytes, 0);
            Body = bytes.AsSpan(BodyStartIndex, Math.Min(length, bytes.Length - BodyStartIndex)).ToArray();
        }

        /// <summary>Takes the body alone.</summary>
        public void FillBody(byte[] body) => Body = body ?? Array.Empty<byte>();

        public byte[] ToBytes()
        {
            var bytes = new byte[BodyStartIndex + Body.Length];
            BitConverter.GetBytes(Body.Length).CopyTo(bytes, 0);
            Body.CopyTo(bytes, BodyStartIndex);
            return bytes;
        }
    }

    public class DataRequest
    {
        public string RequestString { get; set; }
    }

    public class DataRequestV2 : DataRequest { }

    public class DataRequestV3 : DataRequest { }

    /// <summary>A quote server's answer; its data is the JSON text of the pack's body.</summary>
    public partial class DataResponse
    {
        public bool IsTimeOutResponse { get; set; }
        public string Json { get; set; }

        public void FromBinaryPack(BinaryPack pack) => Json = Encoding.UTF8.GetString(pack.Body);
    }

    public partial class DataResponseV2 : DataResponse
    {
        public DataRequestV2 Request { get; set; }
    }

    public partial class DataResponseV3 : DataResponse
    {
        public DataRequestV3 Request { get; set; }
    }

    public partial class DataResponseV2
    {
        /// <summary>What the request was for, as the caller names it.</summary>
        public string requestInfo { get; set; }
    }

    public partial class DataResponse
    {
        /// <summary>The text of the response's data; empty when it holds none.</summary>
        public string AsString() => Json ?? string.Empty;
    }

    public partial class DataResponse
    {
        /// <summary>Drops the response's data once it has been read.</summary>
        public void Reset() => Json = null;
    }

    public partial class DataResponseV2
    {
        /// <summary>Lets go of the reply's data once it has been read.</summary>
        public void Reset() => Json = null;
    }
}
