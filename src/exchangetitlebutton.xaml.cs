/*
 * Code-behind for a title button that lets the user pick an option kind grouped by exchange.
 * InitOptionInfo fills a shared collection with one entry per exchange, copies in the matching
 * option kinds and selects the first. A click opens a popup, created once and bound to that same
 * collection; choosing an item in it updates the caption, passes the choice on and closes the
 * popup. The arrow icon points up while the popup is open and down once it closes.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Input;
using Ths.Sdk;
using Hevo.Core;

namespace Product.FuturePro
{
    /// <summary>
    /// ExchangeTitleButton.xaml 的交互逻辑
    /// </summary>
    public partial class ExchangeTitleButton : UserControl
    {
        /// <summary>
        /// The popup keeps this one instance, so it is cleared and refilled rather than replaced.
        /// </summary>
        public ObservableCollection<OptionInfo> AllOptionCollection = new ObservableCollection<OptionInfo>();
        /// <summary>
        /// Raised for the first kind during InitOptionInfo as well as for later picks, so handlers
        /// must attach before that call.
        /// </summary>
        public event Action<OptionKind> ItemSelectedEventHandler;
        ExchangeTitlePopup _exchangeTitlePopup;
        const int ITEMWIDTH = 100;
        public ExchangeTitleButton()
        {
            InitializeComponent();
        }

        public void InitOptionInfo(Dictionary<string,List<Market>> marketsDic, List<OptionKind> allOptionKinds)
        {
            // Counts matches across all exchanges, so only the very first kind found in the whole
            // dictionary is preselected.
            int i = 0;
            AllOptionCollection.Clear();
            //取到交易所
            foreach (var marketKV in marketsDic)
            {
                OptionInfo optionInfo = new OptionInfo();
                optionInfo.MarketName = marketKV.Key;
                ObservableCollection<OptionKind> optionKindList = new ObservableCollection<OptionKind>();
                foreach (var market in marketKV.Value)
                {
                    foreach (var option in allOptionKinds)
                    {
                        //此交易所拥有的品种
                        if (option.iteminfo == market.ToString())
                        {
                            // Each entry is a fresh copy, so selection and market fields set here
                            // leave the source kinds untouched.
                            OptionKind optionKind = new OptionKind();
                            optionKind.displayname = option.displayname;
                            optionKind.id = option.id;
                            optionKind.isfuture = option.isfuture;
                            optionKind.iteminfo = option.iteminfo;
                            optionKind.itemmark = option.itemmark;
                            optionKind.linkcode = option.linkcode;
                            optionKind.linkname = option.linkname;
                            // If no kind matches anywhere, nothing is selected, no event is raised
                            // and the caption keeps its old text.
                            if (i == 0)
                            {
                                optionKind.IsSelected = true;
                                ItemSelectedEventHandler?.Invoke(optionKind);
                                ButtonNameTb.Text = marketKV.Key + "  " + optionKind.displayname;
                            }
                            i = i + 1;
                            optionKind.MarketName = marketKV.Key;
                            optionKind.Market = market;
                            optionKind.ItemWidth = ITEMWIDTH;
                            optionKindList.Add(optionKind);
                        }
                    }
                }
                optionInfo.OptionKindList = optionKindList;
                AllOptionCollection.Add(optionInfo);
            }
        }

        /// <summary>
        /// The popup is built on first click only; later clicks reopen the same instance.
        /// </summary>
        private void Border_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if(_exchangeTitlePopup==null)
            {
                InitCheckItemsPopup();
            }
            _exchangeTitlePopup.IsOpen = true;
            UpDownIcon.SetResourceReference(Hevo.UI.Controls.HevoIcon.IconGeometryProperty, "ChartConfig.UpAngle");
        }

        private void InitCheckItemsPopup()
        {
            _exchangeTitlePopup = new ExchangeTitlePopup();
            // Anchors the popup to the button's grid so it opens against the button.
            _exchangeTitlePopup.PlacementTarget = MainGrid;
            _exchangeTitlePopup.InitOptionItemSource(AllOptionCollection);
            _exchangeTitlePopup.ItemSelectedEventHandler += ExchangeTitlePopup_ItemSelectedEventHandler;
            _exchangeTitlePopup.Closed += _exchangeTitlePopup_Closed;
        }

        private void _exchangeTitlePopup_Closed(object sender, EventArgs e)
        {
            UpDownIcon.SetResourceReference(Hevo.UI.Controls.HevoIcon.IconGeometryProperty, "ChartConfig.DownAngle");
        }

        private void ExchangeTitlePopup_ItemSelectedEventHandler(OptionKind kind)
        {
            // Same caption format as the initial selection: exchange name, two spaces, display
            // name.
            ButtonNameTb.Text = kind.MarketName + "  " + kind.displayname;
            ItemSelectedEventHandler?.Invoke(kind);
            // Closing here raises Closed, which flips the arrow back down.
            _exchangeTitlePopup.IsOpen = false;
        }
        

    }
}
