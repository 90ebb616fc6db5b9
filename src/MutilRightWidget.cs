/*
 * Builds the right-hand column of a multi-stock view from module-hosted widgets stacked in a
 * DockPanel: a stock bid-ask board, a futures bid-ask board, and either a stock or a futures
 * trade-history list. Setting security decides which board is visible and which trade list stays
 * in the panel, then passes the security to those widgets. Loaded, size and visibility events
 * subtract a fixed 63 pixels from the column height and use the rest to choose how many futures
 * bid-ask levels to show. CreateDefaultLayout runs in the constructor, so all four widgets exist
 * before any handler fires.
 */
using System.Windows.Controls;
using System.Windows;
using Hevo.Sdk.ModuleModel;
using Hevo.Interface;
using Ths.Sdk;
using Hevo.Core;
using Hevo.UI;
using Hevo.UI.Controls;

namespace Product.FuturePro
{
    /// <summary>
    /// 多股同列中，除了行情、分时，其他使用相关组件。
    /// </summary>
    public class MutilRightWidget : Widget, ISecuritySettable
    {
        /// <summary>
        /// Set by the security setter from the market. Together with the Shanghai futures check, it
        /// decides whether the futures board may show more than one level.
        /// </summary>
        private bool _isFutureLevel2 = false;
        private bool _isLoaded = false;
        private Widget _bidAskWidget;
        private Widget _futureTransactionWidget;
        private Widget _transactionWidget;
        private Widget _futuresBidAskBoardWidget;
        /// <summary>
        /// Height in pixels held back from the column before the remainder is turned into bid-ask
        /// levels.
        /// </summary>
        private double _minHeight = 63;
        private Security _security = Security.BadSecurity;
        /// <summary>
        /// LastChildFill lets whichever trade-history list is last in the panel take the remaining
        /// height.
        /// </summary>
        DockPanel rightpanel = new DockPanel { LastChildFill = true };

        public MutilRightWidget()
        {
            Child = CreateDefaultLayout();
            this.Loaded += MutilRightWidget_Loaded;
            this.IsVisibleChanged += MutilRightWidget_IsVisibleChanged;
        }


