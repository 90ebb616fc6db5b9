/*
 * Shows a ranked grid of option securities inside a bordered panel, with a filter icon laid over
 * its top-left corner. Clicking the icon opens a dialog holding an OptionFilterCtl. Check box
 * changes, a reset from the dialog, the control becoming visible and page updates from
 * OptionRankDataManager all lead to OnFilterChanged. That method copies the chosen markets and
 * option kinds into fields and into the grid, then asks the grid to refilter. The grid calls
 * OnIsFeedFilter, which tests each security against those same fields.
 */
using Hevo.Core;
using Hevo.CompositeControl;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.UI.StandardWindows;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;

namespace Product.FuturePro.Option
{
    public class OptionRankCtl : Grid
    {
        string _previousConfigStr;
        Border _borderMain;

        Widget _optionRankGrid;
        /// <summary>
        /// The first access builds the grid and then runs OnFilterChanged at once, so the grid
        /// starts with the current filter. The field must be assigned before that call, because
        /// OnFilterChanged reads _optionRankGrid directly.
        /// </summary>
        public Widget OptionRankGrid
        {
            get
            {
                if (_optionRankGrid is null)
                {
                    _optionRankGrid = CreateOptionRankSecurityGrid();
                    OnFilterChanged();
                }
                return _optionRankGrid;
            }
        }

        private LayoutWindow _ownerWindow;

        private BusinessWindow _optionRankSettingWin;
        /// <summary>
        /// The dialog is created once and reused. IsHiddenOnClosing keeps it alive when closed, so
        /// the filter state survives between openings.
        /// </summary>
        public BusinessWindow OptionRankSettingWin
        {
            get
            {
                if (_optionRankSettingWin is null)
                {
                    _optionRankSettingWin = new BusinessWindow(OptionFilterCtl, BottomBarType.OkOrCancel);
                    _optionRankSettingWin.IsSizeToContentEnable = false;
                    _optionRankSettingWin.WindowWidthKey = PopWindowWidthKeys.Small;
                    _optionRankSettingWin.LeftButtonText = string.Empty;
                    _optionRankSettingWin.RightButtonText = string.Empty;
                    _optionRankSettingWin.Title = "期权筛选";
                    _optionRankSettingWin.IconHelper.IconGeometry = (Geometry)System.Windows.Application.Current.FindResource("GeometryGroup.Question");
                    _optionRankSettingWin.IsHiddenOnClosing = true;
                    _optionRankSettingWin.OnRecoverButtonClick += OptionRankSettingWin_OnRecoverButtonClick;
                }

                return _optionRankSettingWin;
            }
        }

        OptionFilterCtl _optionFilterCtl;
        /// <summary>
        /// Built lazily from _ownerWindow, so _ownerWindow must be set before the first access.
        /// Each check box change reruns OnFilterChanged with its default, which resets the grid's
        /// sort start.
        /// </summary>
        public OptionFilterCtl OptionFilterCtl
        {
            get
            {
                if (_optionFilterCtl is null)
                {
                    _optionFilterCtl = new OptionFilterCtl(_ownerWindow);
                    _optionFilterCtl.CheckBoxFilterChangedHandler += OnFilterChanged;
                }

                return _optionFilterCtl;
            }
        }

        HevoIcon _filterIcon;
        /// <summary>
        /// Replaced on every OnFilterChanged call and read by OnIsFeedFilter for each security.
        /// _marketList keeps ShangNengYuan as selected, unlike the list handed to LocalMarkets.
        /// </summary>
        List<string> _optionTypeList;
        HashSet<Market> _marketList;
        public Security SelectedOptionSecurity { get; set; }

