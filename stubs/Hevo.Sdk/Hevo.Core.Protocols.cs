// Stand-in for the platform SDK, namespace Hevo.Core.Protocols: quote requests, responses and the
// binary pack they travel in (a 4-byte body length, then the body, a UTF-8 JSON text). Not the
// platform's code: only the members the module calls, under the names it calls.
using System.Text;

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

    public partial class DataResponseV2
    {
        /// <summary>Lets go of the reply's data once it has been read.</summary>
        public void Reset() => Json = null;
    }
}
