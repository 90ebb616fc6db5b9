/*
 * Builds market-grouped lists of option kinds, shows the chosen kind as "market  name" on the
 * button, and opens a popup where the user can pick another kind. InitOptionInfo refills
 * AllOptionList and raises ItemSelectedEvent for the initial choice. The popup is created on the
 * first mouse-up and receives AllOptionList only at that point. After that, a later InitOptionInfo
 * call reaches the popup only through SetOptionSelectedItem. A pick made in the popup updates the
 * button text, is re-raised through ItemSelectedEvent, and closes the popup. The arrow icon turns
 * up when the popup opens and back down when it closes.
 */
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using Hevo.Core;
using static Hevo.UI.Theme;
using Ths.Sdk;

namespace Product.FuturePro.Option;

/// <summary>
/// ExchangeTitleButton.xaml 的交互逻辑
/// </summary>
public partial class ExchangeTitleButton : UserControl
{
    public event Action<OptionKind> ItemSelectedEvent;
    private ExchangeTitlePopup _exchangeTitlePopup;
    /// <summary>
    /// Fixed width given to every copied option item.
    /// </summary>
    private const int ITEMWIDTH = 101;
    /// <summary>
    /// Holds one OptionInfo per dictionary entry, in dictionary enumeration order. It is cleared
    /// and rebuilt on each InitOptionInfo call.
    /// </summary>
    public List<OptionInfo> AllOptionList = new List<OptionInfo>();
    public ExchangeTitleButton()
    {
        InitializeComponent();
    }

    public void InitOptionInfo(Dictionary<string, List<Market>> marketsDic,
        List<OptionKind> allOptionKinds,
        string selectedOptionName, string selectedOptionMarket)
    {
        // Counts matched items across all market groups, not per group, so with no saved name only
        // the first match overall is selected.
        int index = 0;
        AllOptionList.Clear();
        foreach (KeyValuePair<string, List<Market>> pair in marketsDic)
        {
            OptionInfo optionInfo = new OptionInfo();
            optionInfo.MarketName = pair.Key;
            ObservableCollection<OptionKind> childItemList = new ObservableCollection<OptionKind>();
            // A catalogue kind is kept only when its market_code equals a market's ToString(). A
            // group whose markets match nothing still adds an OptionInfo with an empty list.
            foreach (Market market in pair.Value)
            {
                foreach (OptionKind optionKind in allOptionKinds)
                {
                    if (optionKind.market_code == market.ToString())
                    {
                        // Each match gets its own copy, so the group's MarketName, the Market
                        // object, the selection and the font size belong to that group's item.
                        var op = new OptionKind();
                        op.MarketName = pair.Key;
                        op.display_name = optionKind.display_name;
                        op.is_futures = optionKind.is_futures;
                        op.market_code = optionKind.market_code;
                        op.Market = market;
                        op.futures_code = optionKind.futures_code;
                        op.link_code = optionKind.link_code;
                        op.link_name = optionKind.link_name;
                        op.MarketName = pair.Key;
                        op.ItemWidth = ITEMWIDTH;
                        if (string.IsNullOrEmpty(selectedOptionName))
                        {
                            if (index == 0)
                            {
                                op.IsSelected = true;
                                // Fires while InitOptionInfo is running, so only handlers
                                // subscribed before the call hear the initial choice.
                                ItemSelectedEvent?.Invoke(op);
                                ButtonNameTb.Text = (pair.Key + "  " + op.display_name);
                            }
                        }
                        else
                        {
                            // Both name and market code must match. When several items match, each
                            // is selected and announced, and the button text ends on the last one.
                            // When none match, nothing is selected and the text is left unchanged.
                            if (optionKind.display_name == selectedOptionName
                                && optionKind.market_code == selectedOptionMarket)
                            {
                                op.IsSelected = true;
                                ItemSelectedEvent?.Invoke(op);
                                ButtonNameTb.Text = (pair.Key + "  " + op.display_name);
                            }
                        }
                        index++;
                        // A name of 10 or more characters, for example 10, gets Fonts.Smaller; a
                        // name of 9 or fewer gets Fonts.Small.
                        if (optionKind.display_name.Length > 9)
                        {
                            op.ItemFontSize = Fonts.Smaller;
                        }
                        else
                        {
                            op.ItemFontSize = Fonts.Small;
                        }
                        childItemList.Add(op);
                    }
                }
            }
            optionInfo.OptionKindList = childItemList;
            AllOptionList.Add(optionInfo);
        }
        // The null check covers a popup that has not been built yet; the first open builds it from
        // the refilled list.
        _exchangeTitlePopup?.SetOptionSelectedItem(selectedOptionName);
    }

    private void Border_MouseUp(object sender, MouseButtonEventArgs e)
    {
        // Deferred until the first click, so the popup reads whatever AllOptionList holds at that
        // moment.
        if (_exchangeTitlePopup == null)
        {
            InitCheckItemsPopup();
        }
        _exchangeTitlePopup.IsOpen = true;
        // The icon points up while the popup is open; the Closed handler restores the down arrow.
        UpDownIcon.SetResourceReference(Hevo.UI.Controls.HevoIcon.IconGeometryProperty, "ChartConfig.UpAngle");
    }

    private void InitCheckItemsPopup()
    {
        _exchangeTitlePopup = new ExchangeTitlePopup();
        _exchangeTitlePopup.PlacementTarget = this;
        _exchangeTitlePopup.InitOptionItemSource(this.AllOptionList);
        _exchangeTitlePopup.ItemSelectedEvent += ExchangeTitlePopup_ItemSelectedEventHandler;
        _exchangeTitlePopup.Closed += ExchangeTitlePopup_Closed;
    }

    private void ExchangeTitlePopup_Closed(object? sender, EventArgs e)
    {
        UpDownIcon.SetResourceReference(Hevo.UI.Controls.HevoIcon.IconGeometryProperty, "ChartConfig.DownAngle");
    }

    private void ExchangeTitlePopup_ItemSelectedEventHandler(OptionKind kind)
    {
        // Text and listeners are updated before the popup is closed.
        ButtonNameTb.Text = kind.MarketName + "  " + kind.display_name;
        ItemSelectedEvent?.Invoke(kind);
        _exchangeTitlePopup.IsOpen = false;
    }

    public void Dispose()
    {
        // Disposes the popup only if it was ever created.
        _exchangeTitlePopup?.Dispose();
    }
}
