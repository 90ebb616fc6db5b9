// Stand-in for the platform SDK, namespace Hevo.Sdk.QuoteReplay: quote replay's commands and
// statuses (replay is not rebuilt: nothing is played). Not the platform's code: only the members
// the module calls, under the names it calls.
using System.ComponentModel;

namespace Hevo.Sdk.QuoteReplay
{
    /// <summary>The quote replay's commands, statuses and controls (see <see cref="QuoteReplayManager"/>).</summary>
    public partial class QuoteReplayHelper
    {
        /// <summary>The commands to a replay.</summary>
        public enum QuoteReplayCMD
        {
            forward,
            CHANGE_TIME,
            RESET,
            DirectToTradeDay,
        }

        /// <summary>How a replay plays: by time or by trade (tick).</summary>
        public enum QuoteReplayShowType
        {
            [Description("按时间")]
            Time,
            [Description("按逐笔")]
            Tick,
        }

        // The statuses a replay reports through its status callback.
        public const int QuoteRepaly_Status_StartRequest = 1;
        public const int QuoteRepaly_Status_RequestTime = 2;
        public const int QuoteRepaly_Status_Item = 3;
        public const int QuoteRepaly_Status_RequestCompleted = 4;
        public const int QuoteRepaly_Status_ErrorMsg = 5;
        public const int QuoteRepaly_Status_InvalidTime = 6;
        public const int QuoteRepaly_Status_OtherLogin = 7;
        public const int QuoteRepaly_Status_DownloadStart = 8;
        public const int QuoteRepaly_Status_AnalysisStart = 9;
        public const int QuoteRepaly_Status_InitComplete = 10;
        public const int QuoteRepaly_Status_Pause = 11;
        public const int QuoteRepaly_Status_Resume = 12;
        public const int QuoteRepaly_Status_JumpTime = 13;
        public const int QuoteRepaly_Status_AutoPause = 14;
        public const int QuoteRepaly_Status_ChangeTradeDayInfo = 15;

        // The replay bar's statuses (see its QuoteReplayStatus): playing, paused, live, waiting for the time.
        public const int QuoteReplayStatus_Play = 1;
        public const int QuoteReplayStatus_Pause = 2;
        public const int QuoteReplayStatus_Realtime = 3;
        public const int QuoteReplayStatus_RequestTime = 5;

        /// <summary>Sets the replay's rate (for the show type given).</summary>
        public static void SetReplayRate(long handle, int showType, double rate) => QuoteReplayManager.SetRate(handle, rate);

        /// <summary>Starts the replay from the time of the stamp.</summary>
        public static void Start(long handle, long stamp) => QuoteReplayManager.SetTime(handle, stamp);

        // The stand-in plays nothing, so there is nothing to pause, resume or stop.
        public static void PauseAll(long handle) { }

        public static void ResumeAll(long handle) { }

        public static void Stop(long handle) { }
    }
}
