using System;
using System.Collections.Generic;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;

namespace Product.FuturePro.QuoteMinuteBar
{
    /// <summary>
    /// The minute quote page of a window's root as the quote replay sees it: it is told the
    /// replay's times and trade day, holds its requests while the replay asks it to, and asks
    /// again for the pushes when the replay pauses or jumps.
    /// </summary>
    public class QuoteMinutePageWidget : Widget
    {
        private readonly HashSet<object> _holds = new HashSet<object>();
        private DateTime _replayTime;
        private string _benifitQueryCode;

        /// <summary>Set while the replay switches the quote pushes; no request is sent meanwhile.</summary>
        public bool IsRequestWaiting { get; set; }

        /// <summary>Ready when shown and no request is held or waiting.</summary>
        public bool IsReady => IsLoaded && !IsRequestWaiting && _holds.Count == 0;

        public QuoteRequestStatus QuoteRequestStatus { get; } = new QuoteRequestStatus();

        public MinuteQuotePageConfiguration MinuteQuotePageConfiguration { get; } = new MinuteQuotePageConfiguration();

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

        /// <summary>The replay moved to another trade day: the page asks for that day's pushes.</summary>
        public void OnTradeDayChanged(int tradeDay)
        {
            QuoteRequestStatus.TradeDay = tradeDay;
            SendCrossScreenPushRequest();
        }

        /// <summary>Holds the page's requests (for the reason given) until <see cref="RequestComplete"/> gets the hold back.</summary>
        public object RequestHolder(string reason)
        {
            var hold = reason ?? string.Empty;
            _holds.Add(hold);
            return hold;
        }

        public void RequestComplete(object hold)
        {
            if (hold != null && _holds.Remove(hold) && _holds.Count == 0)
            {
                SendCrossScreenPushRequest();
            }
        }

        /// <summary>Starts a new query of the code named in the configuration (the code after the benefit).</summary>
        public void InitCodeBenifitQueryId()
        {
            _benifitQueryCode = MinuteQuotePageConfiguration.BenifitAfterCode;
        }

        public void StartCodeBenifitTimer()
        {
            SendCrossScreenPushRequest();
        }
    }

    /// <summary>The settings of the minute quote page that the replay reads.</summary>
    public class MinuteQuotePageConfiguration
    {
        public string BenifitAfterCode { get; set; }
    }
}