        public OptionRankCtl(LayoutWindow ownerWindow)
        {
            _borderMain = new Border
            {
                CornerRadius = new CornerRadius(2),
                Margin = new Thickness(4, 4, 0, 4)
            };

            _filterIcon = new HevoIcon("GeometryGroup.Select")
            {
                Width = 12,
                Height = 12,
                VerticalAlignment = VerticalAlignment.Top,
                HorizontalAlignment = HorizontalAlignment.Left,
                Margin = new Thickness(10, 10, 0, 0),
                ToolTip = "筛选"
            };

            _optionTypeList = new List<string>();
            _marketList = new HashSet<Market>();
            _ownerWindow = ownerWindow;
            _filterIcon.MouseLeftButtonUp += FilterIcon_MouseLeftButtonUp;
            IsVisibleChanged += OptionRankCtl_IsVisibleChanged;
            // This runs after _ownerWindow is assigned. InitView reaches OptionRankGrid, which
            // calls OnFilterChanged, which creates OptionFilterCtl from _ownerWindow.
            InitView();
            // The grid already exists at this point, so UpdatePage can dereference _optionRankGrid
            // safely.
            OptionRankDataManager.Instance.UpdateOptionRankPageAction += UpdatePage;
        }

        void OptionRankCtl_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // On becoming visible, the refilter is skipped only when all of these hold: exactly
            // two option kinds are chosen, SHOption and ShangNengYuan are either both selected or
            // both unselected, and it is not night trading. In every other case the filter is
            // reapplied without resetting the sort start.
            if ((bool)e.NewValue)
            {
                // 解决bug:EBG-576666-C6)【全球期权排名】 - 》界面显示bug,切页重新触发期权排名筛选逻辑
                List<Market> marketList = new(OptionFilterCtl.GetSelectedMarkets());
                var optionKindTpes = OptionFilterCtl.GetOptionKindTypes();

                bool isAllChoosedShotOrNot = marketList.Contains(Markets.SHOption) && marketList.Contains(OptionCommon.ShangNengYuan);
                bool isAllNotChoosedShotOrNot = !marketList.Contains(Markets.SHOption) && !marketList.Contains(OptionCommon.ShangNengYuan);

                if (optionKindTpes != null && optionKindTpes.Count == 2 && marketList != null && (isAllChoosedShotOrNot || isAllNotChoosedShotOrNot) && !OptionRankDataManager.Instance.IsInNightTrade)
                {
                    return;
                }

                OnFilterChanged(false);
            }
        }

