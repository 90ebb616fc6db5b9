/*
 * Supplies stock-link snapshots by forwarding to an IPC proxy of the same interface, created with
 * the snapshot request data type.
 */
using System.Threading.Tasks;
using Hevo.Interface.Rpc;
using Hevo.Util.IPC;
using Ths.Sdk;

namespace Product.FuturePro
{
    internal class BpStockLinkHandler : IStockLinkService
    {
        private readonly IStockLinkService _rpc;

        public BpStockLinkHandler()
        {
            _rpc = ServiceProxy<IStockLinkService>.Create(
                typeof(IStockLinkService).AssemblyQualifiedName,
                IPCDataType.StockLinkSnapshotRequest,
                15000);
        }

        /// <summary>
        /// A null result from the proxy is replaced by an empty snapshot.
        /// </summary>
        public async Task<StockLinkSnapshot> GetStockLinkSnapshot(bool refresh)
            => await _rpc.GetStockLinkSnapshot(refresh) ?? new StockLinkSnapshot();
    }
}
