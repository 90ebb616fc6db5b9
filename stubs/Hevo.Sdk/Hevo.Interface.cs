// Stand-in for the platform SDK (namespace Hevo.Interface): the commands the chart side sends to
// the futures helper, the keyboard-sprite result, and the platform's service interfaces that the
// start uses. Not the platform's code: only the members the module calls.
using Hevo.Core;
using Hevo.Sdk.MultiScreen;

namespace Hevo.Interface
{
    public enum FutureCommandType
    {
        ClearMessage,
        EntrustCode,
        Message,
        Subcribe,
        SubscribeBrokerQueues,
        UnSubcribe,
        _generic,
    }
    public enum EventTypes
    {
        ConditionClearAll,
        ConditionLoadCanceled,
        ConditionLoadMessage,
        ConditionSetTriggered,
        ConditionStatusCancel,
        PositionNotify,
        RestingNotify,
        StopNotify,
    }
    public enum CommandMessageType
    {
        BlockCondition,
        CheckTraderVersion,
        ClosePriceWindow,
        ConditionChangedLine,
        ConditionMoveLine,
        FuturePageSubscribeChange,
        FuturesPriceNotify,
        FuturesPriceNotifyLine,
        OpportunityMsg,
        RequestConditionInfo,
        RequestPosition,
        RequestReverseInfo,
        RequestStopInfo,
        RequestStopOrder,
        SetFutureEN,
        SetTradeLock,
        ShowDialog,
        ShowForceCloseWindow,
        ShowFutureOrderWindow,
        ShowShortengCloseWindow,
        UnBlockCondition,
        UpdateTraderSoftNow,
        _RenderFutOrder,
    }

    /// <summary>A command for the futures helper: a subscription to one of its events, or a message.</summary>
    public class FutureHelperCommandArg
    {
        public FutureCommandType CommandType { get; set; }
        public EventTypes EventType { get; set; }
        public Action<object> EventAction { get; set; }
        public CommandMessageType MessageType { get; set; }
        public object[] MessageArg { get; set; }
    }

    /// <summary>What the keyboard sprite (the code-search box) chose: a security and extra parameters.</summary>
    public partial class KeyboardElfResultCastArgs : EventArgs
    {
        public Security NewSecurity { get; set; }
        public Dictionary<string, string> extra_params { get; set; } = new Dictionary<string, string>();
    }

    /// <summary>The sign-in record that the data process keeps for the window processes.</summary>
    public class UserAuthTokenRecord
    {
        public string AuthPublicKey { get; set; }
        public string AuthSessionInfo { get; set; }
        public string AuthPassport { get; set; }
        public string InputedUserName { get; set; }
        public string Password { get; set; }
    }

    public partial interface IUserRecordHistoryService
    {
        UserAuthTokenRecord GetAuthToken();
        Tuple<string, string> GetAccountInfo();
        void SetAuthToken(UserAuthTokenRecord token);
        void SetAccountInfo(string userName, string password);
    }

    public interface IMultiScreenProjectConfigService
    {
        MultiScreenProjectModel GetCurrentProject();
    }

    public interface IProcessManageService
    {
        void AddWindowData(MultiScreenWindowModel window);
        void RemoveWindowData(string windowId);
    }
}
