/*
 * Shows a security grid for one block (a user block or my_favourite, the default) and lays an
 * empty-state panel with add and import buttons over it when the block holds few or no securities.
 * The BlockStockId setter loads the block into the grid and decides whether that panel shows.
 * OnBlockSecurities and OnSelfStockChanged decide again when block contents or the self-stock list
 * change. The control also serves as the block manager that the add-securities and import windows
 * call back into: user blocks go to BlockStockManager and my_favourite goes to ISelfStockFun.
 * Dispose removes both subscriptions made in the constructor, so owners must call it.
 */
using Hevo.BusinessModule;
using Hevo.Cbas;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Interface.Rpc;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Ths.Sdk;
using static Hevo.Sdk.SecurityGridHelper;

namespace Product.FuturePro
{
    internal class FavoriteBlockStockGridCtrl : UserControl, IBlockStockChangeSetable, IBlockStockManageOpen, System.IDisposable
    {
        private DockPanel _importWatchListContainer;
        private TextBlock _addSecurityTip;
        private Hevo.Sdk.ModuleModel.Widget _blockStockSecurityGrid;
        /// <summary>
        /// Overlay that shares the container's grid cell with the security grid and is added after
        /// it, so when Visible it covers the grid with the add/import buttons.
        /// </summary>
        private Grid _blockStockSecondGrid;
        /// <summary>
        /// Import dialog, built anew on each click of the import button.
        /// </summary>
        private HevoWindow _blockStockPopupSecond;
        private Widget _blockStockImportWidget;
        /// <summary>
        /// Current block; the constructor assigns the field directly, bypassing the setter, so
        /// nothing is loaded into the grid until BlockStockId is assigned.
        /// </summary>
        private Hevo.Core.Block _blockStockId;
        private board_type _boardType;
        public FavoriteBlockStockGridCtrl(board_type boardType, WatchListType watchListType)
        {
            _importWatchListContainer = new DockPanel();
            _addSecurityTip = new TextBlock() { Text = "添加板块股", HorizontalAlignment = HorizontalAlignment.Center };
            _blockStockSecondGrid = new Grid() {  Margin = new Thickness(0,25,0,0) };
            _blockStockId = Blocks.my_favourite;
            _boardType = boardType;
            // The model first requests Blocks.bad; the real block reaches the grid later through
            // the BlockStockId setter.
            var securityGridModel = new SecurityGridModel
            {
                ReqBlock = Blocks.bad,
                IsSupportOrderMenuItem = true,
                BoardType = boardType,
                SortField = Hevo.Core.QuoteFields.zero,
                SortOrder = SortOrder.Descending,
                GridDisplayName = Blocks.bad.name,
                WidgetGroupType = WidgetGroupType.favorite,
                CurrentWatchListType = watchListType,
                IsSupportColumnSet = true,
                IsSupportAddSecurityMenuItem = true,
                IsSupportMarkSortMenuItem = true,
            };
            // The security filter is only enabled for futurepro lists, and the add-security icon
            // for every list type except wenlu.
            if (watchListType == WatchListType.futurepro)
                securityGridModel.IsSupportSecurityFilter = true;
            if (watchListType != WatchListType.wenlu)
                securityGridModel.IsSupportAddSecurityIcon = true;

            // Both casts below assume the created widget implements IChangeCodeNotify and
            // ISecurityGridViewInterface; if it did not, the member access would throw a
            // NullReferenceException.
            _blockStockSecurityGrid = Hevo.Sdk.SecurityGridHelper.CreateSecurityGridByType(securityGridModel);
            ((_blockStockSecurityGrid as IChangeCodeNotify)).SendProcessMessage += Hevo.Sdk.FutureHelper.HandleSecurityGridSelectionChanged;
            ((_blockStockSecurityGrid as ISecurityGridViewInterface)).RowDraggable = true;
            // Later children of a Grid draw on top, so _blockStockSecondGrid sits above the
            // security grid.
            Grid container = new Grid();
            container.Children.Add(_blockStockSecurityGrid);
            container.Children.Add(_blockStockSecondGrid);
            var addFavDockPanel = new DockPanel() { Margin = new Thickness(90, 0, 0, 0) };
            var addStockBton = new Label() { Content = new HevoIcon("GeometryGroup.AddToFavorite") { SizePattern = IconSizePattern.Medium18 } };
            var importStockBtn = new Label() { Content = new HevoIcon("GeometryGroup.ImportToFavorite") { SizePattern = IconSizePattern.Medium18 } };
            DockPanel innerImportPanel = new DockPanel();
            innerImportPanel.Children.Add(_importWatchListContainer);
            innerImportPanel.Children.Add(addFavDockPanel);
            innerImportPanel.VerticalAlignment = VerticalAlignment.Center;
            innerImportPanel.HorizontalAlignment = HorizontalAlignment.Center;
            // The import button and its tip go on top and the add button with its tip below,
            // centred inside the overlay.
            DockPanel.SetDock(_importWatchListContainer, Dock.Top);
            DockPanel.SetDock(addFavDockPanel, Dock.Bottom);
            _blockStockSecondGrid.Children.Add(innerImportPanel);

            // Opens a modal import dialog hosting the import widget, with this control as its
            // BlockManager so imported securities come back through AddSecurityToBlock and the
            // other callbacks.
            importStockBtn.MouseDown += (s, e) =>
            {
                CbasControl.SendActionAnywhere(25047, PageNames.GlobalPage, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown,
                    Hevo.Cbas.CbasBurying.Yes, null, new string[] { "导入自选", "新用户" });
                // Closes any import dialog still on screen before building a new one.
                if (_blockStockPopupSecond != null && _blockStockPopupSecond.IsVisible)
                {
                    _blockStockPopupSecond.Close();
                    _blockStockPopupSecond = null;
                }
                _blockStockPopupSecond = null;
                if (_blockStockPopupSecond == null)
                {
                    _blockStockPopupSecond = new HevoWindow(false, false)
                    {
                        Title = "导入自选",
                        Padding = new Thickness(2),
                        Height = 280,
                        Width = 420,
                        ResizeMode = ResizeMode.NoResize
                    };
                } //a Window as a child of this Window

                _blockStockImportWidget = ModuleHost.CreateWidget(WidgetKeys.ShowImporWindows);
                _blockStockImportWidget.Tag = "favorite_create";
                _blockStockPopupSecond.Content = _blockStockImportWidget;
                _blockStockPopupSecond.BorderThickness = new Thickness(1);
                // Owned by the window that contains this control, so the dialog stays above that
                // window.
                _blockStockPopupSecond.Owner = HevoWindow.GetParentWindow(this);
                _blockStockPopupSecond.EnableEscapeQuit();
                _blockStockPopupSecond.EnableDragging();
                // Caption adjustments are applied once the window has loaded.
                _blockStockPopupSecond.Loaded += (sender1, e1) =>
                {
                    _blockStockPopupSecond.CaptionBar.Visibility = Visibility.Visible;
                    _blockStockPopupSecond.MaximizeButton.Visibility = Visibility.Hidden;
                    _blockStockPopupSecond.MinimizeButton.Visibility = Visibility.Hidden;
                    _blockStockPopupSecond.SetTitleContent("导入自选");
                };
                (_blockStockImportWidget as IBlockStockSetable).BlockManager = (this); //设置数据接收者
                // These flags tell the import widget that the target is the favourites list, not
                // the block list; like the cast above, this assumes the widget implements the
                // interface.
                var _implw = _blockStockImportWidget as IwhereFromImport; //来自我的自选
                _implw.IsFromToBlocklist = false;
                _implw.IsFromToFavorite = true;
                _blockStockPopupSecond.WindowStartupLocation = WindowStartupLocation.CenterScreen;

                // ShowDialog blocks this handler until the dialog closes.
                _blockStockPopupSecond.ShowDialog();
            };

            // Opens the add-securities window for whatever block is current when clicked, with
            // this control as the callback target.
            addStockBton.MouseDown += (sender,e) =>
            {
                CbasControl.SendActionAnywhere(25029, PageNames.GlobalPage, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown,
                    Hevo.Cbas.CbasBurying.No, null, new string[] { "添加自选股", "新用户"});
                CommonHelpers.ShowBlockStockAddSecuritesWindow("Common.AddStock", HevoWindow.GetParentWindow(this),
                    this, BlockStockId);
            };
            
            addFavDockPanel.Children.Add(addStockBton);
            DockPanel.SetDock(addStockBton, Dock.Right);
            DockPanel.SetDock(importStockBtn, Dock.Right);
            addStockBton.Width = 60;
            importStockBtn.Width = 60;
            TextBlock watchListTip = new TextBlock() { Text = "导入自选", HorizontalAlignment = HorizontalAlignment.Center };
            _importWatchListContainer.Children.Add(importStockBtn);
            _importWatchListContainer.Children.Add(watchListTip);
            addFavDockPanel.Children.Add(_addSecurityTip);
            DockPanel.SetDock(_addSecurityTip, Dock.Right);
            DockPanel.SetDock(watchListTip, Dock.Right);
            // Hidden until the BlockStockId setter or a change handler decides to show it.
            _blockStockSecondGrid.Visibility = Visibility.Collapsed;
            // Paired with UnRegistorBlockSecurities in Dispose.
            BlockStockManager.current.RegistorBlockSecurities(OnBlockSecurities);
            base.Content = container;
            AppService.GetService<ISelfStockFun>().SelfStockChanged += OnSelfStockChanged;
        }
        private void FavoriteBlockStockGridCtrl_SendProcessMessage(Hevo.Core.Security security, KeyboardElfResultCastArgs _args = null)
        {
            AppService.GetService<IFutureOrderHelperService>().SendFutureProcessStrMessage(security.ToDto());
        }