        private void MutilRightWidget_IsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                SetFuturesBidAskBoardWidget(ActualHeight - _minHeight);
            }
        }

        /// <summary>
        /// Applies any security set before loading, then sizes the board. The handler removes
        /// itself, so this runs once.
        /// </summary>
        private void MutilRightWidget_Loaded(object sender, RoutedEventArgs e)
        {
            OnSecurityChanged();
            SetFuturesBidAskBoardWidget(this.ActualHeight - _minHeight);
            _isLoaded = true;
            this.Loaded -= MutilRightWidget_Loaded;
        }

        #region ISecuritySettable Members

        /// <summary>
        /// The level-2 flag is refreshed before the board is sized, so the level count reflects the
        /// new market.
        /// </summary>
        public Security security
        {
            get => _security;
            set
            {
                _security = value;
                OnSecurityChanged();
                _isFutureLevel2 = SecurityHelper.IsFurtureLevel2(_security.Market);
                SetFuturesBidAskBoardWidget(ActualHeight - _minHeight);
            }
        }
        #endregion

        public override bool isLogicSealMember
        {
            get
            {
                return false;
            }
            set
            {
            }
        }

        /// <summary>
        /// Adds the widgets to the panel in this order: stock bid-ask, futures bid-ask, stock
        /// trades, futures trades. Each is docked to the top with automatic width, and
        /// OnSecurityChanged later removes one trade list. Both boards stay visible until a
        /// security is applied.
        /// </summary>
        public UserControl CreateDefaultLayout()
        {
            UserControl usc = new UserControl();
            Border layoutBorder = new Border { BorderThickness = new Thickness(1) };
            layoutBorder.SetBorderBrushKey(BrushKeys.Gray4);
            usc.SetDefaultFontConfig();

            _bidAskWidget = ModuleHost.CreateWidget(WidgetKeys.BidAskBoard);
            (_bidAskWidget as IMultiStockPage).IsMultiStockPage = true;
            (_bidAskWidget as ISetFields).SetFields("brief");
            DockPanel.SetDock(_bidAskWidget, Dock.Top);
            rightpanel.Children.Add(_bidAskWidget);
            _bidAskWidget.Width = double.NaN;

            _futuresBidAskBoardWidget = ModuleHost.CreateWidget(WidgetKeys.FuturesBidAskBoard);
            _futuresBidAskBoardWidget.Visibility = Visibility.Visible;
            (_futuresBidAskBoardWidget as ISetFields).SetFields(PageNames.MultiStockPage);
            (_futuresBidAskBoardWidget as IMultiStockPage).IsMultiStockPage = true;
            (_futuresBidAskBoardWidget as IBidAskStyleSettable).IsClassicStyle = false;

            DockPanel.SetDock(_futuresBidAskBoardWidget, Dock.Top);
            rightpanel.Children.Add(_futuresBidAskBoardWidget);
            _futuresBidAskBoardWidget.Width = double.NaN;

            _transactionWidget = ModuleHost.CreateWidget(WidgetKeys.TradingHistory);
            DockPanel.SetDock(_transactionWidget, Dock.Top);
            rightpanel.Children.Add(_transactionWidget);
            _transactionWidget.BorderThickness = new Thickness(0, 1, 0, 0);
            ((IWidgetModeSetable)_transactionWidget).mode = WidgetMode.Mini;
            ((IWidgetFontSizeSetable)_transactionWidget).FontKey = FontKeys.Smaller;
            _transactionWidget.Width = double.NaN;
            (_transactionWidget as IMultiStockPage).IsMultiStockPage = true;

            _futureTransactionWidget = ModuleHost.CreateWidget(WidgetKeys.FuturesTradeHistory);
            DockPanel.SetDock(_futureTransactionWidget, Dock.Top);
            rightpanel.Children.Add(_futureTransactionWidget);
            _futureTransactionWidget.BorderThickness = new Thickness(0, 1, 0, 0);
            (_futureTransactionWidget as IMultiStockPage).IsMultiStockPage = true;
            _futureTransactionWidget.Width = double.NaN;
            SizeChanged += MutilRightWidget_SizeChanged;

            layoutBorder.Child = rightpanel;
            (usc as ContentControl).Content = layoutBorder;
            return usc;
        }

        /// <summary>
        /// Ignores resizes before the control is loaded, because the Loaded handler does its own
        /// sizing.
        /// </summary>
        private void MutilRightWidget_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            if (!IsLoaded) return;
            double newheight = e.NewSize.Height;
            newheight -= _minHeight;
            SetFuturesBidAskBoardWidget(newheight);
        }

        public override void MarketChanged(string market)
        {
        }

        public override void StartDataFeed()
        {
        }

        public override void StopDataFeed()
        {
        }



        /// <summary>
        /// Shows the given board and collapses whichever of the two boards it is not. The trade
        /// lists are left untouched.
        /// </summary>
        private void SetTheWidgetVisibility(Widget widget)
        {
            widget.Visibility = Visibility.Visible;
            if (_bidAskWidget != null && _bidAskWidget != widget) _bidAskWidget.Visibility = Visibility.Collapsed;
            if (_futuresBidAskBoardWidget != null && _futuresBidAskBoardWidget != widget) _futuresBidAskBoardWidget.Visibility = Visibility.Collapsed;
        }

        /// <summary>
        /// Turns the remaining height into levels in 38-pixel steps: 193 and up gives 5, 155 gives
        /// 4, 117 gives 3, 79 gives 2, and anything lower gives 1. For example, a 250-pixel column
        /// leaves 187, which is in the 155 to 193 band, so 4 levels. Nothing changes when the board
        /// is collapsed or the height is negative. When the market is neither futures level 2 nor
        /// Shanghai futures, the count is forced to 1.
        /// </summary>
        private void SetFuturesBidAskBoardWidget(double height)
        {
            if (_futuresBidAskBoardWidget.Visibility == Visibility.Collapsed || height < 0) return;
            if (!_isFutureLevel2 && !security.Market.IsShangHaiFutures())
            {
                (_futuresBidAskBoardWidget as IBidAskCountSettable).BidAskCount = 1;
                return;
            }

            if (height >= 193)
            {
                (_futuresBidAskBoardWidget as IBidAskCountSettable).BidAskCount = 5;
            }
            else if (height < 193 && height >= 155)
            {
                (_futuresBidAskBoardWidget as IBidAskCountSettable).BidAskCount = 4;
            }
            else if (height < 155 && height >= 117)
            {
                (_futuresBidAskBoardWidget as IBidAskCountSettable).BidAskCount = 3;
            }
            else if (height < 117 && height >= 79)
            {
                (_futuresBidAskBoardWidget as IBidAskCountSettable).BidAskCount = 2;
            }
            else if (height < 79)
            {
                (_futuresBidAskBoardWidget as IBidAskCountSettable).BidAskCount = 1;
            }
        }

        /// <summary>
        /// Futures or spot markets other than Shanghai gold, options and custom arbitrage markets
        /// get the futures trade list and the futures board. Every other market gets the stock
        /// trade list and the stock board. A re-added list goes to the end of the panel, so the
        /// chosen trade list stays last and fills the space below the board.
        /// </summary>
        private void OnSecurityChanged()
        {
            if ((_security.Market.IsFutureOrSpot() && !_security.Market.Equals(Markets.ShangHaiGold)) || _security.Market.IsOption() || _security.Market.IsDiyArbitrageMarket())
            {
                if (rightpanel.Children.Contains(_transactionWidget)) rightpanel.Children.Remove(_transactionWidget);
                if (!rightpanel.Children.Contains(_futureTransactionWidget)) rightpanel.Children.Add(_futureTransactionWidget);
                (_futureTransactionWidget as ISecuritySettable).security = _security;
                (_futuresBidAskBoardWidget as ISecuritySettable).security = _security;
                SetTheWidgetVisibility(_futuresBidAskBoardWidget);
            }
            else
            {
                if (!rightpanel.Children.Contains(_transactionWidget)) rightpanel.Children.Add(_transactionWidget);
                if (rightpanel.Children.Contains(_futureTransactionWidget)) rightpanel.Children.Remove(_futureTransactionWidget);
                (_transactionWidget as ISecuritySettable).security = _security;
                (_bidAskWidget as ISecuritySettable).security = _security;
                SetTheWidgetVisibility(_bidAskWidget);
            }
        }

    }
}
