/*
 * Declares the shared enumerations for this namespace and one delegate, EventMessageNotify, which
 * carries a MessageType. The enumerations cover exchange tabs, delayed-quote tabs, display modes,
 * favorite commands and input sources.
 */
using System.ComponentModel;

namespace Product.FuturePro
{
    public enum ControlId
    {
        one = 0,
        two = 1,
        three = 2,
        ChinaFutures = 3
    }

    enum EnumTabType
    {
        LME = 1,
        HKEX = 2,
        NYMEX = 3,
        COMEX = 4,
        CBOT = 5,
        NewYorkICE = 6,
        LondonICE = 7,
        SGX = 8,
        BMD = 9,
        CME = 10
    }

    public delegate void EventMessageNotify(MessageType type);
    
    public enum MessageType
    {
        CreateNewSubPage = 0,
        /// <summary>
        /// Only CreateNewSubPage is given a value, so the later members count up from 1 to 5 and
        /// reordering them changes their values.
        /// </summary>
        L2SubPage,
        RightLayoutButtonClick,
        LeftLayoutButtonClick,
        CollapsedLeftLayout,
        OpenLeftLayout,
    }
    
    /// <summary>
    /// Values 1 to 9 match EnumTabType, but CME is 14 here and 10 there, so converting between the
    /// two by number is only correct up to BMD.
    /// </summary>
    public enum ShowDelayTab
    {
        LME = 1,
        HKEX = 2,
        NYMEX = 3,
        COMEX = 4,
        CBOT = 5,
        NewYorkICE = 6,
        LondonICE = 7,
        SGX = 8,
        BMD = 9,
        OuterContinuous = 10,
        LondonColor = 11,
        ShangHaiGold = 12,
        LonDonGold = 13,
        CME = 14
    }
    
    
    
    public enum ShowType
    {
        /// <summary>
        /// The Description attributes hold the display text for each mode.
        /// </summary>
        [Description("完整模式")] DefaultComplete = 0,
        [Description("mini模式")] MiniSimple = 1,
    }

    public enum FavoriteCommand
    {
        BlockChanged = 0,
        Strategy = 1,
        InterlligentGroup=2,
        BlockSameCol = 3,
        BlockSameColByTitle = 4,
        MyPosition = 5,
        RightButtonClick = 6,
        ShowBlockManagerSet = 7
    }

    public enum IsWhereFrom
    {
        noWhere =0,
        txt = 1,
        userCtrl = 2


    }
}