        /// <summary>
        /// Handles block-content replies. Replies for other blocks and for my_recent are ignored.
        /// For example, an empty user block shows the overlay with only the add button (the import
        /// part is hidden). Every other case, my_favourite included, only collapses the overlay, so
        /// this handler never shows the favourites empty state.
        /// </summary>
        private void OnBlockSecurities(ReplyData e)
        {
            // Assumes every reply is a BlockSecuritiesChangedReplyData; any other type would make
            // the next line throw.
            BlockSecuritiesChangedReplyData blockSecuritiesChangedReplyData = e as BlockSecuritiesChangedReplyData;
            if (BlockStockId.id != blockSecuritiesChangedReplyData.blockid)
                return;
            if (BlockStockId.Equals(Blocks.my_recent))
                return;
            List<Hevo.Core.Security> securities = BlockStockManager.current.GetBlockSecurities(BlockStockId.id);
            if (securities.Count <= 0 && BlockStockId.Equals(Blocks.my_favourite) == false)
            {
                _blockStockSecondGrid.Visibility = Visibility.Visible;
                _importWatchListContainer.Visibility = Visibility.Collapsed;
            }
            else if (BlockStockId.Equals(Blocks.my_favourite) && securities.Count > 3) //我的自选
            {
                _blockStockSecondGrid.Visibility = Visibility.Collapsed;//这里隐藏了在其他模块更改自选股时，my_grid中没有第二个中间Grid视图，顶部导航栏选择自选再切换一次就OK
            }
            else
            {
                _blockStockSecondGrid.Visibility = Visibility.Collapsed; ;
            }

        }

