/*
 * Hosts the main content of a futures layout window: a tab area of cached pages above a bottom
 * dock holding the status bar, the quote replay bar and an optional embedded trading panel, with
 * two auto-height rows for trade bars above everything and a dimming overlay on top. The
 * constructor builds the layout, subscribes to window hotkeys, console commands, market and flight
 * events, and opens the start page; Dispose removes the same event subscriptions, with the
 * primary-window-only ones guarded by the same IsPrimary check. Hotkeys and flight messages are
 * routed either to page navigation, to chart configuration toggles, or to the trading side through
 * FutureOrderHelper and QuoteTradeMessageCenter. Page navigation goes through
 * FindWidgetLayoutByName, which reuses one instance per page name, and back navigation pops the
 * base class page_stack.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Threading;
using CefSharp;
using Flight.API;
using Flight.Base;
using Hevo.Cbas;
using Hevo.CompositeControl;
using Hevo.CompositeControl.WebIntegration;
using Hevo.Core;
using Hevo.Core.Extension;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Util;
using Ths.Sdk;
using ITradeEntryService = Hevo.Interface.ITradeEntryService;

namespace Product.FuturePro;

public class FutureProBuMainWidget : ProductWidget,
    INewThemeColorChangedInterface, IDisposable
{
    #region data

    #region widgets

    /// <summary>
    /// Base height in pixels for the status bar row; the replay bar, splitter and embed code all
    /// size the bottom row as multiples or sums of it (26 alone, 52 with the replay bar shown).
    /// </summary>
    private readonly double statusBarHeight = 26;
    /// <summary>
    /// Bottom region of the layout; it receives the replay bar, the status bar and the embedded
    /// trading panel in the constructor.
    /// </summary>
    private DockPanel bottomDock = new DockPanel();
    /// <summary>
    /// Placeholder inside bottomDock that FutureEmbed fills with the trade main widget or empties
    /// again.
    /// </summary>
    private DockPanel _dpTradeMainWidget = new DockPanel();
    private readonly FuturesLayout main_layout = new FuturesLayout();
    /// <summary>
    /// Created on the first summary-rank command and disposed in Dispose.
    /// </summary>
    private RankingIntegration _rankingIntergration = null;
    /// <summary>
    /// Set through FutureOrderHelper.EmbedNotify; while true the trade-main-window show and close
    /// hotkeys leave the key unhandled.
    /// </summary>
    private bool IsEmbed = false;

    private LayoutWindow _ownerWindow;

    /// <summary>
    /// Stays collapsed until ChangeQuoteReplayBarVisiable shows it; replay hotkeys are forwarded to
    /// it.
    /// </summary>
    private Product.FuturePro.QuoteReplayBar.QuoteReplayBarWidget quoteReplayBar;

    public UserControl trade_parent;

    //交易工具栏
    public Border tradeToolBarContainer = new Border();
    /// <summary>
    /// Both trade containers exist from construction and sit in the auto-height rows of the root
    /// grid, so they take no space until a bar is put inside them.
    /// </summary>
    public Border tradeKeyBoardOrder = new Border();
    /// <summary>
    /// Created lazily on the first show request and set back to null when the futures flight state
    /// goes offline, so the next request rebuilds them.
    /// </summary>
    private UserControl tradeToolBar;
    private UserControl tradeKeyBoardOrderBar;

    #endregion

    /// <summary>
    /// 页面需要复用单例， 所以通过字典保存起所有页面
    /// </summary>
    Dictionary<string, FrameworkElement> dic_pagename_to_page = new Dictionary<string, FrameworkElement>();
    /// <summary>
    /// 把窗台显示，且激活
    /// </summary>
    private const int SW_SHOW = 5;
    #endregion

    #region ctor

    /// <summary>
    /// Builds the layout first so that bottomDock and LayoutTab are already placed when the bottom
    /// children and the start page are added.
    /// </summary>
    public FutureProBuMainWidget(LayoutWindow ownerWindow)
    {
        _ownerWindow = ownerWindow;

        CreateDefaultLayout();

        quoteReplayBar = new Product.FuturePro.QuoteReplayBar.QuoteReplayBarWidget(_ownerWindow);

        #region bottomDock

        // DockPanel docks children in insertion order, so the replay bar added first takes the
        // very bottom edge, the status bar sits above it, and the last child (the embed
        // placeholder) fills the remaining space.
        StatusBarWidget status_bar_widget = new StatusBarWidget(_ownerWindow);
        quoteReplayBar.SetValue(DockPanel.DockProperty, Dock.Bottom);
        bottomDock.Children.Add(quoteReplayBar);
        quoteReplayBar.Visibility = Visibility.Collapsed;
        status_bar_widget.SetValue(DockPanel.DockProperty, Dock.Bottom);
        bottomDock.Children.Add(status_bar_widget);
        _dpTradeMainWidget.SetValue(DockPanel.DockProperty, Dock.Top);
        bottomDock.Children.Add(_dpTradeMainWidget);

        #endregion

        // Every hotkey of the owner window passes through PreviewKeyDownHandler before normal key
        // handling.
        ownerWindow.PreviewKeyDownAction += PreviewKeyDownHandler;
        // The title bar's replay icon shows and hides the replay bar.
        if (_ownerWindow.CaptionBar.Title.Content is TitleBar.TitleBarWidget titleBar)
            titleBar.ReplayIconClick += () => ChangeQuoteReplayBarVisiable();

        // The command parameter selects the ranking block; see OnGotoSummaryRankPage.
        var summary_bind = ConsoleCommands.goto_summary_rank_page.GetCommandBinding(_ownerWindow);
        summary_bind.Executed += OnGotoSummaryRankPage;

        // bind esc keyboard
        var esc_return_binding = ConsoleCommands.esc_return_command.GetCommandBinding(_ownerWindow);
        // Escape first closes an owned popup window and only when none was closed steps back one
        // page (HandleEsc).
        esc_return_binding.Executed += OnEscReturn;

        // Market changes come from the distributed event bus and must be unsubscribed in Dispose,
        // which it does with the same handler.
        Ths.Sdk.DistributedEventBus.Instance
            .Subscribe<MarketChangedArg>(OnMarketChanged);
        DiyArbitrageContractManager.DiyArbitrageDataReady += DiyArbitrageManager_DiyArbitrageDataReady;

        // Trading-side events are shared by the whole application, so only the primary window
        // subscribes; Dispose checks IsPrimary again so it removes exactly these handlers.
        if (_ownerWindow.IsPrimary)
        {
            FutureOrderHelper.OnTradeToolBarVisibleChanged += ChangedTradeToolBarVisible;
            FutureOrderHelper.EmbedNotify += OnEmbedNotify;
            FutureOrderHelper.ReciveFlightMsgAction += OnReceiveFlightMsg;
            AppService.GetService<IFlightCacheService>().FlightStateChanged += ConsoleEvent_FlightStateChanged;
            // The flag is cleared before the window is opened, so the multi-account window appears
            // at most once for as long as the stored value stays "False"; guests never see it and
            // the flag stays set for them.
            if (FuncGuideConfigManager.instance.GetValue("IsShowMulitAccount").Equals("True", StringComparison.OrdinalIgnoreCase) && !NewProtocol.CurrentToken.IsGuest)
            {
                FuncGuideConfigManager.instance.SetValue("IsShowMulitAccount", "False");
                AppService.GetService<ITradeEntryService>().ShowMultiAccoutWindow();
            }
        }

        // Runs last because it navigates through LayoutTab and the console commands bound above.
        GotoDefaultPage();
    }

    /// <summary>
    /// Dispatches a message from the trading side by type: a security change, a trade toolbar or
    /// keyboard-order visibility change, or an embed request; other types are ignored.
    /// </summary>
    private void OnReceiveFlightMsg(MsgType msgType, string msg)
    {
        // The work is queued on the UI dispatcher because every branch touches WPF elements.
        Application.Current.Dispatcher.BeginInvoke(() =>
        {
            if (msgType == MsgType.Sel_AutoTrade)
            {
                InvokeChangeSecutity(msg);
            }
            else if (msgType == MsgType.HevoMsg_TradeToolBarVisible)
            {
                bool visible;
                if (!bool.TryParse(msg, out visible))
                {
                    return;
                }
                // The toolbar is built on first use and placed in its container; a message of
                // "true" shows it and "false" only collapses it if it is currently visible.
                if (tradeToolBar == null)
                {
                    tradeToolBar = ModuleHost.CreatTradeWidget(TradeWidgetKeys.TradeToolBar) as UserControl;
                    tradeToolBarContainer.Child = tradeToolBar;
                }
                // A message that is not "true" or "false" was already rejected above, so here
                // visible is a real value.
                if (visible)
                {
                    tradeToolBar.Visibility = Visibility.Visible;
                }
                else if (tradeToolBar.IsVisible)
                {
                    tradeToolBar.Visibility = Visibility.Collapsed;
                }
            }
            else if (msgType == MsgType.HevoMsg_KeyboardOrderVisible)
            {
                bool visible;
                if (!bool.TryParse(msg, out visible))
                {
                    return;
                }
                // The parsed value is only checked for being a bool: the first message creates the
                // keyboard-order bar and returns, and each later message flips its current
                // visibility.
                if (tradeKeyBoardOrderBar == null)
                {
                    tradeKeyBoardOrderBar = ModuleHost.CreatTradeWidget(TradeWidgetKeys.KeyboardOrder) as UserControl;
                    tradeKeyBoardOrder.Child = tradeKeyBoardOrderBar;
                    return;
                }
                if (tradeKeyBoardOrderBar.IsVisible)
                {
                    tradeKeyBoardOrderBar.Visibility = Visibility.Collapsed;
                    return;
                }
                tradeKeyBoardOrderBar.Visibility = Visibility.Visible;
            }
            else if (msgType == MsgType.HevoMsg_FutureEmbed)
            {
                FutureEmbed(msg);
            }
        }
        );
    }

    /// <summary>
    /// On going offline both trade bars are collapsed, their widget trees disposed and their
    /// containers emptied; the fields are nulled so a later message creates fresh bars. Other
    /// states change nothing.
    /// </summary>
    private void ConsoleEvent_FlightStateChanged(FlightState flightState)
    {
        Application.Current.Dispatcher.InvokeAsync(() =>
        {
            if (flightState == FlightState.Offline)
            {
                if (tradeToolBar != null)
                {
                    tradeToolBar.Visibility = Visibility.Collapsed;
                    if (tradeToolBarContainer.Child != null)
                    {
                        HevoWindow.DisposeAllInWidget(tradeToolBarContainer.Child);
                        tradeToolBarContainer.Child = null;
                    }
                    tradeToolBar = null;
                }
                if (tradeKeyBoardOrderBar != null)
                {
                    tradeKeyBoardOrderBar.Visibility = Visibility.Collapsed;
                    if (tradeKeyBoardOrder.Child != null)
                    {
                        HevoWindow.DisposeAllInWidget(tradeKeyBoardOrder.Child);
                        tradeKeyBoardOrder.Child = null;
                    }
                    tradeKeyBoardOrderBar = null;
                }
            }
        });
    }

    /// <summary>
    /// Chooses the start page from the window config's selected title id; a title that does not
    /// parse leaves id at 0 and PageNames.GetPageName decides the page for it.
    /// </summary>
    private void GotoDefaultPage()
    {
        int id;
        int.TryParse(this._ownerWindow.WindowConfig.GetSelectedTitle(), out id);
        string name = (PageNames.GetPageName(id));
        if (name == PageNames.QuotationPage)
        {
            base.GotoPage(PageNames.QuotationPage);
            Security security = Security.BadSecurity;
            // The saved quotation security defaults to Security.BadSecurity when the key is
            // missing or empty.
            var securityCode = _ownerWindow.QuotationPageConfig.GetValue("QuotationSecurity", "");
            if (!String.IsNullOrEmpty(securityCode))
                security = new Security(securityCode);

            var favoriteConfig = this._ownerWindow.QuotationPageConfig.GetQuotationPageArgs("QuotationPageFavouriteWidgetArgs");
            var lastConfig = this._ownerWindow.QuotationPageConfig.GetQuotationPageArgs("QuotationPageLastWidgetArgs");
            // The favourite and last configs are replayed one after the other when both exist,
            // each through two keyboard_elf_result_cast commands.
            if (favoriteConfig != null)
            {
                favoriteConfig.NewSecurity = security;
                this.GotoQuotationpPageByConfig(favoriteConfig, security);
            }

            if (lastConfig != null)
                this.GotoQuotationpPageByConfig(lastConfig, security);

            // A bad security falls back to the default lookup even when a config was replayed, so
            // both paths can run.
            if ((favoriteConfig == null && lastConfig == null) || Security.IsNullOrBad(security))
                this.GotoQuotationPageByDefault(security);
        }
        else
        {
            if (this._ownerWindow.IsPrimary)
            {
                // On the primary window a quotation page is created at Background priority, after
                // the requested page has been shown, and cached under its name so later navigation
                // reuses this instance.
                Application.Current.Dispatcher.BeginInvoke(() =>
                {
                    FrameworkElement widgetLayoutByName;
                    if (!dic_pagename_to_page.TryGetValue(PageNames.QuotationPage, out widgetLayoutByName))
                    {
                        var page = new QuotationPage(_ownerWindow, true);
                        page.Name = PageNames.QuotationPage;
                        this.LayoutTab.Items.Add(page);
                        dic_pagename_to_page[PageNames.QuotationPage] = page;
                    }
                }, DispatcherPriority.Background);
            }
            // Runs right away; the queued quotation page creation happens later on the dispatcher.
            base.GotoPage(name);
        }
    }

    /// <summary>
    /// 第一次默认显示 行情设置的默认代码切换时
    /// </summary>
    private async Task GotoQuotationPageByDefault(Security currentSecurity)
    {
        // The command fills castArgs with a default security; it falls back to the current
        // security, then to the first self-selected futures security, then to a fixed security.
        // The caller does not await this method, so navigation goes on before the self-selected
        // list query returns.
        var castArgs = new KeyboardElfResultCastArgs();
        ConsoleCommands.get_security_args_command.ExecuteCommand(castArgs, _ownerWindow);
        var newSecurity = castArgs.NewSecurity;
        // Example: the command yields a bad security and the current one is bad too, so the
        // self-selected list is queried; an empty list or null result selects the fixed security.
        if (Security.IsNullOrBad(castArgs.NewSecurity))
        {
            newSecurity = currentSecurity;
            if (Security.IsNullOrBad(currentSecurity))
            {
                var list = await AppService.GetService<ISelfStockFun>().Query();
                var stock = list?.Where(item => item.Market.IsFuturesSelf())?.ToList()?.FirstOrDefault();
                newSecurity = stock == null ? new Security("USZA", "300033") : stock; ;
            }
        }
        // The final cast is sent with FromFilter and this widget as source.
        castArgs.Source = this;
        castArgs.NewSecurity = newSecurity;
        castArgs.FromType = WhereFromType.FromFilter;
        ConsoleCommands.keyboard_elf_result_cast.ExecuteCommand(castArgs, _ownerWindow);
    }

    /// <summary>
    /// 启动程序并且切换代码 or 代码未发生切换时，第2次启动根据缓存的配置做出回显
    /// </summary>
    private void GotoQuotationpPageByConfig(KeyboardElfResultCastArgs args, Security currentSecurity)
    {
        // Replays a saved quotation state in two casts: args2 first loads the config with an empty
        // list, then arg carries the saved list, sort settings and the index of the shown
        // security.
        var args2 = new KeyboardElfResultCastArgs()
        {
            BlockID = args.BlockID,
            ListSecurity = new List<Security>(),
            NewSecurity = args.NewSecurity,
            FromType = WhereFromType.FromFilterReadConfig,
            IsLoadConfig = true
        };

        var index = -1;
        // If the saved security differs from the current one or there is no saved list, both casts
        // use the current security and index stays -1. Example: list [A, B, C] with saved and
        // current security B gives index 1. For the favourite config the caller has already set
        // NewSecurity to the current security, so only an empty list can force -1.
        if (args.NewSecurity == null || !args.NewSecurity.Equals(currentSecurity) || args.ListSecurity == null || args.ListSecurity.Count == 0)
        {
            args.NewSecurity = currentSecurity;
            args2.NewSecurity = currentSecurity;
        }
        else
        {
            index = args.ListSecurity.IndexOf(args.NewSecurity);
        }
        // args.NewSecurity may have been replaced above, so arg below copies the adjusted value.
        ConsoleCommands.keyboard_elf_result_cast.ExecuteCommand(args2, _ownerWindow);
        var arg = new KeyboardElfResultCastArgs();
        arg.FromType = args.FromType;
        arg.Source = this;
        // TotalCount is 0 when no list was saved.
        arg.TotalCount = args.ListSecurity == null ? 0 : args.ListSecurity.Count;
        arg.BlockID = args.BlockID;
        arg.ListSecurity = args.ListSecurity;
        arg.NewSecurity = args.NewSecurity;
        arg.Index = index;
        arg.SortId = args.SortId;
        arg.CurrentOrder = args.CurrentOrder;
        arg.IsLoadConfig = true;
        arg.fieldType = args.fieldType;
        arg.sortType = args.sortType;
        arg.defaultSortField = args.defaultSortField;
        arg.defaultSortOrder = args.defaultSortOrder;
        arg.firstSortField = args.firstSortField;
        arg.firstSortOrder = args.firstSortOrder;
        arg.defaultLocalSecurities = args.defaultLocalSecurities;
        ConsoleCommands.keyboard_elf_result_cast.ExecuteCommand(arg, _ownerWindow);
    }

    /// <summary>
    /// The ranking helper is created on first use; parameter "80" opens the futures summary rank
    /// block, "81" and "83" open the two A-share blocks, and any other parameter does nothing.
    /// </summary>
    private void OnGotoSummaryRankPage(object sender, ExecutedRoutedEventArgs e)
    {
        if (_rankingIntergration == null)
        {
            _rankingIntergration = new RankingIntegration(_ownerWindow);
        }
        if (e.Parameter.ToString() == "80")
        {
            _rankingIntergration.summary_rank_keyboard_elf_open(Blocks.FuturesSummaryRank);
        }
        else if (e.Parameter.ToString() == "81")
        {
            _rankingIntergration.summary_rank_keyboard_elf_open(Blocks.sh_a);
        }
        else if (e.Parameter.ToString() == "83")
        {
            _rankingIntergration.summary_rank_keyboard_elf_open(Blocks.sz_a);
        }
    }

    /// <summary>
    /// Reached through the esc_return_command binding set up in the constructor.
    /// </summary>
    private void OnEscReturn(object sender, ExecutedRoutedEventArgs e)
    {
        HandleEsc();
    }

    /// <summary>
    /// Updates the time zone service, then tells visible widgets on the selected tab and every tab
    /// item implementing IMarketChanged about the new market.
    /// </summary>
    private void OnMarketChanged(MarketChangedArg arg)
    {
        var marketString2 = arg.MarketString;
        // Without a selected tab nothing is updated, not even the time zone service.
        if (LayoutTab.SelectedItem == null)
            return;
        TimeZoneMarketInfoService.instance.MarketChanged(marketString2);
        // A minimized window skips the widget notifications but keeps the time zone update above.
        if (Window.GetWindow(this) != null && Window.GetWindow(this).WindowState == WindowState.Minimized)
            return;
        foreach (Widget visualChild in Helpers.FindVisualChildren<Widget>(LayoutTab.SelectedItem as DependencyObject))
        {
            if (visualChild.IsVisible)
                visualChild.MarketChanged(marketString2);
        }

        // Tab items are notified even when they are not selected, provided they are a UserControl
        // implementing IMarketChanged.
        foreach (var item in LayoutTab.Items)
        {
            if (item is UserControl userControl2 && item is IMarketChanged marketChanged)
                marketChanged.MarketChanged(marketString2);
        }

    }

    /// <summary>
    /// Restarts the data feed of visible widgets on the selected tab once DIY arbitrage data is
    /// ready; it runs on the UI dispatcher and does nothing without a selected tab or while
    /// minimized.
    /// </summary>
    private void DiyArbitrageManager_DiyArbitrageDataReady(Security obj)
    {
        Application.Current.Dispatcher.InvokeAsync(() =>
        {
            if (LayoutTab.SelectedItem == null) return;
            if (Window.GetWindow(this) != null && Window.GetWindow(this).WindowState == WindowState.Minimized) return;
            foreach (var item in Helpers.FindVisualChildren<Widget>(LayoutTab.SelectedItem as DependencyObject))
            {
                if (item.IsVisible) item.RestartDataFeed();
            }
        });
    }

    private void OnEmbedNotify(bool e)
    {
        IsEmbed = e;
    }

    /// <summary>
    /// Message format is "market|code" with an optional third "true"/"false" force flag; a message
    /// without "|" is ignored. Example: "M|C|true" casts security (M, C) even if it already is this
    /// window's security.
    /// </summary>
    private void InvokeChangeSecutity(string msg)
    {
        if (msg.Contains("|"))
        {
            var msgs = msg.Split('|');
            Security security = new Security(msgs[0], msgs[1]);
            if (Security.IsNullOrBad(security))
            {
                return;
            }
            // A missing or unparsable third field leaves isForced false.
            bool isForced = false;
            if (msgs.Length > 2)
            {
                bool.TryParse(msgs[2], out isForced);
            }
            var args = new KeyboardElfResultCastArgs()
            {
                NewSecurity = security,
                ExtraParams = new Dictionary<string, object>()
                {
                    {"FromFlight", null }
                }
            };
            // Without force, a security equal (by ==) to the one already recorded for this window
            // is not cast again.
            if (Helpers.DicSecurity.TryGetValue(this._ownerWindow.ID, out var oldSecurity) && args.NewSecurity == oldSecurity && !isForced)
            {
                return;
            }
            var isNormalQuotationPage = this.LayoutTab.SelectedItem is QuotationPage;
            bool IsInMultipleScreenPage = false;
            var pageItem = LayoutTab.SelectedItem as FavouritePage;
            if (pageItem != null)
            {
                IsInMultipleScreenPage = pageItem.IsInMultipleScreenPage;
            }
            else if (LayoutTab.SelectedItem is MultiStockPage)
            {
                IsInMultipleScreenPage = true;
            }
            // Multi-screen pages never take the security from a trading message.
            if (IsInMultipleScreenPage)
            {
                return;
            }
            // Other pages only switch to the quotation page when the message is forced; the
            // quotation page itself just receives the cast.
            if (!isNormalQuotationPage)
            {
                if (!isForced)
                {
                    return;
                }
                _ownerWindow.MainWidget.GotoPage(PageNames.QuotationPage, args);
            }
            ConsoleCommands.keyboard_elf_result_cast.ExecuteCommand(args, _ownerWindow);
        }
    }

    #endregion

    #region hotkey

    /// <summary>
    /// Entry point for window hotkeys: each recognised hotkey runs its handler and most also report
    /// the action through HotKeyManager.SendAction; whether the key is consumed is set inside each
    /// handler through e.Handled.
    /// </summary>
    public void PreviewKeyDownHandler(HotkeyEnum hotkeyEnum, object obj, KeyEventArgs e)
    {
        // Typing keys (letters, digits, Back, Escape, Enter, Delete, F5, Space) are left to an
        // embedded web browser when it holds focus.
        if ((e.Key >= Key.A && e.Key <= Key.Z) ||
            (e.Key >= Key.D0 && e.Key <= Key.D9) ||
            (e.Key >= Key.NumPad0 && e.Key <= Key.NumPad9) ||
            e.Key == Key.Back ||
            e.Key == Key.Escape ||
            e.Key == Key.Enter ||
            e.Key == Key.Delete ||
            e.Key == Key.F5 ||
            e.Key == Key.Space)
        {
            if (Keyboard.FocusedElement != null) { if (CefBrowserHelper.IsWebBrowserActivate(Keyboard.FocusedElement)) return; }

        }
        // No hotkey is processed while a TextBox or RichTextBox has focus, so typing there is
        // never intercepted.
        if (Keyboard.FocusedElement != null && Keyboard.FocusedElement is TextBox || Keyboard.FocusedElement != null && Keyboard.FocusedElement is RichTextBox)
            return;
        // The rest is a chain keyed by the hotkey; the linkage toggles further down only act when
        // the mouse is over this widget, so the shared chart config flag is flipped by one window
        // rather than by every window receiving the key, and they log the action only when the
        // flag was turned on.
        if (hotkeyEnum == HotkeyEnum.EscAndBack)
        {
            EscAndBackHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == HotkeyEnum.TransactionDetails)
        {
            TransactionDetailsHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == HotkeyEnum.PriceDistribution)
        {
            PriceDistributionHotkey(obj, e);
            HotKeyManager.SendAction((hotkeyEnum));
        }
        else if (hotkeyEnum == HotkeyEnum.ShangZhengIndex)
        {
            ShangZhengIndexHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == HotkeyEnum.ShenZhengIndex)
        {
            ShenZhengIndexHotkey(obj, e);
            HotKeyManager.SendAction((hotkeyEnum));
        }
        else if (hotkeyEnum == HotkeyEnum.ReturnBackToFavouritePage)
        {
            ReturnBackToFavouritePageHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == HotkeyEnum.SecurityInfoF10)
        {
            SecurityInfoF10Hotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == HotkeyEnum.StockOptionTradeMainWindowVisible)
        {
            StockOptionTradeMainWindowVisibleHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.TradeMainWindowVisible))
        {
            TradeMainWindowVisibleHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.TradeToolBarVisible))
        {
            TradeToolBarVisibleHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.AccountAndPassword))
        {
            AccountAndPasswordHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.MaiginMonitoring))
        {
            MaiginMonitoringHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.BankTransfer))
        {
            BankTransferHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.CloseTradeMainWindow))
        {
            CloseTradeMainWindowHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.StockOptionAccountAndPassword))
        {
            StockOptionAccountAndPasswordHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.StockOptionMaiginMonitoring))
        {
            StockOptionMaiginMonitoringHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.StockOptionBankTransfer))
        {
            StockOptionBankTransferHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.StockOptionCloseTradeMainWindow))
        {
            StockOptionCloseTradeMainWindowHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.TradeEmbedded))
        {
            TradeEmbeddedHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.TradeLayout))
        {
            TradeLayoutHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.TradeRefresh))
        {
            TradeRefreshHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.TradeSetting))
        {
            TradeSettingHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.TradeSwitch))
        {
            TradeSwitchHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.TradeLockTextBox))
        {
            TradeLockTextBoxHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.TradeRecover))
        {
            TradeRecoverHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.TradeCondition))
        {
            TradeConditionHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == (HotkeyEnum.TradeStopLoss))
        {
            TradeStopLossHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == HotkeyEnum.KLineOverTurn)
        {
            KLineOverTurnHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == HotkeyEnum.TrendAxisType)
        {
            TrendAxisTypeHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == HotkeyEnum.FloatWindowShow)
        {
            FloatWindowShowHotkey(obj, e);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == HotkeyEnum.KeyboardOrder)
        {
            (Window.GetWindow(this) as LayoutWindow).PopupKeyboardElf(true);
            HotKeyManager.SendAction(hotkeyEnum);
        }
        else if (hotkeyEnum == HotkeyEnum.SignIn)
        {
            AppService.GetService<ITradeEntryService>().SendMessageWithLogin(StartType.FuturesLogin, MsgType.Hevo2Flight_OpenAutoOrder, "107");
            HotKeyManager.SendAction(hotkeyEnum);
            e.Handled = true;
        }
        else if (hotkeyEnum == HotkeyEnum.ChangePassword)
        {
            AppService.GetService<ITradeEntryService>().SendMessageWithLogin(StartType.StockOptionLogin, MsgType.ChangePassword2Flight_OpenAutoOrder, "108");
            HotKeyManager.SendAction(hotkeyEnum);
            e.Handled = true;
        }
        else if (hotkeyEnum == HotkeyEnum.QuotationViewCrossLineLinkage)
        {
            if (IsMouseOver)
            {
                AppService.ConfigAccessor.SetProperty<ChartShowConfig, bool>(s => s.ChartLinkage.IsCrossLineLink, !AppService.ConfigAccessor.Get<ChartShowConfig>().ChartLinkage.IsCrossLineLink);
                if (AppService.ConfigAccessor.Get<ChartShowConfig>().ChartLinkage.IsCrossLineLink)
                {
                    CbasControl.SendActionAnywhere((int)CbasKey.SetCenterLayoutShortcut, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.Default, null, "图表联动", "十字线");
                }
            }
        }
        else if (hotkeyEnum == HotkeyEnum.QuotationViewSecLink)
        {
            if (IsMouseOver)
            {
                AppService.ConfigAccessor.SetProperty<ChartShowConfig, bool>(s => s.ChartLinkage.IsSecurityLink, !AppService.ConfigAccessor.Get<ChartShowConfig>().ChartLinkage.IsSecurityLink);
                if (AppService.ConfigAccessor.Get<ChartShowConfig>().ChartLinkage.IsSecurityLink)
                {
                    CbasControl.SendActionAnywhere((int)CbasKey.SetCenterLayoutShortcut, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.Default, null, "图表联动", "代码");
                }
            }
        }
        else if (hotkeyEnum == HotkeyEnum.QuotationViewCycLink)
        {
            if (IsMouseOver)
            {
                AppService.ConfigAccessor.SetProperty<ChartShowConfig, bool>(s => s.ChartLinkage.IsPeriodLink, !AppService.ConfigAccessor.Get<ChartShowConfig>().ChartLinkage.IsPeriodLink);
                if (AppService.ConfigAccessor.Get<ChartShowConfig>().ChartLinkage.IsPeriodLink)
                {
                    CbasControl.SendActionAnywhere((int)CbasKey.SetCenterLayoutShortcut, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.Default, null, "图表联动", "周期");
                }
            }
        }
        else if (hotkeyEnum == HotkeyEnum.QuotationViewTimLink)
        {
            if (IsMouseOver)
            {
                AppService.ConfigAccessor.SetProperty<ChartShowConfig, bool>(s => s.ChartLinkage.IsTimeLink, !AppService.ConfigAccessor.Get<ChartShowConfig>().ChartLinkage.IsTimeLink);
                if (AppService.ConfigAccessor.Get<ChartShowConfig>().ChartLinkage.IsTimeLink)
                {
                    CbasControl.SendActionAnywhere((int)CbasKey.SetCenterLayoutShortcut, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.Default, null, "图表联动", "时间");
                }
            }
        }
        else if (hotkeyEnum == HotkeyEnum.QuotationViewTimeaxisLink)
        {
            if (IsMouseOver)
            {
                AppService.ConfigAccessor.SetProperty<ChartShowConfig, bool>(s => s.ChartLinkage.IsTimeRangeLink, !AppService.ConfigAccessor.Get<ChartShowConfig>().ChartLinkage.IsTimeRangeLink);
                if (AppService.ConfigAccessor.Get<ChartShowConfig>().ChartLinkage.IsTimeRangeLink)
                {
                    CbasControl.SendActionAnywhere((int)CbasKey.SetCenterLayoutShortcut, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.Default, null, "图表联动", "时间轴");
                }
            }
        }
        else if (hotkeyEnum == HotkeyEnum.AutoOrderArbitrage)
        {
            AppService.GetService<ITradeEntryService>().ShowArbitrageOrderWindow();
        }
        else if (hotkeyEnum == HotkeyEnum.StrategyManagement)
        {
            AppService.GetService<ITradeEntryService>().ShowStrategyManagementWindow(TabPage.Arbitrage);
        }
        else if (hotkeyEnum == HotkeyEnum.QuotationReplayPlay || hotkeyEnum == HotkeyEnum.QuotationReplayNext
            || hotkeyEnum == HotkeyEnum.QuotationReplayPrev || hotkeyEnum == HotkeyEnum.QuotationReplaySpeed)
        {
            (quoteReplayBar)?.ProcessHotKeyHandle(hotkeyEnum);
        }
    }

    /// <summary>
    /// On a quotation page Esc/Back goes to its main chart group; while a chart shortcut element
    /// has focus the key stays unhandled for the chart; otherwise the first visible chart group
    /// gets Esc or Back, and only without one does the page stack step back.
    /// </summary>
    public void EscAndBackHotkey(object o, KeyEventArgs e)
    {
        // This branch marks the key handled and returns before the chart checks below.
        if (this.LayoutTab.SelectedItem is QuotationPage)
        {
            (this.LayoutTab.SelectedItem as QuotationPage).SubPage.MainChartGroup.PreviewKeyDownHandler(HotkeyEnum.EscAndBack, 0, e);
            e.Handled = true;
            return;
        }

        //图表内部单独处理esc，不执行这里的切换功能 因为合约目前每次点击切换后，chart的原有输入框获取不到焦点，这里改成从最外层切换后焦点跳回图表上
        if (Keyboard.FocusedElement is IChartGroupShortCut)
        {
            e.Handled = false;
            return;
        }

        // Only the first visible chart group is notified, and the key is not marked handled in
        // that case.
        var chartGroups = Helpers.FindVisualChildren<IChartGroupShortCut>(this._ownerWindow);
        if (chartGroups != null)
        {
            foreach (var item in chartGroups)
            {
                if ((item as FrameworkElement).IsVisible)
                {
                    item.ShortCutNotify(e.Key == Key.Escape ? HotkeyEnum.Esc : HotkeyEnum.Back, 0);
                    return;
                }
            }
        }

        // Steps back one page in the page stack.
        EscReturnFirstTag(e);///标签切换功能
        e.Handled = true;
    }

    /// <summary>
    /// Both F1/F2 style hotkeys share HandleF1F2, differing only in the page name.
    /// </summary>
    private void TransactionDetailsHotkey(object o, KeyEventArgs e)
    {
        HandleF1F2(e, PageNames.TradeDetailPage);
    }

    private void PriceDistributionHotkey(object o, KeyEventArgs e)
    {
        HandleF1F2(e, PageNames.PriceVolumeDistribution);
    }

    /// <summary>
    /// Both index hotkeys open the quotation page first and then cast a fixed security with
    /// FromFilterDefault.
    /// </summary>
    private void ShangZhengIndexHotkey(object o, KeyEventArgs e)
    {
        var args = new KeyboardElfResultCastArgs() { FromType = WhereFromType.FromFilterDefault, NewSecurity = new Security("USHI", "1A0001") };
        this._ownerWindow.MainWidget.GotoPage(PageNames.QuotationPage);
        ConsoleCommands.keyboard_elf_result_cast.ExecuteCommand(args, _ownerWindow);
    }

    private void ShenZhengIndexHotkey(object o, KeyEventArgs e)
    {
        var args = new KeyboardElfResultCastArgs() { FromType = WhereFromType.FromFilterDefault, NewSecurity = new Security("USZI", "399001") };
        this._ownerWindow.MainWidget.GotoPage(PageNames.QuotationPage);
        ConsoleCommands.keyboard_elf_result_cast.ExecuteCommand(args, _ownerWindow);
    }

    private void ReturnBackToFavouritePageHotkey(object o, KeyEventArgs e)
    {
        // The favourites page receives a fixed special security in its navigation args.
        var args = new KeyboardElfResultCastArgs { NewSecurity = new Security("SPECIAL", "06") };
        this._ownerWindow.MainWidget.GotoPage(PageNames.FavouritesPage, args);
    }

    /// <summary>
    /// Only marks the key handled when the selected tab is not a quotation page; on a quotation
    /// page the key stays unhandled.
    /// </summary>
    private void SecurityInfoF10Hotkey(object o, KeyEventArgs e)
    {
        if (!(this.LayoutTab.SelectedItem is QuotationPage))
        {
            e.Handled = true;
            return;
        }
    }

    /// <summary>
    /// While trading is embedded the key is not marked handled and nothing is sent.
    /// </summary>
    private void TradeMainWindowVisibleHotkey(object o, KeyEventArgs e)
    {
        if (!IsEmbed)
        {
            QuoteTradeMessageCenter.Instance.HandleFuturesTradeShortCutFromQuote(HotkeyEnum.TradeMainWindowVisible);
            e.Handled = true;
        }
    }

    private void StockOptionTradeMainWindowVisibleHotkey(object o, KeyEventArgs e)
    {
        if (!IsEmbed)
        {
            QuoteTradeMessageCenter.Instance.HandleFuturesTradeShortCutFromQuote(HotkeyEnum.StockOptionTradeMainWindowVisible);
            e.Handled = true;
        }
    }

    private void TradeToolBarVisibleHotkey(object o, KeyEventArgs e)
    {
        QuoteTradeMessageCenter.Instance.HandleFuturesTradeShortCutFromQuote(HotkeyEnum.TradeToolBarVisible);
        e.Handled = true;
    }

    private void AccountAndPasswordHotkey(object o, KeyEventArgs e)
    {
        QuoteTradeMessageCenter.Instance.HandleFuturesTradeShortCutFromQuote(HotkeyEnum.AccountAndPassword);
        e.Handled = true;
    }

    private void MaiginMonitoringHotkey(object o, KeyEventArgs e)
    {
        QuoteTradeMessageCenter.Instance.HandleFuturesTradeShortCutFromQuote(HotkeyEnum.MaiginMonitoring);
        e.Handled = true;
    }

    private void BankTransferHotkey(object o, KeyEventArgs e)
    {
        QuoteTradeMessageCenter.Instance.HandleFuturesTradeShortCutFromQuote(HotkeyEnum.BankTransfer);
        e.Handled = true;
    }

    /// <summary>
    /// Sends the close request to the trading side only when not embedded and the futures login
    /// state is Success; otherwise the key stays unhandled.
    /// </summary>
    private void CloseTradeMainWindowHotkey(object o, KeyEventArgs e)
    {
        if (!IsEmbed)
        {
            if (FlightCacheHelper.FuturesLoginState == FlightState.Success)
            {
                FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_HotkeyAction, HotkeyEnum.CloseTradeMainWindow.ToString());
                e.Handled = true;
            }
        }
    }

    private void StockOptionAccountAndPasswordHotkey(object o, KeyEventArgs e)
    {
        QuoteTradeMessageCenter.Instance.HandleFuturesTradeShortCutFromQuote(HotkeyEnum.StockOptionAccountAndPassword);
        e.Handled = true;
    }

    private void StockOptionMaiginMonitoringHotkey(object o, KeyEventArgs e)
    {
        QuoteTradeMessageCenter.Instance.HandleFuturesTradeShortCutFromQuote(HotkeyEnum.StockOptionMaiginMonitoring);
        e.Handled = true;
    }

    private void StockOptionBankTransferHotkey(object o, KeyEventArgs e)
    {
        QuoteTradeMessageCenter.Instance.HandleFuturesTradeShortCutFromQuote(HotkeyEnum.StockOptionBankTransfer);
        e.Handled = true;
    }

    private void StockOptionCloseTradeMainWindowHotkey(object o, KeyEventArgs e)
    {
        if (FlightCacheHelper.StockOptionLoginState == FlightState.Success)
        {
            FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_HotkeyAction, HotkeyEnum.StockOptionCloseTradeMainWindow.ToString());
            e.Handled = true;
        }
    }

    /// <summary>
    /// Each trade hotkey below forwards its own name as a HevoMsg_HotkeyAction message, and only
    /// when the futures login state is Success, so the key stays unhandled while logged out.
    /// </summary>
    private void TradeEmbeddedHotkey(object o, KeyEventArgs e)
    {
        if (FlightCacheHelper.FuturesLoginState == FlightState.Success)
        {
            FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_HotkeyAction, HotkeyEnum.TradeEmbedded.ToString());
            e.Handled = true;
        }
    }

    private void TradeLayoutHotkey(object o, KeyEventArgs e)
    {
        if (FlightCacheHelper.FuturesLoginState == FlightState.Success)
        {
            FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_HotkeyAction, HotkeyEnum.TradeLayout.ToString());
            e.Handled = true;
        }
    }

    private void TradeRefreshHotkey(object o, KeyEventArgs e)
    {
        if (FlightCacheHelper.FuturesLoginState == FlightState.Success)
        {
            FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_HotkeyAction, HotkeyEnum.TradeRefresh.ToString());
            e.Handled = true;
        }
    }

    private void TradeSettingHotkey(object o, KeyEventArgs e)
    {
        if (FlightCacheHelper.FuturesLoginState == FlightState.Success)
        {
            FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_HotkeyAction, HotkeyEnum.TradeSetting.ToString());
            e.Handled = true;
        }
    }

    private void TradeSwitchHotkey(object o, KeyEventArgs e)
    {
        if (FlightCacheHelper.FuturesLoginState == FlightState.Success)
        {
            FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_HotkeyAction, HotkeyEnum.TradeSwitch.ToString());
            e.Handled = true;
        }
    }

    private void TradeLockTextBoxHotkey(object o, KeyEventArgs e)
    {
        if (FlightCacheHelper.FuturesLoginState == FlightState.Success)
        {
            FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_HotkeyAction, HotkeyEnum.TradeLockTextBox.ToString());
            e.Handled = true;
        }
    }

    private void TradeRecoverHotkey(object o, KeyEventArgs e)
    {
        if (FlightCacheHelper.FuturesLoginState == FlightState.Success)
        {
            FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_HotkeyAction, HotkeyEnum.TradeRecover.ToString());
            e.Handled = true;
        }
    }

    private void TradeConditionHotkey(object o, KeyEventArgs e)
    {
        if (FlightCacheHelper.FuturesLoginState == FlightState.Success)
        {
            FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_HotkeyAction, HotkeyEnum.TradeCondition.ToString());
            e.Handled = true;
        }
    }

    private void TradeStopLossHotkey(object o, KeyEventArgs e)
    {
        if (FlightCacheHelper.FuturesLoginState == FlightState.Success)
        {
            FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_HotkeyAction, HotkeyEnum.TradeStopLoss.ToString());
            e.Handled = true;
        }
    }

    /// <summary>
    /// Logs the label for the state being entered (reading the flag before it is flipped), then
    /// toggles KLineAxisOverTurn.
    /// </summary>
    private void KLineOverTurnHotkey(object o, KeyEventArgs e)
    {
        if (AppService.ConfigAccessor.Get<ChartShowConfig>().KLineAxisOverTurn)
        {
            CbasControl.SendActionAnywhere(25109, PageNames.QuotationPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.Default, null, "取消坐标翻转");
        }
        else
        {
            CbasControl.SendActionAnywhere(25109, PageNames.QuotationPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.Default, null, "坐标翻转");
        }

        AppService.ConfigAccessor.SetProperty<ChartShowConfig, bool>(s => s.KLineAxisOverTurn, !AppService.ConfigAccessor.Get<ChartShowConfig>().KLineAxisOverTurn);
    }

    private void TrendAxisTypeHotkey(object o, KeyEventArgs e)
    {
        // Cycles the trend axis type through 0, 1, 2: for example 2 + 1 = 3 wraps to 0.
        var type = AppService.ConfigAccessor.Get<ChartShowConfig>().TrendAxisType + 1;
        type = type == 3 ? 0 : type;
        AppService.ConfigAccessor.SetProperty<ChartShowConfig, int>(s => s.TrendAxisType, type);
    }

    private void FloatWindowShowHotkey(object o, KeyEventArgs e)
    {
        AppService.ConfigAccessor.SetProperty<ChartShowConfig, bool>(s => s.CrossFloat.CrossFloatStatus, !AppService.ConfigAccessor.Get<ChartShowConfig>().CrossFloat.CrossFloatStatus);
    }

    #endregion

    /// <summary>
    /// Opens the given detail page for this window's current security, or toggles back when that
    /// page is already on top of the page stack. Bad securities, option strategy securities and
    /// Hong Kong securities without level 2 rights are swallowed.
    /// </summary>
    private void HandleF1F2(KeyEventArgs e, string pramat)
    {
        // The security is looked up by this window's ID; a missing entry leaves security null and
        // the key is swallowed below.
        Helpers.DicSecurity.TryGetValue(this._ownerWindow.ID, out Security security);

        if (security == null || security.IsBad())
        {
            e.Handled = true;
            return;
        }
        if (security.Market == Markets.OptionStrategy)
        {
            e.Handled = true;
            return;
        }

        //港股LV1 以及未开通港股行情权限时
        if (security.Market.IsOneOfHongkong() && !NewProtocol.CurrentToken.AuthPassport.IsHongkongLevel2)
        {
            e.Handled = true;
            return;
        }

        // This lookup creates the page if needed, so it exists even when the stack check below
        // goes another way.
        var widgetLayoutByName = this._ownerWindow.MainWidget.FindWidgetLayoutByName(pramat);
        // An empty page stack means no history, so the page is opened directly.
        if (_ownerWindow.MainWidget.page_stack.Count == 0)
        {
            _ownerWindow.MainWidget.GotoPage(pramat);
            e.Handled = true;
            return;
        }
        // Pressing the key again while this page is on top lets go_to_stand_along_page step back
        // to the previous page.
        if (_ownerWindow.MainWidget.page_stack[_ownerWindow.MainWidget.page_stack.Count - 1] == widgetLayoutByName)
        {
            if (pramat.Equals(PageNames.TradeDetailPage))
            {
                go_to_stand_along_page(e, "transaction_history_page");
            }
            else if (pramat.Equals(PageNames.PriceVolumeDistribution))
            {
                go_to_stand_along_page(e, "price_and_volume_distribution_page");
            }
        }
        else
        {
            _ownerWindow.MainWidget.GotoPage(pramat);
            e.Handled = true;
        }
    }

    /// <summary>
    /// Same back-step as EscReturnFirstTag without the Cbas path reset. Example: stack [Favourites,
    /// Quotation, Detail] selects Quotation and leaves [Favourites, Quotation]; a stack of one or
    /// zero entries is cleared and the favourites page opened.
    /// </summary>
    public override void CallReturnBack()
    {
        if (this.page_stack.Count <= 1)
        {
            this.page_stack.Clear();
            _ownerWindow.MainWidget.GotoPage(PageNames.FavouritesPage);
            return;
        }

        // The second-to-last entry is the page to return to; the top entry is removed after
        // selecting it.
        if (this.page_stack.Count > 1)
        {
            var item = this.page_stack[this.page_stack.Count - 2];
            (this.LayoutTab as TabControl).SelectedItem = item;
            this.page_stack.Remove(this.page_stack[this.page_stack.Count - 1]);
            ConsoleCommands.primary_tab_active_command.ExecuteCommand(item, _ownerWindow);
        }
    }

    /// <summary>
    /// An Escape that closed or signalled an owned popup window stops here, so one key press never
    /// both closes a popup and changes the page.
    /// </summary>
    private void HandleEsc()
    {
        if (!esc_close_window(null))
            return;
        // EscReturnFirstTag takes key args, so a synthetic Escape event on the primary keyboard is
        // built for it.
        EscReturnFirstTag(new KeyEventArgs(Keyboard.PrimaryDevice, Keyboard.PrimaryDevice.ActiveSource, 0, Key.Escape));
    }

    /// <summary>
    /// Steps back one page in page_stack; with one or no entries it clears the stack and opens the
    /// favourites page.
    /// </summary>
    private void EscReturnFirstTag(KeyEventArgs e)
    {
        if (this.page_stack.Count <= 1)
        {
            this.page_stack.Clear();

            this._ownerWindow.MainWidget.GotoPage(PageNames.FavouritesPage);
            return;
        }

        if (this.page_stack.Count > 1)
        {
            var item = this.page_stack[this.page_stack.Count - 2];
            (this.LayoutTab as TabControl).SelectedItem = item;
            this.page_stack.Remove(this.page_stack[this.page_stack.Count - 1]);

            // Clears the Cbas current security and, when the tracked path differs from the page
            // being returned to, updates it and sends a Switch action with a reset.
            CbasControl.current_security = Security.BadSecurity;
            if (!CbasControl.GetCurPath(0).Equals(item.Name))
            {
                CbasControl.SetCurPath(0, item.Name, false);
                CbasControl.SendActionInPage((int)(CbasKey.Switch), CbasBurying.Reset, "");
            }

            ConsoleCommands.primary_tab_active_command.ExecuteCommand(item, _ownerWindow);
        }
    }

    /// <summary>
    /// Returns false when an owned popup was closed or its EscCloseWindowEvent was raised; true
    /// means the caller may go on with the page back-step.
    /// </summary>
    private bool esc_close_window(KeyEventArgs e)
    {
        foreach (var own in _ownerWindow.OwnedWindows)
        {
            // The first owned window that is not a HevoWindow ends the scan with true, so later
            // owned windows are not checked.
            if (!(own is HevoWindow))
                return true;
            if ((own as HevoWindow).IsVisible)
            {
                if ((own as HevoWindow).EscCloseWindowEvent != null)
                {
                    (own as HevoWindow).EscCloseWindowEvent("", new EventArgs());
                    return false;
                }

                // Visible windows with neither an Esc event nor Enable_close_window are skipped
                // and the scan goes on.
                if ((own as HevoWindow).Enable_close_window)
                {
                    var ownwindow = own as HevoWindow;
                    if (ownwindow.IsVisible)
                    {
                        ownwindow.Close();
                        return false;
                    }
                    else
                    {
                        ownwindow.Close();
                        return true;
                    }
                }
            }
        }

        return true;
    }

    /// <summary>
    /// 进入行情分时F1列表页   
    /// </summary>
    /// <param name="e"></param>
    /// <param name="selectitem"></param>
    private void go_to_stand_along_page(KeyEventArgs e, string selectitem)
    {
        // Matches the selected tab by its ToString text against the page class name; when the same
        // detail page is already showing, the key steps back a page instead.
        if ((this.LayoutTab as TabControl).SelectedItem.ToString().Contains(selectitem))
        {
            EscReturnFirstTag(e);
            e.Handled = true;
            return;
        }

        // On the information or iwencai pages the key is consumed without navigating; in other
        // cases it is left unhandled.
        if ((this.LayoutTab as TabControl).SelectedItem.ToString().Equals("Product.FuturePro.InformationPage") || (this.LayoutTab as TabControl).SelectedItem.ToString().Equals("Product.FuturePro.Iwencai_page"))
        {
            e.Handled = true;
            return;
        }

    }

    /// <summary>
    /// Splits main_layout into the tab area and the bottom dock, wraps it in a UserControl, and
    /// stacks the two trade bar containers and the layout in a three-row grid that becomes this
    /// widget's child.
    /// </summary>
    public void CreateDefaultLayout()
    {
        // The upper part takes all remaining space (star) and the lower part starts at the status
        // bar height in pixels.
        var children = main_layout.DivideToChilds(Dock.Bottom, new GridLength(100, GridUnitType.Star), new GridLength(statusBarHeight, GridUnitType.Pixel));
        bottomDock.MinHeight = statusBarHeight;
        children[1].SetContent(bottomDock);
        // Row index 2 of main_layout is the one whose height and minimum later code adjusts for
        // the replay bar, splitter and embedded trading panel.
        children[0].SetContent(this.LayoutTab);
        main_layout.RowDefinitions[2].MinHeight = statusBarHeight;
        var userControl = new UserControl
        {
            Content = main_layout
        };
        userControl.SetDefaultFontConfig();
        var grid1 = new Grid();
        // Rows are Auto, Auto, Star, so the toolbar and keyboard-order containers take only their
        // content's height and the layout fills the rest.
        grid1.AddRows(new GridLength(0d, GridUnitType.Auto), new GridLength(0d, GridUnitType.Auto), new GridLength(1, GridUnitType.Star));
        grid1.AddChild(tradeToolBarContainer, 0, 0);
        grid1.AddChild(tradeKeyBoardOrder, 0, 1);
        grid1.AddChild(userControl, 0, 2);
        // The overlay shares the layout cell and, added last, draws over it when ShowGridLayer
        // makes it visible.
        grid1.AddChild(gridLayer, 0, 2, 0, 2);
        this.Child = grid1;
    }

    /// <summary>
    /// Used when trading is embedded: the splitter becomes draggable and the bottom area may not
    /// shrink below 60 pixels.
    /// </summary>
    public void show_spliter()
    {
        this.main_layout.Splitter.Height = 4;
        this.main_layout.Splitter.IsEnabled = true;
        this.bottomDock.MinHeight = 60;
    }

    /// <summary>
    /// Restores the non-embedded state: a 1-pixel disabled splitter and a bottom minimum of one
    /// status bar height.
    /// </summary>
    public void hide_spliter()
    {
        this.main_layout.Splitter.Height = 1;
        this.main_layout.Splitter.IsEnabled = false;
        this.bottomDock.MinHeight = statusBarHeight;
    }

    /// <summary>
    /// 先搜索已有窗体（主要解决价格分布，交易明细等根据热键取值的问题） 再去执行创建
    /// </summary>
    public override FrameworkElement FindWidgetLayoutByName(string name)
    {
        // The create_page_command runs before the search, so pages it adds to LayoutTab are found
        // below; then the cache is checked, and only then is a new page built from the name.
        ConsoleCommands.create_page_command.ExecuteCommand(name, _ownerWindow);
        foreach (var p in LayoutTab.Items)
        {
            if ((p as FrameworkElement).Name == name)
            {
                // A multi-stock page found in the tab has its return button turned off and is
                // taken out of a ModuleGroupContentControl host, since a WPF element can have only
                // one parent.
                if (name == PageNames.MultiStockPage)
                {
                    (p as MultiStockPage)?.SetReturnButtonState(false);
                    if (p is MultiStockPage multiStockPage && multiStockPage.Parent is ModuleGroupContentControl grid)
                    {
                        grid.Content = null;
                    }
                }
                return p as FrameworkElement;
            }
        }

        // A cached page that was removed from the tab is added back rather than rebuilt, keeping
        // one instance per name.
        FrameworkElement widgetLayoutByName = null;
        if (dic_pagename_to_page.TryGetValue(name, out widgetLayoutByName))
        {
            if (!this.LayoutTab.Items.Contains(widgetLayoutByName))
                this.LayoutTab.Items.Add(widgetLayoutByName);
            return widgetLayoutByName;
        }
        // Unknown names return null and are neither added to the tab nor cached.
        if (name == PageNames.FavouritesPage)
        {
            widgetLayoutByName = new FavouritePage(_ownerWindow);
        }
        else if (name == PageNames.ChineseMarketPage)
        {
            widgetLayoutByName = new ChinaMarketPage(_ownerWindow);
        }
        else if (name == PageNames.QuotationPage)
        {
            widgetLayoutByName = new QuotationPage(_ownerWindow, false);
        }

        else if (name == PageNames.ForeignExchangePage)
        {
            widgetLayoutByName = new ForeignExchangePage(_ownerWindow);
        }

        else if (name == PageNames.OuterDisePage)
        {
            widgetLayoutByName = new OuterDisePage(_ownerWindow);
        }
        else if (name == PageNames.GlobalMarketPage)
        {
            widgetLayoutByName = new GlobalMarketPage(_ownerWindow);
        }

        else if (name == PageNames.FuturesPage)
        {
            widgetLayoutByName = new FuturesPage(_ownerWindow);
        }

        else if (name == PageNames.OptionPage)
        {
            widgetLayoutByName = new OptionMarketPage(_ownerWindow);
        }
        else if (name == PageNames.InfoPage)
        {
            widgetLayoutByName = new InformationPage(_ownerWindow);
        }
        else if (name == PageNames.test_page)
        {
            widgetLayoutByName = new UserControl();
        }
        else if (name == PageNames.PriceVolumeDistribution)
        {
            widgetLayoutByName = new price_and_volume_distribution_page(_ownerWindow);
        }
        else if (name == PageNames.TradeDetailPage)
        {
            widgetLayoutByName = new transaction_history_page(_ownerWindow);
        }
        else if (name == PageNames.MultiStockPage)
        {
            widgetLayoutByName = new MultiStockPage(_ownerWindow);
        }
        else if (name == PageNames.ShangHaiGoldPage)
        {
            widgetLayoutByName = new ShangHaiGoldPage(_ownerWindow);

        }
        else if (name == PageNames.FuturesDiyPage)
        {
            var menuItems = new List<MenuItem>()
            {
                new IndependentMenuItem()
            };
            var page = new FuturesDiyPage(_ownerWindow, menuItems);
            page.RegisterFunction(new List<Product.Base.IDiyFunction>() { new IndependentFunction() });
            widgetLayoutByName = page;
        }
        else if (name == PageNames.ArbitragePage)
        {
            widgetLayoutByName = new ArbitragePage(_ownerWindow);

        }
        else
        {
            return null;
        }

        // The Name set here is what the tab search above matches on later calls.
        widgetLayoutByName.Name = name;
        this.LayoutTab.Items.Add(widgetLayoutByName);
        dic_pagename_to_page[name] = widgetLayoutByName;
        return widgetLayoutByName;
    }

    /// <summary>
    /// Adds a page to the tab without navigating: an existing tab item or cached page is reused,
    /// and only the multi-stock page can be newly created here, with PreviewLoaded called when it
    /// implements IPreviewloaded.
    /// </summary>
    public override void AddWidgetLayoutByName(string name)
    {
        foreach (var p in LayoutTab.Items)
        {
            if ((p as FrameworkElement).Name == name)
            {
                return;
            }
        }

        FrameworkElement widgetLayoutByName = null;
        if (dic_pagename_to_page.TryGetValue(name, out widgetLayoutByName))
        {
            if (!this.LayoutTab.Items.Contains(widgetLayoutByName))
                this.LayoutTab.Items.Add(widgetLayoutByName);
            return;
        }
        // Any other name not already present leaves widgetLayoutByName null and nothing is added.
        if (name == PageNames.MultiStockPage)
        {
            widgetLayoutByName = new MultiStockPage(_ownerWindow);
            (widgetLayoutByName as IPreviewloaded)?.PreviewLoaded();
        }
        if (widgetLayoutByName == null)
            return;
        widgetLayoutByName.Name = name;
        this.LayoutTab.Items.Add(widgetLayoutByName);
        dic_pagename_to_page[name] = widgetLayoutByName;
    }

    /// <summary>
    /// Toggles the quote replay bar and logs the open or close action; any exception is logged, not
    /// thrown.
    /// </summary>
    public void ChangeQuoteReplayBarVisiable(bool isFromTitleBar = true)
    {
        try
        {
            if (quoteReplayBar != null)
            {
                if (quoteReplayBar.Visibility.Equals(Visibility.Collapsed))
                {
                    quoteReplayBar.Visibility = Visibility.Visible;
                    // The bottom row minimum grows from one status bar height to two (26 to 52)
                    // only if it is still at the base value, so a larger embed minimum is kept.
                    if (main_layout.RowDefinitions[2].MinHeight == statusBarHeight)
                    {
                        main_layout.RowDefinitions[2].MinHeight = statusBarHeight * 2;
                    }
                    CbasControl.SendReplayCbasLogAnywhere((int)CbasKey.SetCenterLayoutShortcut, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.Default, null, "打开行情回放");
                }
                else
                {//第一个条件单独是因为右下角关闭按钮 需要为顶部返回键用的 这里不要再调用该接口了 避免二次调用
                    // From the title bar, closing asks the replay bar through CloseQuoteReplay and
                    // stops if it returns false; other callers collapse it directly.
                    if (isFromTitleBar)
                    {
                        if (!quoteReplayBar.CloseQuoteReplay()) return;//已启动播放时需要关闭前确认 该操作只限于右下角调用
                    }
                    quoteReplayBar.Visibility = Visibility.Collapsed;
                    CbasControl.SendReplayCbasLogAnywhere((int)CbasKey.SetCenterLayoutShortcut, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.Default, null, "关闭行情回放");
                    if (main_layout.RowDefinitions[2].MinHeight == statusBarHeight * 2)
                    {
                        main_layout.RowDefinitions[2].MinHeight = statusBarHeight;
                    }
                }
            }
        }
        catch (Exception e)
        {
            APMLogger.AddQuoteExceptionAndLocal(e, "FutureProMainWidget.ChangeQuoteReplayBarVisiable");
        }
    }

    /// <summary>
    /// Parameters are "a|b|c" where the first two are heights and the third selects the mode: 5
    /// embeds the trade main widget into the bottom dock, anything else removes it. The result is
    /// sent back to the trading side as "True" or "False".
    /// </summary>
    public void FutureEmbed(string embedParams)
    {
        try
        {
            // Empty entries are dropped, so "400||5" yields two parts and is ignored; a part that
            // does not parse becomes 0, and a third part of 0 means remove.
            string[] prams = embedParams.Split(new string[] { "|" }, StringSplitOptions.RemoveEmptyEntries);
            if (prams == null || prams.Length != 3) return;
            int quoteStbContentActualHeight;
            int.TryParse(prams[0], out quoteStbContentActualHeight);
            int titleRowMinHeight;
            int.TryParse(prams[1], out titleRowMinHeight);
            int replayShowOrHide;
            int.TryParse(prams[2], out replayShowOrHide);

            UserControl userControl = ModuleHost.CreatTradeWidget(TradeWidgetKeys.TradeMainWidget) as UserControl;
            if (userControl == null) return;

            // Example "400|30|5" with the replay bar collapsed (actual height 0): bottom row
            // height = 30 + 26 + 0 + 10 = 66 pixels, then its minimum is set to 300.
            if (replayShowOrHide == 5)
            {
                userControl.SetValue(DockPanel.DockProperty, Dock.Top);
                _dpTradeMainWidget.Children.Clear();
                _dpTradeMainWidget.Children.Add(userControl);
                show_spliter();
                // The minimum is set after the height, so the row is laid out at no less than 300
                // pixels while embedded.
                main_layout.RowDefinitions[2].Height = new GridLength(titleRowMinHeight + statusBarHeight + quoteReplayBar.ActualHeight + 10, GridUnitType.Pixel);
                FutureOrderHelper.FutureEmbedChanged(true);
                // FutureEmbedChanged is told the embedded state before this line raises the
                // minimum.
                main_layout.RowDefinitions[2].MinHeight = 300;
            }
            else
            {
                // Removing the panel shrinks the bottom row back to the status bar plus the replay
                // bar's current actual height.
                _dpTradeMainWidget.Children.Clear();
                hide_spliter();
                main_layout.RowDefinitions[2].Height = new GridLength(statusBarHeight + quoteReplayBar.ActualHeight, GridUnitType.Pixel);
                FutureOrderHelper.FutureEmbedChanged(false);
                main_layout.RowDefinitions[2].MinHeight = statusBarHeight + quoteReplayBar.ActualHeight;
            }

            // The sent flag reflects the mode actually applied, not the raw third parameter.
            FutureOrderHelper.SendHevoMsgAsync(MsgType.HevoMsg_FutureEmbed, (replayShowOrHide == 5).ToString());
        }
        catch (Exception ex)
        {
            LogHelper.Quote.LogError("FutureProMainWidget FutureEmbed Error:" + ex.ToString());
        }


    }

    /// <summary>
    /// Raised by FutureOrderHelper: the first call creates and shows the trade toolbar, later calls
    /// flip it between visible and collapsed.
    /// </summary>
    private void ChangedTradeToolBarVisible()
    {
        if (tradeToolBar == null)
        {
            tradeToolBar = ModuleHost.CreatTradeWidget(TradeWidgetKeys.TradeToolBar) as UserControl;
            tradeToolBar.Visibility = Visibility.Visible;
            tradeToolBarContainer.Child = tradeToolBar;
        }
        else if (tradeToolBar.Visibility != Visibility.Visible)
        {
            tradeToolBar.Visibility = Visibility.Visible;
        }
        else
        {
            tradeToolBar.Visibility = Visibility.Collapsed;
        }
    }

    #region background

    /// <summary>
    /// Reapplies theme colours: reinitialises API communication, resets the overlay background key
    /// and refreshes the colours of the fade animations if they were already created, so later
    /// fades use the new theme.
    /// </summary>
    public void HandleThemeColorChanged()
    {
        try
        {
            var manager = Hevo.UI.ResourcesManager.Current;
            var theme = manager.ThemeName;
            ApiController.Instance.Initcommunication();
            gridLayer.SetBackgroundKey(Theme.SolidColorBrushes.MakeOpacityBrushKey(Hevo.UI.BrushKeys.F3, Hevo.UI.OpacityKeys.Opacity7));
            // The animations are created lazily by ShowGridLayer and HideGridLayer, so either may
            // still be null here.
            if (KeyFarmes_Enter != null)
            {
                KeyFarmes_Enter.From = Theme.SolidColorBrushes[Hevo.UI.BrushKeys.Transparent].Color;
                KeyFarmes_Enter.To = Theme.SolidColorBrushes[Theme.SolidColorBrushes.MakeOpacityBrushKey(Hevo.UI.BrushKeys.F3, Hevo.UI.OpacityKeys.Opacity7)].Color;
            }
            if (KeyFarmes_Leave != null)
            {
                KeyFarmes_Leave.To = Theme.SolidColorBrushes[Hevo.UI.BrushKeys.Transparent].Color;
                KeyFarmes_Leave.From = Theme.SolidColorBrushes[Theme.SolidColorBrushes.MakeOpacityBrushKey(Hevo.UI.BrushKeys.F3, Hevo.UI.OpacityKeys.Opacity7)].Color;
            }
        }
        catch (Exception ex)
        {
            LogHelper.Quote.LogError("FutureProMainWidget HandleThemeColorChanged Error:" + ex.ToString());
        }
    }

    /// <summary>
    /// Fade-in and fade-out animations for the overlay, created on first use and reused afterwards.
    /// </summary>
    private ColorAnimation KeyFarmes_Enter;
    private ColorAnimation KeyFarmes_Leave;
    /// <summary>
    /// Dimming overlay drawn over the main layout while a popup is shown; it starts collapsed.
    /// </summary>
    public Grid gridLayer = new Grid
    {
        Background = Theme.Brushes[Theme.SolidColorBrushes.MakeOpacityBrushKey(Hevo.UI.BrushKeys.F3, Hevo.UI.OpacityKeys.Opacity7)],
        Visibility = Visibility.Collapsed,
    };
    /// <summary>
    /// Number of ShowGridLayer calls not yet matched by HideGridLayer.
    /// </summary>
    private int _showgGridLayerCount = 0;
    /// <summary>
    /// The overlay becomes visible on every call but fades in only on the first, when the animation
    /// setting is "true". Example: two popups call this twice, the count reaches 2 and the fade
    /// runs once.
    /// </summary>
    public override void ShowGridLayer()
    {
        gridLayer.Visibility = Visibility.Visible;
        if (_showgGridLayerCount == 0) //避免第二个弹框显示动效会重新弹一次
        {
            // The animation setting is compared as the exact string "true"; any other value sets
            // the overlay colour at once.
            if ((personal_center.instance.GetValue("basic_set/Display/animation")) == "true")
            {
                if (KeyFarmes_Enter == null)
                {
                    KeyFarmes_Enter = new ColorAnimation();
                    KeyFarmes_Enter.From = ((SolidColorBrush)Theme.Brushes[Hevo.UI.BrushKeys.Transparent]).Color;
                    KeyFarmes_Enter.To = ((SolidColorBrush)Theme.Brushes[Theme.SolidColorBrushes.MakeOpacityBrushKey(Hevo.UI.BrushKeys.F3, Hevo.UI.OpacityKeys.Opacity7)]).Color;
                    KeyFarmes_Enter.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                }

                SolidColorBrush brush = new SolidColorBrush();
                // A fresh brush is animated each time, so the overlay's previous brush is left as
                // it was.
                brush.BeginAnimation(SolidColorBrush.ColorProperty, KeyFarmes_Enter, HandoffBehavior.Compose);
                gridLayer.Background = brush;
            }
            else
            {
                gridLayer.SetBackgroundKey(Theme.SolidColorBrushes.MakeOpacityBrushKey(Hevo.UI.BrushKeys.F3, Hevo.UI.OpacityKeys.Opacity7));
            }
        }
        _showgGridLayerCount += 1;
    }

    /// <summary>
    /// Hides the overlay only when the last outstanding show is matched. Example: count 2, first
    /// hide leaves 1 and returns; the second reaches 0 and fades out. Going below 0 is reset to 0.
    /// </summary>
    public override void HideGridLayer()
    {
        _showgGridLayerCount -= 1;
        // Earlier popups keep the overlay visible until their own hide calls.
        if (_showgGridLayerCount > 0)
            return;
        _showgGridLayerCount = 0;
        if ((personal_center.instance.GetValue("basic_set/Display/animation")) == "true")
        {
            if (KeyFarmes_Leave == null)
            {
                KeyFarmes_Leave = new ColorAnimation();
                KeyFarmes_Leave.To = ((SolidColorBrush)Theme.Brushes[Hevo.UI.BrushKeys.Transparent]).Color;
                KeyFarmes_Leave.From = ((SolidColorBrush)Theme.Brushes[Theme.SolidColorBrushes.MakeOpacityBrushKey(Hevo.UI.BrushKeys.F3, Hevo.UI.OpacityKeys.Opacity7)]).Color;
                KeyFarmes_Leave.Duration = new Duration(TimeSpan.FromSeconds(0.5));
                // The handler is attached once, when the animation is created, and collapses the
                // overlay after the 0.5 second fade.
                KeyFarmes_Leave.Completed += (s1, e1) =>
                {
                    gridLayer.Visibility = Visibility.Collapsed;
                };
            }

            SolidColorBrush brush = new SolidColorBrush();
            brush.BeginAnimation(SolidColorBrush.ColorProperty, KeyFarmes_Leave, HandoffBehavior.Compose);
            gridLayer.Background = brush;
        }
        else
        {
            gridLayer.Visibility = Visibility.Collapsed;
        }
    }
    #endregion

    /// <summary>
    /// Removes the key handler and the event subscriptions made in the constructor and disposes the
    /// ranking helper if one was created.
    /// </summary>
    public void Dispose()
    {
        _ownerWindow.PreviewKeyDownAction -= PreviewKeyDownHandler;
        DistributedEventBus.Instance
            .Unsubscribe<MarketChangedArg>(OnMarketChanged);
        // Mirrors the primary-window check in the constructor so only handlers that were added are
        // removed.
        if (_ownerWindow.IsPrimary)
        {
            FutureOrderHelper.OnTradeToolBarVisibleChanged -= ChangedTradeToolBarVisible;
            FutureOrderHelper.EmbedNotify -= OnEmbedNotify;
            FutureOrderHelper.ReciveFlightMsgAction -= OnReceiveFlightMsg;
            AppService.GetService<IFlightCacheService>().FlightStateChanged -= ConsoleEvent_FlightStateChanged;
        }

        if (_rankingIntergration != null)
        {
            _rankingIntergration.Dispose();
        }
        DiyArbitrageContractManager.DiyArbitrageDataReady -= DiyArbitrageManager_DiyArbitrageDataReady;
    }
}