        private void FilterIcon_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Takes a snapshot of the filter configuration before the modal dialog opens.
            _previousConfigStr = OptionFilterCtl.ConfigJson;
            OptionRankSettingWin.ShowDialog();
        }

        private void OptionRankSettingWin_OnRecoverButtonClick()
        {
            // The field is used directly here. It is non-null because the dialog that raises this
            // event was built from the OptionFilterCtl property.
            _optionFilterCtl.ResetAllParam(null);
            OnFilterChanged();
        }

        private void InitView()
        {
            // The border's margin leaves a strip of the F0 background visible on the top, bottom
            // and left, around the F1 panel. The icon is added after the border, so it is drawn on
            // top of the grid.
            SetResourceReference(BackgroundProperty, BrushKeys.F0);
            _borderMain.SetResourceReference(BackgroundProperty, BrushKeys.F1);
            _borderMain.Child = OptionRankGrid;
            this.AddChild(_borderMain);
            this.AddChild(_filterIcon);
        }

        private Widget CreateOptionRankSecurityGrid()
        {
           var goToQuatationPageParam = new GoToQuatationPageParam() { IsReplaceList = false };
            var customComponentParams = new Dictionary<PaintGridComponentType, GridComponentBaseParams>
            {
                { PaintGridComponentType.GoToQuatationPage, goToQuatationPageParam }
            };
            // By default the rank is ordered by transaction volume, largest first, with no frozen
            // columns.
            SecurityGridModel model = new SecurityGridModel() 
            {
                ReqBlock = Blocks.OptionRank,
                IsSupportOrderMenuItem = true,
                BoardType = board_type.OptionRank,
                SortField = QuoteFields.TransactionVolume,
                SortOrder = SortOrder.Descending,
                GridDisplayName = "期权排名",
                DefaultFrozenColumnCount = 0,
                CustomComponentParams = customComponentParams,
                CurrentPaintGridType = PaintGridType.Option,
                IsSupportInquiryMenuItem = false,
            };
            // The interface casts below, and those in OnFilterChanged, require the helper to
            // return a widget that implements them. Otherwise `as` yields null and the member
            // access throws.
            Widget grid = SecurityGridHelper.CreateSecurityGridByType(model);
            grid.CastGroup = WidgetGroups.InLayout;
            grid.CastGroupType = WidgetGroupType.InLayout;
            (grid as ISecurityGridViewInterface).ColumnWidthChangeable = true;
            (grid as ISecurityGridViewInterface).ColumnDraggable = true;
            (grid as IChangeCodeNotify).SendProcessMessage += FutureHelper.HandleSecurityGridSelectionChanged;
            return grid;
        }

        private void OnFilterChanged(bool isResetSortBegin = true)
        {
            _marketList = new HashSet<Market>(OptionFilterCtl.GetSelectedMarkets());
            _optionTypeList = OptionFilterCtl.GetOptionKindTypes();
            List<Market> temp = OptionFilterCtl.GetSelectedMarkets();
            // For LocalMarkets, ShangNengYuan is folded into SHOption. For example,
            // {ShangNengYuan, X} becomes {X, SHOption}, and {ShangNengYuan, SHOption} becomes
            // {SHOption}. FilterMarketList still receives the unfolded set.
            if (temp.Contains(OptionCommon.ShangNengYuan) )
            {
                if(!temp.Contains(Markets.SHOption))
                {
                    temp.Add(Markets.SHOption);
                }
                temp.Remove(OptionCommon.ShangNengYuan);
            }
            (_optionRankGrid as ISecurityGrid).LocalMarkets = temp;
            (_optionRankGrid as IOptionRankSecurityInterface).FilterMarketList = _marketList;
            (_optionRankGrid as IOptionRankSecurityInterface).OptionKindType = _optionTypeList;
            (_optionRankGrid as IOptionRankSecurityInterface).IsInNightTradeTime = OptionRankDataManager.Instance.IsInNightTrade;
            (_optionRankGrid as IOptionRankSecurityInterface).IsFeedFilterFunc -= OnIsFeedFilter;
            (_optionRankGrid as IOptionRankSecurityInterface).IsFeedFilterFunc += OnIsFeedFilter;

            // Filter changes made by the user start from the top. Visibility and page-update
            // refreshes pass false and keep the current start position.
            if (isResetSortBegin)
            {
                (_optionRankGrid as IOptionRankSecurityInterface).SetSortBegin(0);
            }

            (_optionRankGrid as IOptionRankSecurityInterface).OnFilterChanged();
        }

        public void UpdatePage()
        {
            // Hidden grids are not refiltered here. They catch up in the visibility handler when
            // shown again.
            if (_optionRankGrid.IsVisible)
            {
                OnFilterChanged(false);
            }
        }

        private bool OnIsFeedFilter(Security security)
        {
            // 筛选数据（品种类型、交易所）
            if (!OptionRankDataManager.Instance.SecurityFilterModelDic.TryGetValue(security, out var securityFilterModel))
            {
                // A security with no entry in the data manager's filter model dictionary is always
                // excluded.
                return false;
            }
            if (OptionRankDataManager.Instance.IsInNightTrade)
            {
                // During night trading a security must also be flagged as a night-trade security.
                // For example, a call option on a selected market passes by day but is dropped at
                // night unless IsNightTradeSecurity is true.
                return _optionTypeList.Contains(securityFilterModel.OptionType) && _marketList.Contains(securityFilterModel.Market) && securityFilterModel.IsNightTradeSecurity;
            }
            return _optionTypeList.Contains(securityFilterModel.OptionType) && _marketList.Contains(securityFilterModel.Market);
        }
    }
}