        /// <summary>
        /// Only the favourites view depends on the self-stock list.
        /// </summary>
        private void OnSelfStockChanged(object sender, SelfStockChangedEventArgs args)
        {
            if (!BlockStockId.Equals(Blocks.my_favourite))
                return;
            CheckShowStockAddButton();
        }
        /// <summary>
        /// Counts self stocks relevant to this board: futures_index counts futures markets, sh_sz
        /// counts the rest, and any other board counts all of them. For example, with 2 futures and
        /// 5 stocks the futures grid sees 2 and the stock grid sees 5.
        /// </summary>
        private async Task<int> GetCurrentSelfStockCountAsync()
        {
            var all = await AppService.GetService<ISelfStockFun>().Query();
            if (_boardType == board_type.futures_index)
                return all.Count(f=> f.Market .IsFuturesSelf()== true);
            else if (_boardType == board_type.sh_sz)
                return all.Count(f=> f.Market.IsFuturesSelf() == false);
            return all.Count();
        }
        /// <summary>
        /// Same as the add button; only the tag sent with the action differs.
        /// </summary>
        public void OpenBlockStockManage()
        {
            CbasControl.SendActionAnywhere(25029, PageNames.GlobalPage, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown,
                Hevo.Cbas.CbasBurying.No, null, new string[] { "添加自选股", "左侧小图标" });
            CommonHelpers.ShowBlockStockAddSecuritesWindow("Common.AddStock", HevoWindow.GetParentWindow(this),
                    this, BlockStockId);
        }


