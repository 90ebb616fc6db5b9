/*
 * Implements the market ini service by forwarding each call to an IPC proxy of the same interface,
 * built once in the constructor over the local channel. The snapshot call only awaits the proxy.
 */
using System.Threading.Tasks;
using Hevo.Core;
using Hevo.Interface.Rpc;
using Hevo.Interface;
using Hevo.Util;
using Hevo.Util.IPC;
using System.IO;
using Flight.Base;
using Ths.Sdk;

namespace Product.FuturePro
{
    class BpMarketIniHandler: IMarketIniService
    {
        private readonly IMarketIniService _rpc;

        public BpMarketIniHandler()
        {
            _rpc = ServiceProxy<IMarketIniService>.Create(
                typeof(IMarketIniService).AssemblyQualifiedName,
                IPCDataType.Local,
                15000);
        }

        public async Task<MarketIniSnapshot> GetMarketIniSnapshot()
        {
            return await _rpc.GetMarketIniSnapshot();
        }
    }
}
