using Hevo.Interface;
using Hevo.Util;
using System;
using System.Threading;
using System.Threading.Tasks;
using System.Windows;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// The data process's main module: one running client per user session, then the sign-in,
    /// then the windows. The sibling of FutureProBuProduct, which starts a window process.
    /// </summary>
    public class FutureProProduct
    {
        /// <summary>
        /// Held by the running client, so a second start finds it taken and returns. The login box
        /// and the user centre close it before they restart the program.
        /// </summary>
        public static Mutex exeStartMutex;

        /// <summary>
        /// Blocks until the application loop ends. Returns false at once when another client
        /// already holds the mutex.
        /// </summary>
        public bool StartMainInstance(Application app, Task adInitTask, string[] args)
        {
            exeStartMutex = new Mutex(true, FutureProApplication.ProductId, out var createdNew);
            if (!createdNew)
            {
                LogHelper.Quote.LogInfo("StartMainInstance: the client is already running");
                return false;
            }
            LogHelper.Quote.LogInfo("begin StartMainInstance");
            // What the data process itself uses: the in-process trade entry and the settings.
            AppService.AddService<ITradeEntryService>(new TradeEntryServiceHandler());
            AppService.ConfigAccessor = new ConfigCacheManager();
            app.Run();
            return true;
        }
    }
}