        /// <summary>
        /// Uses the same threshold as the setter: a count of 3 shows the overlay with the import
        /// part, and 4 hides it. Visibility changes after the await resumes, and being async void,
        /// callers do not wait for it.
        /// </summary>
        private async void CheckShowStockAddButton()
        {
            if (await GetCurrentSelfStockCountAsync() > 3)
                _blockStockSecondGrid.Visibility = Visibility.Collapsed;
            else
            {
                _blockStockSecondGrid.Visibility = Visibility.Visible;
                if (_importWatchListContainer.Visibility != Visibility.Visible)
                    _importWatchListContainer.Visibility = Visibility.Visible;
            }
        }
        public void DealLocation(KeyboardElfResultCastArgs agrs)
        {
            (_blockStockSecurityGrid as ISecurityGrid).DealLocation(agrs);
        }
        /// <summary>
        /// Answers membership for user blocks and my_favourite; any other block reports false.
        /// </summary>
        public bool IsInBlock(Hevo.Core.Block blockid, Hevo.Core.Security security)
        {
            if (blockid.isBlockStockId())
                return BlockStockManager.current.IsInBlock(blockid, security);
            if (blockid.Equals(Blocks.my_favourite))
                return AppService.GetService<ISelfStockFun>().Contains(security);
            return false;
        }
        /// <summary>
        /// A user block is updated and then NotifyUpdate is called. For my_favourite, the
        /// personal_center setting decides between adding each code one at a time and
        /// MoveSecuritiesToEnd. Returns true in every case, including blocks that match neither
        /// branch.
        /// </summary>
        public bool AddSecurityToBlock(Hevo.Core.Block blockid, List<Hevo.Core.Security> codes)
        {
            if (blockid.isBlockStockId())
            {
                BlockStockManager.current.AddSecurityToBlock(blockid, codes);
                BlockStockManager.current.NotifyUpdate();
            }
            else if (blockid.Equals(Blocks.my_favourite))
            {
                if (personal_center.instance.GetValue("function_set/myfavourte/up") == "true")
                {
                    foreach (var s in codes)
                        AppService.GetService<ISelfStockFun>().Add(s);
                }
                else
                {
                    AppService.GetService<ISelfStockFun>().MoveSecuritiesToEnd(codes);

                }
            }
            return true;
        }
        /// <summary>
        /// Same routing as AddSecurityToBlock, without the NotifyUpdate call; always returns true.
        /// </summary>
        public bool DelBlock(Hevo.Core.Block blockid, List<Hevo.Core.Security> codes)
        {
            if (blockid.isBlockStockId())
            {
                BlockStockManager.current.DelBlock(blockid, codes);
            }
            else if (blockid.Equals(Blocks.my_favourite))
            {
                AppService.GetService<ISelfStockFun>().RemoveRange(codes);
            }
            return true;
        }
        public Hevo.Core.Block BlockStockId
        {
            get
            {
                return _blockStockId;
            }

            // Assigning reloads the grid and its display name even when the value equals the
            // current block.
            set
            {
                _blockStockId = value;
                (_blockStockSecurityGrid as ISecurityGrid).RequestBlockSecurities(value);
                (_blockStockSecurityGrid as ISecurityGrid).DisplayName = value.name;

                // my_recent never shows the overlay.
                if (value.Equals(Blocks.my_recent))
                {
                    _blockStockSecondGrid.Visibility = Visibility.Collapsed;
                }
                else
                {
                    // Invoke at Send priority runs the lambda on the UI thread. Because the lambda
                    // is async, Invoke returns at the first await, so for my_favourite the
                    // visibility is decided after the setter has returned. For example,
                    // my_favourite with 2 matching self stocks shows the overlay, the import part
                    // and the tip "添加自选股". A user block with 0 securities shows the tip "添加板块股"
                    // with the import part hidden. my_favourite with 5 collapses the overlay.
                    Application.Current.Dispatcher.Invoke(System.Windows.Threading.DispatcherPriority.Send, new Action(async () =>
                    {
                        int count;
                        if (value.Equals(Blocks.my_favourite))
                            count = await this.GetCurrentSelfStockCountAsync();
                        else
                            count = BlockStockManager.current.GetBlockSecurities(BlockStockId.id).Count;
                        if (count <= 0 && value.Equals(Blocks.my_favourite) == false) //我的板块是空的
                        {
                            _blockStockSecondGrid.Visibility = Visibility.Visible;
                            _addSecurityTip.Text = "添加板块股";
                            _importWatchListContainer.Visibility = Visibility.Collapsed;
                        }
                        else if (BlockStockId.Equals(Blocks.my_favourite) && count<=3) //我的自选
                        {
                            _blockStockSecondGrid.Visibility = Visibility.Visible;
                            _importWatchListContainer.Visibility = Visibility.Visible;
                            _addSecurityTip.Text = "添加自选股";
                        }
                        else
                        {
                            _blockStockSecondGrid.Visibility = Visibility.Collapsed; ;
                        }
                    }));


                }

            }
        }

        /// <summary>
        /// Removes the two subscriptions made in the constructor; after this the control no longer
        /// reacts to block or self-stock changes.
        /// </summary>
        public void Dispose()
        {
            AppService.GetService<ISelfStockFun>().SelfStockChanged -= OnSelfStockChanged;
            BlockStockManager.current.UnRegistorBlockSecurities(OnBlockSecurities);
        }
    }
}
