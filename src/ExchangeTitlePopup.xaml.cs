/*
 * Shows a popup of markets, each with its option kinds, and lets the user pick a kind or reorder
 * the markets. InitOptionItemSource fills the bound collection in the order of the saved market
 * sort list, and clicking a kind moves the single selection mark and raises ItemSelectedEvent.
 * Clicking the wrap panel opens a cached modal sort window whose moves are saved to the shared
 * config, applied to this popup and passed on through OptionPageConfigManager. Each popup
 * registers with that manager on construction and unregisters in Dispose.
 */
using Hevo.UI.StandardWindows;
using Product.FuturePro.Option;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Ths.Sdk;
using Hevo.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// ExchangeTitlePopup.xaml 的交互逻辑
    /// </summary>
    public partial class ExchangeTitlePopup : TopMostPopup
    {
        /// <summary>
        /// Raised from a kind click, after the selection marks have been updated.
        /// </summary>
        public event Action<OptionKind> ItemSelectedEvent;
        public ObservableCollection<OptionInfo> AllOptionCollection { get; set; } = new ObservableCollection<OptionInfo>();

        /// <summary>
        /// The kind currently marked selected, kept so the next click can clear its mark without
        /// scanning every market.
        /// </summary>
        private OptionKind _lastSelectedKind = null;
        /// <summary>
        /// Built on the first wrap panel click and reused afterwards, because closing it only hides
        /// it.
        /// </summary>
        private BusinessWindow _marketSortWindow = null;
        private MartketSortCtl _martketSortCtl = null;
        private readonly string _sortWindowTitle = "交易所排序";
        public ExchangeTitlePopup() : base(true)
        {
            // Adds the application's scroll viewer style as the implicit ScrollViewer style before
            // InitializeComponent, so scroll viewers created from the XAML pick it up.
            var scrollViewrType = Application.Current.Resources["DiyScrollViewer"] as Style;
            Resources.Add(typeof(ScrollViewer), scrollViewrType);
            InitializeComponent();
            DataContext = this;
            // Registration lets sort changes and default resets made elsewhere reach this popup
            // through UpdateMarketSort and SetDefaultMarketSortList.
            OptionPageConfigManager.Instance.AddToList(this);
        }

        /// <summary>
        /// Markets absent from the sort list are left out, and sort list names with no matching
        /// market are skipped. Within a market the first selected kind is taken, and a later
        /// market's selected kind overwrites an earlier one.
        /// </summary>
        public void InitOptionItemSource(List<OptionInfo> allOption)
        {
            AllOptionCollection.Clear();

            foreach (var item in OptionPageConfigManager.Instance.MarketConfig.MarketSortList)
            {
                var info = allOption.FirstOrDefault(x => x.MarketName == item);
                if (info == null) continue;
                foreach (var kind in info.OptionKindList)
                {
                    if (kind.IsSelected)
                    {
                        _lastSelectedKind = kind;
                        break;
                    }
                }
                AllOptionCollection.Add(info);
            }
        }

        /// <summary>
        /// Every kind whose display_name matches is marked, and all others are cleared. With no
        /// match, all marks are cleared and _lastSelectedKind keeps its old value.
        /// </summary>
        public void SetOptionSelectedItem(string kindName)
        {
            foreach (var info in AllOptionCollection)
            {
                foreach (var kind in info.OptionKindList)
                {
                    if (kind.display_name == kindName)
                    {
                        _lastSelectedKind = kind;
                        kind.IsSelected = true;
                    }
                    else
                    {
                        kind.IsSelected = false;
                    }
                }
            }
        }

        /// <summary>
        /// The old mark is cleared before the new one is set, so clicking the already selected kind
        /// leaves it selected.
        /// </summary>
        private void KindBorder_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            if (_lastSelectedKind != null)
            {
                _lastSelectedKind.IsSelected = false;
            }
            var border = sender as Border;
            var kind = border.DataContext as OptionKind;
            kind.IsSelected = true;
            _lastSelectedKind = kind;
            ItemSelectedEvent?.Invoke(kind);
        }

        private void WrapPanel_PreviewMouseUp(object sender, MouseButtonEventArgs e)
        {
            // Keeps the popup open while the modal sort window has focus; it is reset once
            // ShowDialog returns.
            StaysOpen = true;

            if (_marketSortWindow == null)
            {
                _martketSortCtl = new MartketSortCtl(OptionPageConfigManager.Instance.MarketConfig.MarketSortList);
                _martketSortCtl.MarketSortedChangedEvent += MartketSortCtl_MarketSortedChangedEvent;
                _marketSortWindow = new BusinessWindow(_martketSortCtl, BottomBarType.QuoteSet);
                _marketSortWindow.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                _marketSortWindow.Title = _sortWindowTitle;
                _marketSortWindow.OnIconCloseMouseDown += MarketSortWindow_OnClose;
                _marketSortWindow.OnLeftButtonClick += MarketSortWindow_OnClose;
                _marketSortWindow.OnRightButtonClick += MarketSortWindow_OnClose;
                _marketSortWindow.Closing += _marketSortWindow_Closing;
                // Reset reorders this popup and the sort control, saves the default list, then
                // hands the reset to the manager.
                _marketSortWindow.OnRecoverButtonClick += () =>
                {
                    //恢复默认,修改_martketSortCtl的所有市场顺序
                    SetDefaultMarketSortList();
                    OptionPageConfigManager.Instance.MarketConfig.MarketSortList = OptionPageConfigManager.MarketDefaultNameList;
                    OptionPageConfigManager.Instance.SetDefaultMarketSortList(this);
                };
            }
            // Returns when one of the close handlers hides the window.
            _marketSortWindow.ShowDialog();
            StaysOpen = false;
        }

        /// <summary>
        /// Cancelling the close keeps the window object usable for the next ShowDialog.
        /// </summary>
        private void _marketSortWindow_Closing(object sender, CancelEventArgs e)
        {
            _marketSortWindow.Hide();
            e.Cancel = true;
        }

        /// <summary>
        /// Shared by the close icon and both bottom buttons.
        /// </summary>
        private void MarketSortWindow_OnClose()
        {
            _marketSortWindow.Hide();
        }

        private void MartketSortCtl_MarketSortedChangedEvent(int arg1, int arg2)
        {
            // The indices refer to the sort control, which lists the whole configured sort list,
            // so the move is applied to a copy of that list and saved.
            List<string> newOptionConfigList = new List<string>(OptionPageConfigManager.Instance.MarketConfig.MarketSortList);
            // For example, with [A,B,C,D], arg1 0 and arg2 2, removing A gives [B,C,D] and
            // inserting at 2 gives [B,C,A,D].
            var movedName = newOptionConfigList[arg1];
            newOptionConfigList.RemoveAt(arg1);
            newOptionConfigList.Insert(arg2, movedName);
            OptionPageConfigManager.Instance.MarketConfig.MarketSortList = newOptionConfigList;
            //更新_allOptionCollection
            UpdateMarketSortOfPopup();
            // Tells the other registered popups about the same move by index. They apply it
            // through UpdateMarketSort, which follows the saved sort list.
            OptionPageConfigManager.Instance.UpdateMarketSortConfig(this, arg1, arg2);
        }

        /// <summary>
        /// For example, with the saved list [B,C,A,D] and the popup showing [A,C], B is skipped, C
        /// moves to 0 and A stays at 1, giving [C,A]. Items whose names are not in the list are
        /// never moved, so they end up after the sorted ones.
        /// </summary>
        private void UpdateMarketSortOfPopup()
        {
            // The popup may show fewer markets than the sort control, so its items are put in the
            // order of the saved sort list instead of moving by index.
            int target = 0;
            foreach (var name in OptionPageConfigManager.Instance.MarketConfig.MarketSortList)
            {
                var info = AllOptionCollection.FirstOrDefault(x => x.MarketName == name);
                if (info == null) continue;
                var current = AllOptionCollection.IndexOf(info);
                if (current != target)
                {
                    AllOptionCollection.Move(current, target);
                }
                target++;
            }
        }

        /// <summary>
        /// Rebuilds the collection in default order, dropping any market whose name is not in the
        /// default list.
        /// </summary>
        public void SetDefaultMarketSortList()
        {
            List<OptionInfo> optionInfos = new List<OptionInfo>();
            foreach (var item in OptionPageConfigManager.MarketDefaultNameList)
            {
                var single = AllOptionCollection.FirstOrDefault(x => x.MarketName == item);
                if (single != null)
                {
                    optionInfos.Add(single);
                }
            }

            AllOptionCollection.Clear();
            foreach (var item in optionInfos)
            {
                AllOptionCollection.Add(item);
            }
            
            if (_martketSortCtl != null)
            {
                _martketSortCtl.SetDefaultMarketList(OptionPageConfigManager.MarketDefaultNameList);
            }
        }

        /// <summary>
        /// Reorders from the saved list rather than by index, because this popup may hold fewer
        /// markets than the sort control. The control, which lists the full sort list, takes the
        /// index move directly.
        /// </summary>
        public void UpdateMarketSort(int oldIndex, int newIndex)
        {
            UpdateMarketSortOfPopup();
            if (_martketSortCtl != null)
            {
                _martketSortCtl.UpdateMarketSortList(oldIndex, newIndex);
            }
        }

        public void Dispose()
        {
            OptionPageConfigManager.Instance.RemoveFromList(this);
        }
    }

    /// <summary>
    /// One market and its option kinds; MarketName is matched against the names in the sort lists.
    /// </summary>
    public class OptionInfo
    {
        public string MarketName { get; set; }

        public ObservableCollection<OptionKind> OptionKindList { get; set; } = new ObservableCollection<OptionKind>();
    }
}
