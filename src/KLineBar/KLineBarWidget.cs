using System;
using Hevo.Sdk.ModuleModel;

namespace Product.FuturePro.KLineBar
{
    /// <summary>
    /// The K-line widget of a window's root as the quote replay sees it: it is told the replay's
    /// times, holds its requests while the replay switches back to live quotes, and asks again
    /// for the pushes when the replay pauses.
    /// </summary>
    public class KLineBarWidget : Widget
    {
        private DateTime _replayTime;

        /// <summary>Set while the replay switches the quote pushes; no request is sent meanwhile.</summary>
        public bool IsRequestWaiting { get; set; }

        public bool IsReady => IsLoaded && !IsRequestWaiting;

        /// <summary>Takes the time the replay has reached.</summary>
        public void CheckServerOfflineTime(DateTime time)
        {
            _replayTime = time;
        }

        /// <summary>Asks again for the pushes of the shown security.</summary>
        public void SendCrossScreenPushRequest()
        {
            StopDataFeed();
            StartDataFeed();
        }
    }
}
