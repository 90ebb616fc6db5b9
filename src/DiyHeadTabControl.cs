/*
 * Hosts the DIY layout tabs of one LayoutWindow, with an add button on the left and lock, save and
 * toolbox icons on the right that act on the selected DiyHeadTabItem. A static map from window ID
 * to control lets a tab dragged out of one window find the tab control of another window; entries
 * are removed when the console reports a layout window closed. A drag runs in three steps:
 * DiyHeadTabItemClick arms it, OnItemDragging (MouseMove) shows a borderless preview window and
 * hides the tab once the cursor leaves the header, and OnItemDragged (PreviewMouseLeftButtonUp)
 * either moves the tab into the other window's control or opens a cloned window for it. Tip popups
 * are closed or flashed by System.Timers timers whose callbacks marshal to the Dispatcher, and the
 * save command writes the tab list plus per-tab JSON through the owner window's layout config.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Imaging;
using System.Timers;
using Timer = System.Timers.Timer;
using System.ComponentModel;
using Hevo.UI.Controls;
using Hevo.UI.Theming;
using Hevo.UI;
using Hevo.Sdk;
using Hevo.Sdk.MultiScreen;
using Hevo.Util;
using Hevo.Cbas;
using Newtonsoft.Json;
using Graphics = System.Drawing.Graphics;
using Rectangle = System.Drawing.Rectangle;

namespace Product.FuturePro
{
    /// <summary>
    /// DIY 布局标签控件。
    /// </summary>
    public partial class DiyHeadTabControl : DragTabControl, INotifyPropertyChanged, IDisposable
    {
        #region 静态成员
        /// <summary>
        /// Number of lock-timer ticks per flash. ShowLockTip resets _elapseCount to 6; ticks 1 to 5
        /// bring it down to 5,4,3,2,1 and toggle the icon, and tick 6 reaches 0 and restores it, so
        /// at 400 ms per tick the flash lasts about 2.4 s.
        /// </summary>
        private const int LOCK_FLASH_COUNT = 6;
        /// <summary>
        /// Width of the snapshot preview shown while dragging outside any tab strip; its height is
        /// fixed at 100 in MakeCutWindowContent.
        /// </summary>
        private const int DRAG_WINDOW_WIDTH = 200;
        /// <summary>
        /// Offset from another window's top to its tab strip. Together with TAB_PANEL_HEIGHT it
        /// defines the drop band in IsCursorInOtherWindowHotArea.
        /// </summary>
        private const int TITLE_BAR_HEIGHT = 32;
        /// <summary>
        /// Height of the drop band. The same value shifts the WindowFromPoint probe upward so the
        /// probe checks the window that owns the band.
        /// </summary>
        private const int TAB_PANEL_HEIGHT = 28;
        /// <summary>
        /// Static and shared by every control, keyed by LayoutWindow.ID. The constructor overwrites
        /// the entry for its window, and OnLayoutWindowClosed removes it.
        /// </summary>
        private static Dictionary<string, DiyHeadTabControl> _dicDiyTabControls = new Dictionary<string, DiyHeadTabControl>();

        /// <summary>
        /// Runs once per type, so the static close handler is subscribed a single time however many
        /// controls exist.
        /// </summary>
        static DiyHeadTabControl()
        {
            Ths.Sdk.ConsoleEvents.LayoutWindowClosed += OnLayoutWindowClosed;
        }
        #endregion

        #region 字段

        /// <summary>
        /// Holds either lockIcon or unLockIcon. Swapping its Content also swaps which click handler
        /// the user can reach.
        /// </summary>
        private Label lblLockOrUnlock = new Label();
        private HevoIcon lockIcon, unLockIcon, saveIcon;
        /// <summary>
        /// Created lazily by CreateTip on first show and reused afterwards.
        /// </summary>
        private TopMostPopup _topMostPopup, _popupNoMore, _popupSave;
        /// <summary>
        /// System.Timers timers raise Elapsed on a pool thread, which is why each handler goes
        /// through Dispatcher.BeginInvoke; Dispose releases all three.
        /// </summary>
        private Timer _timerLock, _timerNoMore, _timerSave;
        /// <summary>
        /// Countdown for the lock flash, decremented on the UI thread in OnTimerElapsed.
        /// </summary>
        private int _elapseCount = LOCK_FLASH_COUNT;//闪烁次数
        private bool lockStatus;
        private LayoutWindow _ownerWindow;
        private Border _borderItemsPanel;
        #endregion

        #region 拖拽切分相关字段
        /// <summary>当前标签页的点击事件</summary>
        private bool _isTabItemClick = false;
        /// <summary>标签上方创建的切分窗口</summary>
        private Window _windowItemCut;
        /// <summary>鼠标在标签上的偏移值</summary>
        private Point _pointOffset;
        /// <summary>
        /// Snapshot preview cached for the current drag; DiyHeadTabItemClick clears it so each drag
        /// renders the content anew.
        /// </summary>
        private object _popupContentImage;
        /// <summary>
        /// Header-only preview cached for the current drag, cleared together with the snapshot.
        /// </summary>
        private object _popupContentHeader;
        /// <summary>
        /// DPI-adapted screen cursor taken in OnItemDragging and reused in OnItemDragged to place
        /// the cloned window.
        /// </summary>
        private System.Drawing.Point _cursorPosition;

        //标签页数量计数器,不同的key记录标签重复的次数
        private Dictionary<string, int> countDic;
        #endregion

        #region 属性

        /// <summary>
        /// 控制右侧按钮的显示
        /// </summary>
        public bool LockStatus
        {
            // Mirrors the selected tab's lock state; OnTabSelectionChanged copies it in on every
            // selection change.
            get { return lockStatus; }
            set
            {
                // Field is stored before the event so listeners read the new value.
                lockStatus = value;
                this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs("LockStatus"));
                // When locked the lock icon is shown, and clicking it unlocks; when unlocked the
                // unlock icon is shown, and clicking it locks.
                this.lblLockOrUnlock.Content = LockStatus ? this.lockIcon : this.unLockIcon;
            }
        }
        #endregion

        #region 构造函数
        /// <summary>
        /// 标签控件初始化
        /// </summary>
        public DiyHeadTabControl(LayoutWindow ownerWindow)
        {
            // Must be set first: the command binding, the registry key and every later tab
            // constructor depend on the owner window.
            _ownerWindow = ownerWindow;
            this.SetBackgroundKey(Hevo.UI.BrushKeys.F1);
            InitRightSettingContent();
            this.SelectionChanged += OnTabSelectionChanged;
            // Executing the owner window's MSSaveInSingleWindow command persists this control's
            // tabs through OnSaveDiyLayouts.
            ConsoleCommands.MSSaveInSingleWindow.GetCommandBinding(_ownerWindow).Executed += OnSaveDiyLayouts;
            // Indexer assignment, so a second control for the same window ID replaces the first
            // instead of throwing.
            _dicDiyTabControls[_ownerWindow.ID] = this;
        }
        #endregion

        #region 重写父类方法
        /// <summary>构建界面</summary>
        public override void OnApplyTemplate()
        {
            base.OnApplyTemplate();

            // PART_HeaderBorder is the header strip; the drag handlers read _borderItemsPanel
            // directly, so a drag expects the template to supply this part.
            Border borderItemsPanel = this.GetTemplateChild("PART_HeaderBorder") as Border;
            if (borderItemsPanel != null)
            {
                _borderItemsPanel = borderItemsPanel;
            }
        }

        #endregion

        #region 初始化RightSettingContent
        private void InitRightSettingContent()
        {
            #region 添加
            var addHevoIcon = new HevoIcon("DrawingGroup.DiyAdd")
            {
                ToolTip = "添加新布局",
                SizePattern = IconSizePattern.Pattern_16,
            };
            // Placed in LeftSettingCtrlContent, which ShowNoMoreTip later uses as its popup
            // anchor.
            var TransparentBtn = new TransparentButton
            {
                Padding = new Thickness(7),
                Content = addHevoIcon,
            };
            // Adds a tab and then reports the action through CbasControl; the report is sent even
            // when AddBattleTabItem hits the 20-tab limit and returns null.
            TransparentBtn.Click += (sender, e) =>
            {
                AddBattleTabItem();
                CbasControl.SendActionAnywhere(25028, PageNames.FuturesDiyPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.Attributed, null, "新增选择模板页");
            };
            this.LeftSettingCtrlContent = TransparentBtn;
            #endregion

            //工具箱
            var toolBoxHevoIcon = new HevoIcon("DrawingGroup.DiyToolbox")
            {
                Margin = new Thickness(0, 0, 10, 0),
                ToolTip = "工具箱",
                Padding = new Thickness(1)
            };
            // Ignored with no selected DiyHeadTabItem; on the template-choice tab a tip asks for a
            // layout first, otherwise the tools window opens and the tab is set unlocked.
            toolBoxHevoIcon.MouseLeftButtonDown += (sender, e) =>
            {
                var curTabItem = this.SelectedItem as DiyHeadTabItem;
                if (curTabItem == null) return;
                if (curTabItem.IsTempalteSelectItem)
                {
                    TippBox.Show("FuturesDiy.ChooseLayOutFirst", this, System.Windows.Controls.Primitives.PlacementMode.Center, 2);
                    return;
                }
                curTabItem.OpenToolsWindow();
                LockORUnLockContainer(false);
            };

            #region 锁定
            this.unLockIcon = new HevoIcon("DrawingGroup.DiyUnLock")
            {
                Margin = new Thickness(0, 0, 10, 0),
                ToolTip = "锁定布局",
                Padding = new Thickness(1)
            };

            this.lockIcon = new HevoIcon("DrawingGroup.DiyLock")
            {
                Margin = new Thickness(0, 0, 10, 0),
                ToolTip = "解锁布局",
                Padding = new Thickness(1)
            };

            //解锁图标点击事件
            this.unLockIcon.MouseLeftButtonDown += (sender, e) =>
            {
                var curTabItem = this.SelectedItem as DiyHeadTabItem;
                if (curTabItem == null) return;
                if (curTabItem.IsTempalteSelectItem)
                {
                    TippBox.Show("FuturesDiy.ChooseLayOutFirst", this, System.Windows.Controls.Primitives.PlacementMode.Center, 2);
                    return;
                }
                // Only the tab's LockStatus is written here; this control's own LockStatus is
                // copied from the tab in OnTabSelectionChanged.
                LockORUnLockContainer(true);
            };

            //锁定图标点击事件
            this.lockIcon.MouseLeftButtonDown += (sender, e) =>
            {
                // Unlocking needs no template check, since a template-choice tab never reaches the
                // locked state through the unlock icon's handler.
                LockORUnLockContainer(false);
            };
            // lockStatus starts false, so the label first shows the unlock icon.
            this.lblLockOrUnlock.Content = LockStatus ? this.lockIcon : this.unLockIcon;
            #endregion

            #region 保存
            this.saveIcon = new HevoIcon("DrawingGroup.DiySave")
            {
                Margin = new Thickness(0, 0, 10, 0),
                ToolTip = "保存为模板",
                Padding = new Thickness(1)
            };
            this.saveIcon.MouseLeftButtonDown += (sender, e) =>
            {
                var curTabItem = this.SelectedItem as DiyHeadTabItem;
                if (curTabItem == null) return;
                if (curTabItem.IsTempalteSelectItem)
                {
                    TippBox.Show("FuturesDiy.ChooseLayOutFirst", this, System.Windows.Controls.Primitives.PlacementMode.Center, 2);
                    return;
                }
                // Same guards as the toolbox and unlock icons before the tab saves itself as a
                // template.
                curTabItem.SaveAsTemplate();

            };
            #endregion

            //栈面板
            var stackPanel = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                VerticalAlignment = VerticalAlignment.Center,
                Children =
                {
                    lblLockOrUnlock,//锁定解锁
                    saveIcon,//保存
                    toolBoxHevoIcon,//工具箱
                }
            };
            // Icons appear left to right as lock or unlock, save, toolbox.
            this.RightSettingContent = stackPanel;
        }
        #endregion

        #region 模板布局计时器相关

        //锁定或者解锁布局
        private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // The handler is attached to this control, so sender is this control. SelectionChanged
            // events bubbling from selectors inside tab content also arrive here and re-copy the
            // current tab's state.
            var controlTemp = sender as DiyHeadTabControl;
            if (controlTemp != null)
            {
                var diyHeadTabItem = controlTemp.SelectedItem as DiyHeadTabItem;
                if (diyHeadTabItem != null)
                {
                    // Non-DiyHeadTabItem selections leave LockStatus unchanged.
                    controlTemp.LockStatus = diyHeadTabItem.LockStatus;
                }
            }
        }

        ///鎖定计时器
        private void OnTimerElapsed(object sender, ElapsedEventArgs e)
        {
            // Runs on a pool thread; all icon and popup changes are marshalled to the UI thread.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                // Pre-decrement: from 6 the branch is taken on the sixth tick, which stops the
                // timer, closes the tip and restores full opacity with the C2 fill.
                if (--_elapseCount <= 0)
                {
                    _timerLock.Stop();
                    _topMostPopup.IsOpen = false;
                    lockIcon.Opacity = 1;
                    lockIcon.SetResourceReference(HevoIcon.IconFillProperty, Hevo.UI.BrushKeys.C2);
                    return;
                }
                // Between ticks the icon alternates opacity 0 and 1 while painted with Gold7,
                // producing the flash.
                lockIcon.Opacity = lockIcon.Opacity == 1 ? lockIcon.Opacity = 0 : lockIcon.Opacity = 1;
                lockIcon.SetResourceReference(HevoIcon.IconFillProperty, Hevo.UI.BrushKeys.Gold7);
            }));
        }

        ///解锁计时器
        private void OnTimerNoMoreElapsed(object sender, ElapsedEventArgs e)
        {
            // One-shot use: the popup is closed on the UI thread and the timer stopped after its
            // first 2 s tick.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                _popupNoMore.IsOpen = false;
            }));
            _timerNoMore.Stop();
        }
        /// 保存计时器
        private void OnTimerSaveElapsed(object sender, ElapsedEventArgs e)
        {
            // Same one-shot pattern as the no-more tip, 2 s after ShowSaveTip.
            this.Dispatcher.BeginInvoke(new Action(() =>
            {
                _popupSave.IsOpen = false;

            }));
            _timerSave.Stop();
        }
        #endregion

        #region 构建锁定

        /// <summary>显示锁定提示</summary>
        public void ShowLockTip()
        {
            if (_topMostPopup == null)
            {
                _topMostPopup = CreateTip("FuturesDiy.LockTip");
            }

            // Anchored under the lock label and shifted 150 px left of it.
            _topMostPopup.PlacementTarget = lblLockOrUnlock;
            _topMostPopup.HorizontalOffset = -150;
            _topMostPopup.IsOpen = true;

            // Resetting the count makes a repeated call run the full flash again.
            _elapseCount = LOCK_FLASH_COUNT;
            if (_timerLock == null)
            {
                _timerLock = new Timer();
                _timerLock.Interval = 400;
                _timerLock.Elapsed += new ElapsedEventHandler(OnTimerElapsed);
            }
            _timerLock.Start();
        }
        /// <summary>显示最大上限提示</summary>
        private void ShowNoMoreTip()
        {
            if (_popupNoMore == null)
            {
                _popupNoMore = CreateTip("FuturesDiy.NoMoreTip");
            }
            // Anchored to the add button that triggered the limit.
            _popupNoMore.PlacementTarget = this.LeftSettingCtrlContent;
            _popupNoMore.HorizontalOffset = -105;
            _popupNoMore.IsOpen = true;
            if (_timerNoMore == null)
            {
                _timerNoMore = new Timer();
                // Popup stays open for one 2000 ms interval before OnTimerNoMoreElapsed closes it.
                _timerNoMore.Interval = 2000;
                _timerNoMore.Elapsed += new ElapsedEventHandler(OnTimerNoMoreElapsed);
            }
            _timerNoMore.Start();
        }
        /// <summary>显示保存成功提示</summary>
        public void ShowSaveTip()
        {
            if (_popupSave == null)
            {
                _popupSave = CreateTip("FuturesDiy.Save");
            }
            // Anchored to the save icon, shifted 90 px left.
            _popupSave.PlacementTarget = saveIcon;
            _popupSave.HorizontalOffset = -90;
            _popupSave.IsOpen = true;
            if (_timerSave == null)
            {
                _timerSave = new Timer();
                _timerSave.Interval = 2000;
                _timerSave.Elapsed += new ElapsedEventHandler(OnTimerSaveElapsed);
            }
            _timerSave.Start();
        }
        /// <summary>解锁或者锁定</summary>
        /// <param name="lockStatus"></param>
        private void LockORUnLockContainer(bool lockStatus)
        {
            // No-op when nothing, or something other than a DiyHeadTabItem, is selected.
            var tabItem = this.SelectedItem as DiyHeadTabItem;
            if (tabItem != null)
            {
                tabItem.LockStatus = lockStatus;
            }
        }

        #endregion

        #region 保存布局
        /// <summary>保存布局</summary>
        private void OnSaveDiyLayouts(object sender, ExecutedRoutedEventArgs e)
        {
            List<DiyLayoutModel> result = new List<DiyLayoutModel>();
            // Cast requires every item to be a DiyHeadTabItem; the saved order follows
            // CurrentIndex, not the order in Items.
            foreach (var item in this.Items.Cast<DiyHeadTabItem>().OrderBy(r => r.CurrentIndex))
            {
                // Every tab gets an entry, template-choice tabs included, with its header text as
                // name.
                DiyLayoutModel layoutModel = new DiyLayoutModel()
                {
                    Name = item.Header.ToString(),
                    IsTemplate = item.IsTempalteSelectItem,

                };
                result.Add(layoutModel);

                // Only initialized real layouts have JSON, stored under the header text, which
                // therefore acts as the key.
                if (!item.IsTempalteSelectItem && item.Inited)
                {
                    string json = JsonConvert.SerializeObject(new FuturesDiyLayoutJson(item));
                    _ownerWindow.LayoutConfigInstance.SaveLayoutJson(item.Header.ToString(), json);
                }
            }
            // The tab list is written after all per-tab JSON.
            _ownerWindow.LayoutConfigInstance.SaveDiyLayoutInfo(result);
        }

        #endregion

        #region 拖拽切分

        /// <summary>
        /// Raised only by the LockStatus setter.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>标签点击</summary>
        public void DiyHeadTabItemClick(object sender, MouseButtonEventArgs e)
        {
            // Clicks whose source is a HevoIcon inside the tab never arm a drag.
            if (e.Source is HevoIcon)
            {
                return;
            }

            // Armed flag checked by OnItemDragging; it is cleared on button release or in
            // OnItemDragged's finally.
            _isTabItemClick = true;
            // The grab offset inside the tab's header is used to place the preview and the
            // detached window.
            _pointOffset = e.GetPosition(sender as IInputElement);
            // Cleared so the next drag builds previews from the current content and header.
            _popupContentImage = null;
            _popupContentHeader = null;
        }
        /// <summary>拖拽开始，创建Window跟随容器移动</summary>
        private void OnItemDragging(object sender, MouseEventArgs e)
        {
            // A move with the button up disarms the drag, so later moves do nothing until the next
            // click.
            if (e.LeftButton != MouseButtonState.Pressed)
            {
                _isTabItemClick = false;
            }
            //外部容器标题栏的点击事件
            if (_isTabItemClick == false)
            {
                return;
            }

            // Handlers are attached only to DiyHeadTabItem instances in AddBattleTabItem and
            // CopyTabItem.
            DiyHeadTabItem tabItem = sender as DiyHeadTabItem;
            if (tabItem == null)
            {
                return;
            }
            // Screen coordinates position the preview, while pointMove below is in this control's
            // coordinates for comparison with the header strip.
            _cursorPosition = ScreenHelper.GetDpiAdaptiveMousePoint();
            Point pointMove = Mouse.GetPosition(this);//容器跟随鼠标-目标点
            Point pointRelative = _borderItemsPanel.TranslatePoint(new Point(0, 0), this);//面板左上角的位置-相对于顶级容器
            //面板上方拖动，不作处理（增加5像素的容差余量，过滤掉标签间隙引起的判断异常）
            if (IsPointStayRectangle(pointRelative.X, _borderItemsPanel.ActualWidth, pointRelative.Y, _borderItemsPanel.ActualHeight + 5, pointMove))
            {
                // Back over the header the tab reappears and the preview is hidden, not closed, so
                // it can show again on the next move outside.
                if (_windowItemCut != null)
                {
                    RefreshHeaderPanel(true, tabItem);
                    _windowItemCut.Hide();
                }
                return;
            }
            // One preview window per drag, reused on every move and closed in OnItemDragged's
            // finally.
            if (_windowItemCut == null)
            {
                //创建切分的Window窗体
                _windowItemCut = new Window
                {
                    AllowsTransparency = true,
                    WindowStyle = WindowStyle.None,
                    BorderThickness = new Thickness(0),
                    SizeToContent = SizeToContent.WidthAndHeight,
                    Background = Brushes.Transparent
                };
            }

            LayoutWindow otherWindow;
            // Over another visible DIY tab strip the preview is a header-sized box; elsewhere it
            // is a snapshot of the content. If the other window has no visible registered control,
            // the preview keeps whatever content it already had.
            if (IsCursorInOtherWindowHotArea(out otherWindow) && otherWindow != null)
            {
                DiyHeadTabControl tabControl;
                if (_dicDiyTabControls.TryGetValue(otherWindow.ID, out tabControl)
                    && tabControl.IsVisible)
                {
                    if (_popupContentHeader == null)
                    {
                        _popupContentHeader = MakeTabHeaderWindowContent(tabItem);
                    }

                    _windowItemCut.Content = _popupContentHeader;
                }
            }
            else
            {
                if (_popupContentImage == null)
                {
                    _popupContentImage = MakeCutWindowContent(tabItem);
                }

                _windowItemCut.Content = _popupContentImage;
            }

            //按照偏移值，绑定切分窗口的位置
            _windowItemCut.Left = _cursorPosition.X - _pointOffset.X;
            // Subtracting the grab offset keeps the grabbed point under the cursor: cursor X 800
            // with offset 30 puts the preview at Left 770.
            _windowItemCut.Top = _cursorPosition.Y - _pointOffset.Y;
            _windowItemCut.Show();

            // Collapses the tab in the header while it is dragged out and captures the mouse on
            // its content.
            RefreshHeaderPanel(false, tabItem);
        }

        /// <summary>拖拽标签</summary>
        private void OnItemDragged(object sender, MouseEventArgs e)
        {
            // A preview exists only if the cursor left the header during this drag.
            if (_windowItemCut == null)
            {
                return;
            }
            DiyHeadTabItem tabItem = sender as DiyHeadTabItem;
            if (tabItem == null)
            {
                return;
            }
            try
            {
                // A hidden preview means the release happened back over the header, so the drag
                // ends with no move.
                if (!_windowItemCut.IsVisible)
                {
                    return;
                }
                // When DiyHeadTabItem.IsCanClearContainers rejects the tab's main panel, the drag
                // is abandoned and the tab shown again.
                if (!DiyHeadTabItem.IsCanClearContainers(tabItem.GetMainPanel()))
                {
                    if (_windowItemCut != null)
                    {
                        RefreshHeaderPanel(true, tabItem);
                        _windowItemCut.Hide();
                    }
                    return;
                }
                Point pointMove = Mouse.GetPosition(this);//容器跟随鼠标-目标点
                Point pointRelative = _borderItemsPanel.TranslatePoint(new Point(0, 0), this);//面板左上角的位置-相对于顶级容器
                //面板上方拖动，不作处理(增加20的余量)
                if (IsPointStayRectangle(pointRelative.X, _borderItemsPanel.ActualWidth + 20, pointRelative.Y, _borderItemsPanel.ActualHeight + 20, pointMove))
                {
                    // Release tolerance is 20 px in both directions, wider than the 5 px height
                    // margin used while moving.
                    RefreshHeaderPanel(true, tabItem);
                    return;
                }
                LayoutWindow otherLayout;
                // Dropping on another tab strip closes the preview, removes the tab here, deletes
                // its saved layout for this window, then lets the target control rebuild a copy.
                if (IsCursorInOtherWindowHotArea(out otherLayout) && otherLayout != null)
                {
                    DiyHeadTabControl tabControl;
                    if (_dicDiyTabControls.TryGetValue(otherLayout.ID, out tabControl)
                        && tabControl.IsVisible)
                    {
                        if (_windowItemCut != null)
                        {
                            _windowItemCut.Close();
                            _windowItemCut = null;
                        }

                        this.Items.Remove(tabItem);
                        DiyLayoutHelper.RemoveLayout(tabItem.Header.ToString(), _ownerWindow.ID);

                        // The target builds a new DiyHeadTabItem owned by its own window from the
                        // dragged tab's layout JSON; the dragged item itself is not re-parented.
                        tabControl.CopyTabItem(tabItem);
                    }
                }
                else
                {
                    // Elsewhere on screen the owner window is cloned under the tab's header and
                    // the tab removed from this control.
                    var window = MultiScreenWindowMaker.CloneWindow(_ownerWindow, tabItem.Header.ToString());

                    //克隆Window，打开切分窗口
                    this.Items.Remove(tabItem);
                    window.Left = _cursorPosition.X - _pointOffset.X;
                    window.Top = _cursorPosition.Y - _pointOffset.Y;
                    window.Show();
                    // Set to Normal after Show, then sized to the content's last measured
                    // ActualWidth and ActualHeight.
                    window.WindowState = WindowState.Normal;
                    window.Width = (tabItem.Content as FrameworkElement).ActualWidth;
                    window.Height = (tabItem.Content as FrameworkElement).ActualHeight;
                }
                // Reported only when one of the two move branches ran; the early returns above
                // skip it, but the finally block still runs.
                CbasControl.SendActionAnywhere(25033, PageNames.FuturesDiyPage
                   , CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.Attributed, null, "标签页", "拖拽");
            }
            finally
            {
                // Always runs: disarms the drag, releases the capture taken in RefreshHeaderPanel
                // and closes the preview so the next drag creates a new one.
                _isTabItemClick = false;
                FrameworkElement content = tabItem.Content as FrameworkElement;
                if (content.IsMouseCaptured)
                {
                    content.ReleaseMouseCapture();//释放
                }
                if (_windowItemCut != null)
                {
                    _windowItemCut.Close();
                    _windowItemCut = null;
                }
            }
        }

        /// <summary>
        /// Shows or collapses the dragged tab in the header strip and captures the mouse on its
        /// content.
        /// </summary>
        private void RefreshHeaderPanel(bool isVisible, DragTabItem tabItem)
        {
            // IsVisible is compared, so a repeated call with the same state does not re-arrange or
            // re-capture.
            if (isVisible == tabItem.IsVisible)
            {
                return;//无差异不刷新
            }
            tabItem.Visibility = isVisible ? Visibility.Visible : Visibility.Collapsed;
            // Collapsed tabs take no header space, so the panel is re-arranged after each change.
            this.ReArrangePanel();

            FrameworkElement content = tabItem.Content as FrameworkElement;
            if (!content.IsMouseCaptured)
            {
                content.CaptureMouse();
            }
        }
        /// <summary>构建切分窗口的内容容器</summary>
        /// <param name="tabitem"></param>
        /// <returns></returns>
        private object MakeCutWindowContent(TabItem tabitem)
        {
            Border border = new Border()
            {
                Width = DRAG_WINDOW_WIDTH,
                Height = 100,
                BorderThickness = new Thickness(1),
                CornerRadius = new CornerRadius(4)
            };
            border.SetBorderBrushKey(BrushKeys.L3);
            var graphics = Graphics.FromHwnd(IntPtr.Zero);
            //复制内容容器
            var tabContent = tabitem.Content as FrameworkElement;
            var rendLetter = new RenderTargetBitmap((int)tabContent.ActualWidth, (int)tabContent.ActualHeight, graphics.DpiX, graphics.DpiY, PixelFormats.Default);
            rendLetter.Render(tabContent);
            // Frozen so the bitmap is immutable once assigned to the brush.
            rendLetter.Freeze();
            border.Background = new ImageBrush()
            {
                ImageSource = rendLetter
            };
            return border;
        }

        /// <summary>构建切分窗口的内容容器</summary>
        /// <param name="tabitem"></param>
        /// <returns></returns>
        private object MakeTabHeaderWindowContent(DragTabItem tabitem)
        {
            Border border = new Border()
            {
                Width = tabitem.ItemWidth,
                Height = this.TabItemHeight,
                BorderThickness = new Thickness(1)
            };
            border.SetBorderBrushKey(BrushKeys.L3);
            border.SetBackgroundKey(BrushKeys.T1);
            TextBlock text = new TextBlock
            {
                Text = tabitem.Header.ToString(),
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center,
            };
            text.SetForegroundKey(BrushKeys.C1);
            border.Child = text;
            return border;
        }

        /// <summary>
        /// Returns false at once when the cursor is inside the owner window. Otherwise it scans
        /// every other non-minimized window showing the DIY page and returns the first whose drop
        /// band contains the cursor and is not covered by another window.
        /// </summary>
        private bool IsCursorInOtherWindowHotArea(out LayoutWindow otherWindow)
        {
            otherWindow = null;
            Rectangle ownerWindowRectangle = new Rectangle((int)_ownerWindow.Left, (int)_ownerWindow.Top, (int)_ownerWindow.ActualWidth, (int)_ownerWindow.ActualHeight);
            // A maximized window's Left and Top are replaced by its screen's working area.
            if (_ownerWindow.WindowState == System.Windows.WindowState.Maximized)
            {
                Rectangle workingArea = ScreenHelper.GetDpiAdaptiveWorkingAreaFromRectangle(ownerWindowRectangle);
                ownerWindowRectangle.X = workingArea.X;
                ownerWindowRectangle.Y = workingArea.Y;
                ownerWindowRectangle.Width = workingArea.Width;
                ownerWindowRectangle.Height = workingArea.Height;
            }
            var point = ScreenHelper.GetDpiAdaptiveMousePoint();
            if (ownerWindowRectangle.Contains(point))
            {
                return false;
            }
            foreach (var window in LayoutWindowManager.AllWindows)
            {
                if (window != _ownerWindow)
                {
                    if (window.WindowState != WindowState.Minimized && window.MainWidget.IsPageShow(PageNames.FuturesDiyPage))
                    {
                        // ownerWindowRectangle is reused here as the candidate's drop band.
                        if (window.WindowState == WindowState.Maximized)
                        {
                            Rectangle workingArea = ScreenHelper.GetDpiAdaptiveWorkingAreaFromRectangle(new Rectangle((int)window.Left, (int)window.Top, (int)window.ActualWidth, (int)window.ActualHeight));
                            ownerWindowRectangle.X = workingArea.X;
                            ownerWindowRectangle.Y = workingArea.Y + TITLE_BAR_HEIGHT;
                            ownerWindowRectangle.Width = workingArea.Width;
                            ownerWindowRectangle.Height = TAB_PANEL_HEIGHT;
                        }
                        else
                        {
                            // Example: a window at Left 0, Top 100, width 800 gives a band from x
                            // 0 and y 132, 800 wide and 28 high; Rectangle.Contains includes the
                            // left and top edges but not the right and bottom, so y 132 to 159
                            // match.
                            ownerWindowRectangle = new Rectangle((int)window.Left, (int)window.Top + TITLE_BAR_HEIGHT, (int)window.ActualWidth, TAB_PANEL_HEIGHT);
                        }

                        if (ownerWindowRectangle.Contains(point))
                        {
                            IntPtr result;
                            var pp = new WinApi.POINT();

                            WinApi.GetCursorPos(ref pp);
                            // Probes 28 px above the cursor; only if that point belongs to the
                            // candidate's handle is the band accepted, so a window covering it
                            // blocks the drop.
                            result = WinApi.WindowFromPoint(new WinApi.POINT { x = pp.x, y = pp.y - TAB_PANEL_HEIGHT });
                            IntPtr hwnd = new System.Windows.Interop.WindowInteropHelper(window).Handle;
                            if (result == hwnd)
                            {
                                otherWindow = window;
                                return true;
                            }

                        }
                    }
                }
            }
            return false;
        }

        /// <summary>当前坐标Point是否在矩形内</summary>
        /// <param name="beginX"></param>
        /// <param name="width"></param>
        /// <param name="beginY"></param>
        /// <param name="height"></param>
        /// <param name="point"></param>
        /// <returns></returns>
        private bool IsPointStayRectangle(double beginX, double width, double beginY, double height, Point point)
        {
            if (point.X >= beginX && point.X <= beginX + width && point.Y >= beginY && point.Y <= beginY + height)
            {
                return true;
            }
            return false;
        }

        #endregion
        #region 业务方法
        /// <summary>新增的布局标签</summary>
        public TabItem AddBattleTabItem()
        {
            // The cap counts every item, template-choice tabs included; at 20 the tip shows and
            // null is returned.
            if (this.Items.Count >= 20)
            {
                ShowNoMoreTip();
                return null;
            }
            DiyHeadTabItem diyHeadTabItem = new DiyHeadTabItem(_ownerWindow);
            // Every tab gets the same drag handlers, which is what lets it be dragged out.
            diyHeadTabItem.MouseMove += new MouseEventHandler(this.OnItemDragging);
            diyHeadTabItem.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(this.OnItemDragged);

            this.Items.Add(diyHeadTabItem);
            return diyHeadTabItem;
        }
        /// <summary>获取下一个布局标签</summary>
        public DiyHeadTabItem CurrentNextItem()
        {
            // Wraps to the first tab after the last. With 3 items and SelectedIndex 2 the result
            // is Items[0]; with no selection (-1) it is also Items[0]; with no items it is null.
            if (this.SelectedIndex < Items.Count - 1)
            {
                return Items[this.SelectedIndex + 1] as DiyHeadTabItem;
            }
            else if (Items.Count > 0)
            {
                return Items[0] as DiyHeadTabItem;
            }
            return null;
        }
        /// <summary>修改布局标签的名称</summary>
        public void RenameDiyTemplate(string TemplateID, string name)
        {
            // Forwards to every item; each must be a DiyHeadTabItem or the cast throws.
            foreach (var diyHeadTabItem in this.Items)
            {
                ((DiyHeadTabItem)diyHeadTabItem).RenameDiyTemplateItem(TemplateID, name);
            }
        }

        public void RemoveDiyTemplate(string TemplateID)
        {
            // Same forwarding and cast rule as RenameDiyTemplate.
            foreach (var diyHeadTabItem in this.Items)
            {
                ((DiyHeadTabItem)diyHeadTabItem).RemoveDiyTemplateItem(TemplateID);
            }
        }
        /// <summary>复制标签</summary>
        public void CopyTabItem(DiyHeadTabItem diyHeadTabItem)
        {
            try
            {
                // The layout JSON is taken from the source tab before anything else, so it
                // captures the source's state.
                FuturesDiyLayoutJson futuresDiyLayoutJson = new FuturesDiyLayoutJson(diyHeadTabItem);
                DiyHeadTabItem tabitem = new DiyHeadTabItem(_ownerWindow);
                // Template-choice tabs keep the new tab's default header; real layouts get a
                // header unique within this control.
                if (!diyHeadTabItem.IsTempalteSelectItem)
                {
                    tabitem.Header = GetUniqueHeader(diyHeadTabItem.Header.ToString(), diyHeadTabItem.IsSystemTemplateLayout);
                }
                tabitem.MouseMove += new MouseEventHandler(this.OnItemDragging);
                tabitem.PreviewMouseLeftButtonUp += new MouseButtonEventHandler(this.OnItemDragged);

                // Added before InitLayout, and unlike AddBattleTabItem no item count check is
                // made.
                this.Items.Add(tabitem);
                //左侧布局保存的信息，添加到新布局标签上。
                tabitem.InitLayout(futuresDiyLayoutJson, null,diyHeadTabItem.IsTempalteSelectItem);
            }
            catch (Exception ex)
            {
                // Logged and then rethrown to the caller.
                APMLogger.AddQuoteExceptionAndLocal(ex, "DiyHeadTabControl.CopyTabItem", ex.ToString() ?? "");

                throw ex;
            }
        }

        /// <summary>
        /// 获取唯一的布局 Header
        /// </summary>
        /// <returns></returns>
        public string GetUniqueHeader(string expectedHeader, bool isSystemTemplate)
        {
            // Null or empty headers are returned unchanged without checking for clashes.
            string retStr = expectedHeader;
            if (string.IsNullOrEmpty(retStr))
            {
                return retStr;
            }

            List<string> curTabHeaders = new List<string>();
            foreach (var item in this.Items)
            {
                if (item is TabItem item1)
                {
                    curTabHeaders.Add(item1.Header.ToString());
                }
            }
            // Example for a user layout "A" when "A" exists: the first pass registers "A" and
            // returns an empty suffix, so "A" stays; the second pass yields "A-1". countDic lives
            // as long as this control, so the next copy of "A" gives "A-2". System templates get
            // the bare number, "A1".
            while (curTabHeaders.Contains(retStr))
            {
                string curTabHeaderCount = GetHeaderCount(retStr);
                if (!isSystemTemplate)
                {
                    retStr = retStr + (string.IsNullOrEmpty(curTabHeaderCount) ? curTabHeaderCount : "-" + curTabHeaderCount);
                }
                else
                {
                    retStr = retStr + curTabHeaderCount;
                }
            }
            return retStr;
        }

        ///<summary>获取新标签的名字后缀</summary>
        private string GetHeaderCount(string header)
        {
            // First call for a header records it with count 0 and returns an empty suffix; each
            // later call increments and returns the count as text.
            string retStr = string.Empty;

            if (string.IsNullOrEmpty(header))
            {
                return retStr;
            }

            if (countDic == null)
            {
                countDic = new Dictionary<string, int>();
            }
            if (countDic.Keys.Any(o => o.Equals(header)))
            {
                countDic[header] += 1;
                return countDic[header].ToString();
            }
            else
            {
                countDic.Add(header, 0);

                return retStr;
            }
        }
        #endregion

        #region UI构建
        /// <summary>
        /// Static handler for every window's close event; null or empty IDs are ignored.
        /// </summary>
        private static void OnLayoutWindowClosed(string windowID)
        {
            if (string.IsNullOrEmpty(windowID))
            {
                return;
            }
            _dicDiyTabControls.Remove(windowID);
        }

        private TopMostPopup CreateTip(string textKey)
        {
            var theme = Hevo.UI.Theme.SolidColorBrushes;
            System.Windows.Media.Color blueBgColor = theme[Hevo.UI.BrushKeys.Blue5].Color;

            TextBlock txt = new TextBlock();
            // Resource reference, so the tip text follows the dictionary entry named by textKey.
            txt.SetResourceReference(TextBlock.TextProperty, textKey);

            // Blue themed bubble placed 10 px below its target, not topmost.
            return new TopMostPopup(txt, blueBgColor, Hevo.UI.BrushKeys.Blue5, Hevo.UI.BrushKeys.Blue4, false)//提示泡泡
            {
                Placement = PlacementMode.Bottom,
                VerticalOffset = 10,
                Topmost = false,
                IsActiovePop = false
            };
        }

        /// <summary>
        /// Only the timers are disposed; the null-conditional calls cover timers whose tip was
        /// never shown.
        /// </summary>
        public void Dispose()
        {
            this._timerLock?.Dispose();
            this._timerNoMore?.Dispose();
            this._timerSave?.Dispose();
        }
        #endregion
    }
}
