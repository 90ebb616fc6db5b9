/*
 * Builds a paged "what's new" popup for the running program version. The constructor starts
 * InitWindowAsync, which fetches the update and advertisement configuration for the version, turns
 * it into UpdateHistoryPageModel entries and builds one panel per page. Panels are stored by index
 * and shown one at a time in _mainGrid. The previous/next buttons, the indicator dots and the
 * mouse wheel all go through ShowPage, which slides the old and new panels with keyframe
 * animations on RenderTransform.X. _isPageChanged blocks further page requests until
 * DoubleAnimation_Completed commits _newPageIndex into _currentPage. CbasControl reports an
 * exposure when an advertisement is loaded, and a click or close against the same _currentAdLogId.
 */
using Hevo.Cbas;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.FuturePro;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Util;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using System.Web;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Imaging;
using Ths.Sdk;

namespace Product.FuturePro.UpdateHistory
{
    /// <summary>
    /// A borderless popup owned by the window passed in. Its pages are built asynchronously after
    /// construction, so the page count and controls are filled in later than the constructor
    /// returns.
    /// </summary>
    public class UpdateHistoryWindow : HevoWindow
    {
        #region Field

        /// <summary>
        /// The window's whole content. Page panels, the caption bar and the bottom navigation bar
        /// are all stacked in this grid.
        /// </summary>
        private readonly Grid _mainGrid;
        /// <summary>
        /// Holds the previous button, the dot grid and the next button. It is filled once by
        /// MakeBottomDockPanel.
        /// </summary>
        private readonly StackPanel _bottomStackPanel;
        private readonly Button _lastButton;
        private readonly Button _nextButton;
        /// <summary>
        /// The inner dots only, not their larger click targets. Each dot's Tag is its page index,
        /// which ChangePoint matches against the current page.
        /// </summary>
        private readonly List<Border> _pointList;  //分页指示点
        /// <summary>
        /// Page panels keyed by page index, starting at 0. A panel is added to _mainGrid while it
        /// is shown or sliding, and removed once it has slid out.
        /// </summary>
        private readonly Dictionary<int, StackPanel> _dicPageDisappear;  //story board销毁的页面
        /// <summary>
        /// Index of the page that is fully shown. During an animation it still points at the
        /// outgoing page.
        /// </summary>
        private int _currentPage;
        /// <summary>
        /// Target page of a running slide. DoubleAnimation_Completed copies it into _currentPage.
        /// </summary>
        private int _newPageIndex;
        /// <summary>
        /// One reusable slide animation per page index. ShowPage rewrites its keyframes for each
        /// transition, so the same animation serves both sliding in and sliding out.
        /// </summary>
        private readonly Dictionary<int, DoubleAnimationUsingKeyFrames> _dicDoubleKeyAnimation;  //关键帧动画 存储数据结构(页面名称，动画)
        private readonly Storyboard _storyBoard;  //转场动画
        /// <summary>
        /// True while no slide is running. Every page-change handler returns early when it is
        /// false, so a second click during the 0.7 s slide is ignored.
        /// </summary>
        private bool _isPageChanged;  //限制动画播放中分页不触发事件
        /// <summary>
        /// Download timeout for page images, passed to HttpHelper.HttpByteArrayAsync.
        /// </summary>
        private const int TIMEOUT = 2000;
        //业务模型
        private List<UpdateHistoryPageModel> _pageModelList;
        /// <summary>
        /// Only ever set to string.Empty in this file.
        /// </summary>
        private string _versionPicPath;
        /// <summary>
        /// The link of the selected advertisement entry. Clicking the advertisement image opens it.
        /// </summary>
        private string _jumpUrl;//广告开户跳转链接
        /// <summary>
        /// Id of the selected advertisement entry. When it is non-empty, exposure, click and close
        /// events are reported under it.
        /// </summary>
        private string _currentAdLogId;
        #endregion

        #region Constructor

        /// <summary>
        /// Sets up the fixed controls and state, then starts loading content without awaiting it.
        /// Title, buttons and handlers are ready immediately, while the pages appear once
        /// InitWindowAsync finishes.
        /// </summary>
        public UpdateHistoryWindow(Window parentOwner) : base(false, false)
        {
            _mainGrid = new Grid();
            _bottomStackPanel = new StackPanel()
            {
                Orientation = Orientation.Horizontal,
                Height = 30,
                Width = 544,
                VerticalAlignment = VerticalAlignment.Bottom,
                Margin = new Thickness(0, 0, 0, 20)
            };
            _lastButton = new Button
            {
                Content = new TextBlock
                    {
                        Text = "上一页",
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center
                    },
                Width = 84,
                Height = 28
            };
            _nextButton = new Button
            {
                Content = new TextBlock
                    {
                        Text = "下一页",
                        VerticalAlignment = VerticalAlignment.Center,
                        HorizontalAlignment = HorizontalAlignment.Center
                    },
                Width = 84,
                Height = 28
            };
            _pointList = new List<Border>();
            _dicPageDisappear = new Dictionary<int, StackPanel>();
            _dicDoubleKeyAnimation = new Dictionary<int, DoubleAnimationUsingKeyFrames>();
            _storyBoard = new Storyboard();
            // Starts idle, so navigation works as soon as pages exist.
            _isPageChanged = true;
            _pageModelList = new List<UpdateHistoryPageModel>();
            _versionPicPath = string.Empty;
            _jumpUrl = string.Empty;
            _currentAdLogId = string.Empty;
            // Applies the shared HevoWindow style, looked up by its type key.
            SetResourceReference(StyleProperty, typeof(HevoWindow));
            Width = 600;
            Height = 544;
            HideMaxAndMinBtn();
            HideCaptionBar();
            _nextButton.PreviewMouseDown += NextButton_PreviewMouseDown;
            _lastButton.PreviewMouseDown += LastButton_PreviewMouseDown;
            this.Owner = parentOwner;
            // Not awaited. The constructor returns while the data request is still in flight, and
            // errors are logged inside InitWindowAsync.
            InitWindowAsync();
            Title = "当前版本更新内容";
        }
        #endregion

        #region Method
        /// <summary>
        /// 点击分页
        /// </summary>
        private void PointBorder_PreviewMouseDown(object sender, System.Windows.Input.MouseButtonEventArgs e)
        {
            // The sender is the outer 20x20 border from MakeBottomDockPanel, whose Tag carries the
            // page index as an int.
            Border point = sender as Border;
            if (point != null)
            {
                // Ignored while a slide is running, so that _currentPage and _newPageIndex stay
                // consistent.
                if (!_isPageChanged)
                {
                    return;
                }
                int index = (int)point.Tag;
                // The dot and the buttons update at once here. DoubleAnimation_Completed refreshes
                // them again from the committed page once the slide ends.
                ChangePoint(index);
                ShowPage(index);
                SetButtonVisibility();
            }
        }
        /// <summary>
        ///  点击上一页
        /// </summary>
        private void LastButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Same guard as the other page handlers. The sender and event args are not read, so
            // MainGrid_PreviewMouseWheel can call this with nulls.
            if (!_isPageChanged)
            {
                return;
            }
            // If an animation starts, _currentPage is still the old page at this point. The
            // visibility and dot calls that follow are therefore corrected later by
            // DoubleAnimation_Completed.
            ChangePage(false);
            //设置是否可点击
            SetButtonVisibility();
            ChangePoint(_currentPage);
        }

        /// <summary>
        /// 点击下一页
        /// </summary>
        private void NextButton_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!_isPageChanged)
            {
                return;
            }
            // Moves to _currentPage + 1. The button is hidden on the last page, so the wheel path
            // cannot go past it; the click path relies on the button being hidden.
            ChangePage(true);
            //设置是否可点击
            SetButtonVisibility();
            ChangePoint(_currentPage);
        }
        /// <summary>
        /// 滚动鼠标滚轮换页
        /// </summary>
        private void MainGrid_PreviewMouseWheel(object sender, MouseWheelEventArgs e)
        {
            // A positive or zero delta (wheel rolled up) goes back a page, and a negative delta
            // goes forward. Checking IsVisible stops at the ends, because SetButtonVisibility
            // hides the buttons there and a Hidden element reports IsVisible false.
            if (e.Delta >= 0)
            {
                if(_lastButton.IsVisible)
                {
                    LastButton_PreviewMouseDown(null, null);
                }
            }
            else
            {
                if (_nextButton.IsVisible)
                {
                    NextButton_PreviewMouseDown(null, null);
                }
            }
            // Marked handled so the wheel never scrolls anything else inside the window.
            e.Handled = true;
        }
        /// <summary>
        /// 点击揭秘广告图片事件
        /// </summary>
        private void ImageReveal_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Used only for the local-picture advertisement page built when the server returned no
            // pages. It opens a fixed configured URL rather than _jumpUrl.
            ExplorerHelper.OpenHttp(HttpManager.GetReplaceUrl(UrlType.FuturesPageTestUrl));
        }
        /// <summary>
        /// 点击广告图片事件
        /// </summary>
        private void Image_PreviewMouseDown(object sender, MouseButtonEventArgs e)
        {
            // Clicks do nothing when the selected entry had no link.
            if (!string.IsNullOrEmpty(_jumpUrl))
            {
                // clicktype "1" marks a click. OnClosing sends "0" for a close under the same
                // event name and id.
                if (!string.IsNullOrEmpty(_currentAdLogId))
                {
                    Dictionary<string, string> dicCbasReport = new Dictionary<string, string>();
                    dicCbasReport.Add("clicktype", "1");
                    CbasControl.SendActionAnywhere(24834, "MiddlePlatformAdvertisementClickOrClose", CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.clickCbas, dicCbasReport, "qhtprotanchuang", _currentAdLogId, "click");
                }
                //新窗口打开
                ExplorerHelper.OpenHttp(_jumpUrl);
            }
        }
        /// <summary>
        /// 切换动画完成
        /// </summary>
        private void DoubleAnimation_Completed(object sender, EventArgs e)
        {
            // Both the outgoing and incoming animations raise Completed. The first one to fire
            // commits the page, and the second finds _currentPage already equal to _newPageIndex
            // and returns.
            if (_currentPage == _newPageIndex)
            {
                return;
            }
            // Removes the outgoing panel. The incoming one was already added by ShowPage.
            _mainGrid.Children.Remove(_dicPageDisappear[_currentPage]);
            //页面显示出来
            _isPageChanged = true;
            _currentPage = _newPageIndex;
            SetButtonVisibility();
            ChangePoint(_currentPage);
            // The animations use FillBehavior.Stop, so stopping the storyboard lets X fall back to
            // its base value of 0. The new page therefore stays in place.
            _storyBoard.Stop(); //停止story board中的动画
        }
        /// <summary>
        /// 重写关闭弹窗的方法
        /// </summary>
        protected override void OnClosing(CancelEventArgs e)
        {
            // Reports a close only when an advertisement entry was selected. The close is sent
            // whether or not the user clicked the advertisement.
            if (!string.IsNullOrEmpty(_currentAdLogId))
            {
                Dictionary<string, string> dicCbasReport = new Dictionary<string, string>();
                dicCbasReport.Add("clicktype", "0");
                CbasControl.SendActionAnywhere(24834, "MiddlePlatformAdvertisementClickOrClose", CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.clickCbas, dicCbasReport, "qhtprotanchuang", _currentAdLogId, "close");
            }
            base.OnClosing(e);
        }
        /// <summary>
        /// 内容加载
        /// </summary>
        async Task InitWindowAsync()
        {
            try
            {
                // Any exception from building or loading pages (for example, a malformed picture
                // URL in CheckIsGif) lands in the catch below.
                await MakeContentAsync();
                //4.设置是否可点击
                SetButtonVisibility();
                //5.设置默认按钮为当前窗口的第一个分页
                ChangePoint(_currentPage);
            }
            catch (Exception ex)
            {
                // A caption bar is still added so the window keeps a close button when content
                // building failed part way.
                LogHelper.Quote.LogError($"UpdateHistoryWindow.InitWindowAsync ERROR :{ex}");
                _mainGrid.AddElement(MakeCaptionBar(), 0, 0);
            }
        }
        /// <summary>
        /// 制作内容
        /// </summary>
        async Task MakeContentAsync()
        {
            //添加窗口，除去captionbar
            Content = _mainGrid;
            //获取数据源
            _pageModelList = await GetDataFromURLAsync();
            // PageCount drives the number of dots, the button visibility limits and the page loop
            // below.
            PageCount = _pageModelList.Count;
            #region 增加开户条件判断
            // Three page kinds: index 0 uses the title template, the last index uses the
            // advertisement template when account opening is available, and every other page uses
            // the detail template. With one page, index 0 wins, so no advertisement page is built.
            if (PageCount > 0)
            {
                //更新历史内容
                for (int i = 0; i < PageCount; i++)
                {
                    if (i == 0)
                    {
                        // Pictures are downloaded in turn, each awaited, so load time grows with
                        // the page count.
                        _dicPageDisappear[i] = await MakeMainTemplate(_pageModelList[i].Title, _pageModelList[i].Detail, CheckIsGif(_pageModelList[i].PicUrl), _pageModelList[i].PicUrl);
                    }
                    else if (OemManager.Instance.GetOpenAccountAvalible() && i == PageCount - 1)
                    {
                        // Uses the entry-level _jumpUrl on click, not the page model's JumpUrl.
                        _dicPageDisappear[i] = await MakeAdvtisimentTemplate(CheckIsGif(_pageModelList[i].PicUrl), _pageModelList[i].PicUrl, false);
                    }
                    else
                    {
                        _dicPageDisappear[i] = await MakeCommonTemplate(_pageModelList[i].Detail, CheckIsGif(_pageModelList[i].PicUrl), _pageModelList[i].PicUrl);
                    }
                    //每个界面添加动画
                    _dicPageDisappear[i].RenderTransform = new TranslateTransform();
                    DoubleAnimationUsingKeyFrames animation = new DoubleAnimationUsingKeyFrames();
                    // Plays once with no reverse, and FillBehavior.Stop resets X to 0 afterwards.
                    // Keyframes are left empty here and filled in by ShowPage for each transition.
                    animation.RepeatBehavior = new RepeatBehavior(1);
                    animation.AutoReverse = false;
                    animation.Completed += DoubleAnimation_Completed;
                    animation.FillBehavior = FillBehavior.Stop;
                    // Every slide lasts 0.7 s in both directions.
                    animation.Duration = new Duration(TimeSpan.FromSeconds(0.7));
                    Storyboard.SetTarget(animation, _dicPageDisappear[i]);
                    Storyboard.SetTargetProperty(animation, new PropertyPath("RenderTransform.X"));
                    _dicDoubleKeyAnimation.Add(i, animation);
                }
            }
            #endregion
            else
            {
                //由于页面没有内容，PageCount至少为1
                PageCount = 1;
                #region 增加开户条件判断
                // With no server pages, a local account-opening picture is shown as a reveal-style
                // advertisement if it exists on disk. Otherwise the "no content" panel is shown.
                if(OemManager.Instance.GetOpenAccountAvalible())
                {
                    string accountOpenPicPath = System.IO.Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "res\\VersionPicture\\accountopen.jpg");
                    if(File.Exists(accountOpenPicPath))
                    {
                        // _currentPage is 0 here, so this fills page 0. No animation is registered
                        // for it, so ShowPage falls back to a plain swap.
                        _dicPageDisappear[_currentPage] = await MakeAdvtisimentTemplate(false, accountOpenPicPath, true);
                    }
                    else
                    { _dicPageDisappear[_currentPage] = MakeNoMessageTemple(); }
                }
                #endregion
                else
                {    //显示没有内容
                    _dicPageDisappear[_currentPage] = MakeNoMessageTemple();
                }
            }
            // Only the current page is added at first. Other pages are added when ShowPage moves
            // to them.
            _mainGrid.AddElement(_dicPageDisappear[_currentPage], 0, 0);
            _mainGrid.AddElement(MakeCaptionBar(), 0, 0);
            _mainGrid.AddElement(MakeBottomDockPanel(), 0, 1);
            // The wheel handler is attached only after content exists, so wheel events before
            // loading finishes do nothing.
            _mainGrid.PreviewMouseWheel += MainGrid_PreviewMouseWheel;
        }
        /// <summary>
        /// 制作CaptionBar
        /// </summary>
        WindowCaptionBar MakeCaptionBar()
        {
            // The bar is transparent and shows only the close button, placed over the top of the
            // page content.
            WindowCaptionBar captionBar = new WindowCaptionBar();
            captionBar.VerticalAlignment = VerticalAlignment.Top;
            captionBar.SystemButtons.MaximizeButton.Visibility = Visibility.Collapsed;
            captionBar.SystemButtons.MinimizeButton.Visibility = Visibility.Collapsed;
            captionBar.SetBackgroundKey(BrushKeys.Transparent);
            captionBar.SetBorderBrushKey(BrushKeys.Transparent);
            captionBar.logo_image.Visibility = Visibility.Collapsed;
            captionBar.SystemButtons.CloseButton.Margin = new Thickness(0, 13, 6, 0);
            captionBar.SystemButtons.CloseButton.Height = 18;
            //设置z轴，置于最高。方便切换动画
            Panel.SetZIndex(captionBar, 1);
            return captionBar;
        }
        /// <summary>
        /// 制作弹窗底部组件
        /// </summary>
        StackPanel MakeBottomDockPanel()
        {
            // Holds the row of dots between the two buttons.
            Grid grid = new Grid() { Width = 374, Height = 30, HorizontalAlignment = HorizontalAlignment.Center };
            StackPanel mid_stackPanel = new StackPanel() { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Center };
            // One dot per page, so the no-data case shows a single dot.
            for (int i = 0; i < PageCount; i++)
            {
                Border point = new Border
                {
                    BorderThickness = new Thickness(1),
                    BorderBrush = Theme.Brushes[BrushKeys.C1],
                    CornerRadius = new CornerRadius(7),
                    Width = 7,
                    Height = 7,
                    Background = Brushes.Transparent,
                    HorizontalAlignment = HorizontalAlignment.Center,
                    VerticalAlignment = VerticalAlignment.Center
                };
                // Both the dot and its outer border carry the page index. The click handler reads
                // it from the outer border, and ChangePoint reads it from the inner dot.
                point.Tag = i;
                // A 20x20 outer border (7 + 13 each way) gives a larger click target than the 7x7
                // dot.
                Border pointOuter = new Border
                {
                    Width = point.Width + 13,
                    Height = point.Height + 13,
                    Margin = new Thickness(3),
                    HorizontalAlignment = HorizontalAlignment.Center
                };
                pointOuter.Tag = i;
                // Hovering shows a 10% opacity gray background, derived from the theme's Gray1
                // brush.
                string mouseOnPointBrushKey = Theme.SolidColorBrushes.MakeOpacityBrushKey(BrushKeys.Gray1, 0.1);
                pointOuter.SetBackgroundKey(mouseOnPointBrushKey);
                pointOuter.PreviewMouseDown += PointBorder_PreviewMouseDown;
                pointOuter.Child = point;
                // Only the inner dot is tracked for highlighting.
                _pointList.Add(point);
                mid_stackPanel.Children.Add(pointOuter);
            }
            DockPanel.SetDock(_bottomStackPanel, Dock.Bottom);
            DockPanel.SetDock(_lastButton, Dock.Left);
            DockPanel.SetDock(mid_stackPanel, Dock.Top);
            DockPanel.SetDock(_nextButton, Dock.Right);
            grid.Children.Add(mid_stackPanel);
            _bottomStackPanel.Children.Add(_lastButton);
            _bottomStackPanel.Children.Add(grid);
            _bottomStackPanel.Children.Add(_nextButton);
            return _bottomStackPanel;
        }

        /// <summary>
        /// 改变页面
        /// </summary>
        /// <param name="isNext">是否下一页</param>
        private void ChangePage(bool isNext)
        {
            // No bounds check here. Callers rely on the buttons being hidden at the ends, and
            // ShowPage falls back to a direct swap when no animation exists for the index.
            ShowPage(isNext ? _currentPage + 1 : _currentPage - 1);
        }
        /// <summary>
        /// 设置页面
        /// </summary>
        /// <param name="pageIndex">页面下标</param>
        private void ShowPage(int pageIndex)
        {
            //判断是否为当前页
            if (pageIndex.Equals(_currentPage))
            {
                return;
            }
            //设置动画
            DoubleAnimationUsingKeyFrames animationCurrent;
            DoubleAnimationUsingKeyFrames animationNext;
            // The animated path runs only when both pages have animations, which means both came
            // from server data. The no-data single page has none and takes the plain swap at the
            // end.
            if (_dicDoubleKeyAnimation.TryGetValue(_currentPage, out animationCurrent) &&
                _dicDoubleKeyAnimation.TryGetValue(pageIndex, out animationNext))
            {
                _isPageChanged = false;
                // Forward slides move left. With Width 600, the current page goes from X = 0 to
                // -600 while the next one comes from 600 to 0. Going back mirrors this: the
                // current page goes 0 to 600 and the next comes from -600 to 0.
                if (pageIndex > _currentPage)
                {
                    animationCurrent.KeyFrames.Clear();
                    animationNext.KeyFrames.Clear();
                    animationCurrent.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromPercent(0.0f)));
                    animationCurrent.KeyFrames.Add(new LinearDoubleKeyFrame(-Width, KeyTime.FromPercent(1)));
                    animationNext.KeyFrames.Add(new LinearDoubleKeyFrame(Width, KeyTime.FromPercent(0)));
                    animationNext.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromPercent(1)));
                }
                else
                {
                    animationCurrent.KeyFrames.Clear();
                    animationNext.KeyFrames.Clear();
                    animationCurrent.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromPercent(0.0f)));
                    animationCurrent.KeyFrames.Add(new LinearDoubleKeyFrame(Width, KeyTime.FromPercent(1)));
                    animationNext.KeyFrames.Add(new LinearDoubleKeyFrame(-Width, KeyTime.FromPercent(0.0f)));
                    animationNext.KeyFrames.Add(new LinearDoubleKeyFrame(0, KeyTime.FromPercent(1)));
                }
                // Both animations are added to the shared storyboard and started together, so they
                // move in lockstep over the same 0.7 s.
                _storyBoard.Children.Add(animationCurrent);
                _storyBoard.Children.Add(animationNext);
                //上一个页面留在原地显示动画，下一个页面加上去
                _mainGrid.AddElement(_dicPageDisappear[pageIndex], 0, 0);
                //创建60FPS的story board，让动画更流畅
                Timeline.SetDesiredFrameRate(_storyBoard, 60);
                //播放story board
                _storyBoard.Begin();
                // Set after Begin. The completion handler fires later on the UI thread, so it
                // still sees this value.
                _newPageIndex = pageIndex;   //点击切换后改变新面板下标在动画执行完才赋值给_currentPage
                return;
            }
            //不加动画的切换方式
            _mainGrid.Children.Remove(_dicPageDisappear[_currentPage]);
            _currentPage = pageIndex;
            _mainGrid.AddElement(_dicPageDisappear[pageIndex], 0, 0);
        }
        /// <summary>
        /// 改变分页小点
        /// </summary>
        /// <param name="currentPointIndex">当前分页</param> 
        private void ChangePoint(int currentPointIndex)
        {
            // Fills exactly the dot whose Tag equals the index with its border color, and clears
            // all the others. An out-of-range index leaves every dot empty.
            foreach (Border border in  _pointList )
            {
                if((int)border.Tag != currentPointIndex)
                {
                    border.Background = Brushes.Transparent;
                }
                else
                {
                    border.Background = border.BorderBrush;
                }
            }
        }
        /// <summary>
        /// 设置上下页按钮是否可见
        /// </summary>
        private void SetButtonVisibility()
        {
            // Hidden, not Collapsed, so the buttons keep their space and the dot row does not
            // shift. With PageCount 1 and page 0, both buttons are hidden. With 3 pages on page 1,
            // both are visible.
            if (_currentPage == 0 || _currentPage>=PageCount - 1)
            {
                _lastButton.Visibility = Visibility.Visible;
                _nextButton.Visibility = Visibility.Visible;
                if (_currentPage == 0)
                {
                    _lastButton.Visibility = Visibility.Hidden;
                }
                if(_currentPage >= PageCount - 1)
                {
                    _nextButton.Visibility = Visibility.Hidden;
                }
            }
            else
            {
                _lastButton.Visibility = Visibility.Visible;
                _nextButton.Visibility = Visibility.Visible;
            }
        }

        /// <summary>
        /// 制作版本内容模版
        /// </summary>
        /// <param name="titleText">版本标题文本</param>
        /// <param name="detailText">版本细节文本</param>
        /// <param name="isGif">是否gif图片</param>
        /// <param name="sourcePath">图片网络地址</param>
        async Task<StackPanel> MakeMainTemplate(string titleText, string detailText, bool isGif, string sourcePath)
        {
            // Title page: a row with a "NEW" badge and the title, then the detail text, then a
            // 544x304 picture.
            StackPanel allStackPanel = new StackPanel()
            {
                Orientation = Orientation.Vertical,
                Width = 550,
                Margin = new Thickness(10)
            };
            DockPanel titleDockPanel = new DockPanel()
            {
                Margin = new Thickness(0, 15, 0, 0),
                Height = 36
            };
            TextBlock detailTextBlock = new TextBlock()
            {
                Width = 550,
                Height = 80,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 13, 0, 0),
            };
            //New Logo
            Border newLogoBorder = new Border
            {
                Width = 36,
                Height = 21,
                CornerRadius = new CornerRadius(4),
                BorderThickness = new Thickness(1),
                BorderBrush = Theme.Brushes[BrushKeys.Orange5],
                Background = Theme.Brushes[BrushKeys.Orange5],
                Margin = new Thickness(5, 0, 0, 0)
            };
            TextBlock newLogotext = new TextBlock
            {
                Text = "NEW",
                Foreground = Theme.Brushes[BrushKeys.C1],
                Background = Theme.Brushes[BrushKeys.Orange5],
                HorizontalAlignment = HorizontalAlignment.Center,
                FontSize = 11,
                FontWeight = FontWeights.Bold,
                VerticalAlignment = VerticalAlignment.Center,
            };
            newLogoBorder.Child = newLogotext;
            DockPanel.SetDock(newLogoBorder, Dock.Left);
            titleDockPanel.Children.Add(newLogoBorder);

            //添加主题
            TextBlock titleTextBlock = new TextBlock
            {
                Text = titleText,
                FontSize = 25,
                FontWeight = FontWeights.Bold,
                Margin = new Thickness(10, 0, 0, 0)
            };
            DockPanel.SetDock(titleTextBlock, Dock.Left);
            titleDockPanel.Children.Add(titleTextBlock);
            detailTextBlock.Text = detailText;
            // An empty path argument makes CreateImageOrGifImageAsync download from sourcePath. A
            // failed download yields an empty Image, so the size settings below still apply.
            Image uohInfoTitleImgControl = await CreateImageOrGifImageAsync(isGif, sourcePath, string.Empty);
            uohInfoTitleImgControl.Width = 544;
            uohInfoTitleImgControl.Height = 304;
            uohInfoTitleImgControl.Stretch = Stretch.Fill;
            uohInfoTitleImgControl.Margin = new Thickness(0, 5, 0, 0);
            allStackPanel.Children.Add(titleDockPanel);
            allStackPanel.Children.Add(detailTextBlock);
            allStackPanel.Children.Add(uohInfoTitleImgControl);
            return allStackPanel;
        }

        /// <summary>
        /// 制作版本内容模版
        /// </summary>
        /// <param name="detailText">版本细节文本</param>
        /// <param name="isGif">是否gif图片</param>
        /// <param name="sourcePath">图片网络地址</param>
        async Task<StackPanel> MakeCommonTemplate(string detailText, bool isGif, string sourcePath)
        {
            // Like the title page but without the title row. It has a taller, larger-font detail
            // block and more space above the picture.
            StackPanel allStackPanel = new StackPanel()
            {
                Orientation = Orientation.Vertical,
                Width = 550,
                Margin = new Thickness(10)
            };
            TextBlock detailTextBlock = new TextBlock()
            {
                Width = 550,
                Height = 100,
                TextWrapping = TextWrapping.Wrap,
                Margin = new Thickness(0, 22, 0, 0),
                FontSize = 15
            };
            detailTextBlock.Text = detailText;
            Image uohInfoTitleImgControl = await CreateImageOrGifImageAsync(isGif, sourcePath, string.Empty);
            uohInfoTitleImgControl.Width = 544;
            uohInfoTitleImgControl.Height = 304;
            uohInfoTitleImgControl.Stretch = Stretch.Fill;
            uohInfoTitleImgControl.Margin = new Thickness(0, 27, 0, 0);
            allStackPanel.Children.Add(detailTextBlock);
            allStackPanel.Children.Add(uohInfoTitleImgControl);
            return allStackPanel;
        }

        /// <summary>
        /// 制作版本内容模版
        /// </summary>
        /// <param name="isGif">是否gif图片</param>
        /// <param name="sourcePath">图片地址，活动揭秘时为本地地址，否则为网络地址</param>
        /// <param name="isReveal">是否是活动揭秘</param>
        async Task<StackPanel> MakeAdvtisimentTemplate(bool isGif, string sourcePath, bool isReveal)
        {
            // A picture-only page. A reveal page loads the local file at sourcePath and opens the
            // fixed test URL on click. Otherwise sourcePath is downloaded and clicks open
            // _jumpUrl.
            StackPanel allStackPanel = new StackPanel()
            {
                Width = 544,
                Height = 419
            };
            // Routes sourcePath into the URL argument or the file argument, because
            // CreateImageOrGifImageAsync prefers a non-empty URL.
            Image advImage = await CreateImageOrGifImageAsync(isGif,isReveal ? string.Empty : sourcePath, isReveal ? sourcePath: string.Empty);
            // The negative top margin pulls the picture up by 18 under the transparent caption
            // bar.
            advImage.Margin = new Thickness(0, -18, 0, 0);
            advImage.Stretch = Stretch.Fill;
            allStackPanel.Children.Add(advImage);
            if (isReveal)
            {
                advImage.PreviewMouseDown += ImageReveal_PreviewMouseDown;
            }
            else
            {
                advImage.PreviewMouseDown += Image_PreviewMouseDown;
            }
            // Gives the picture a hand cursor on hover, marking it as clickable.
            advImage.MouseEnter += Image_MouseEnter;
            return allStackPanel;
        }
        /// <summary>
        /// 制作没有对应更新数据
        /// </summary>
        StackPanel MakeNoMessageTemple()
        {
            // Same 544x419 size as the advertisement page, with centered placeholder text.
            StackPanel allStackPanel = new StackPanel()
            {
                Width = 544,
                Height = 419,
            };
            Grid mainGrid = new Grid()
            {
                Width = 544,
                Height = 419,
            };
            TextBlock noMessagetext = new TextBlock()
            {
                Text = "暂无更新内容",
                FontSize = 40,
                HorizontalAlignment= HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            mainGrid.Children.Add(noMessagetext);
            allStackPanel.Children.Add(mainGrid);
            return allStackPanel;
        }
        /// <summary>
        /// 图片的MouseEnter事件
        /// </summary>
        private void Image_MouseEnter(object sender, MouseEventArgs e)
        {
            // Shared by both advertisement pictures. It only changes the cursor.
            Image img = sender as Image;
            if(img != null)
            {
                img.Cursor = Cursors.Hand;
            }
        }
        /// <summary>
        /// 根据图片地址的真实路径和后缀名是不是gif来生成最终加载的图片
        /// </summary>
        /// <param name="isGif">是否Gif</param>
        /// <param name="picUrl">Url地址</param>
        /// <param name="picPath">保存地址</param>
        async Task<Image> CreateImageOrGifImageAsync (bool isGif,string picUrl,string picPath)
        {
            // A non-empty URL is downloaded and the file path is ignored. A local file is read
            // only when the URL is empty. When both are empty, the array stays null.
            byte[] sourceByteArray = null;
            if (!string.IsNullOrEmpty(picUrl))
            {
                sourceByteArray = await HttpHelper.HttpByteArrayAsync(picUrl, TIMEOUT);
            }
            else if (!string.IsNullOrEmpty(picPath))
            {
                // The file is opened read-only with FileShare.Read, and its whole length is read.
                // The length is cast to int, which limits this path to files under 2 GB.
                using (BinaryReader binaryReader = new BinaryReader(File.Open(picPath, FileMode.Open, FileAccess.Read, FileShare.Read)))
                {
                    FileInfo fileInfo = new FileInfo(picPath);
                    sourceByteArray = binaryReader.ReadBytes((int)fileInfo.Length);
                }
            }
            if(sourceByteArray == null)
            {
                LogHelper.Quote.LogWarn("CreateImageOrGifImageAsync sourceByteArray is null ：url is " + picUrl + ",picpath is " + picPath);
                // Returns a blank Image instead of null, so callers can set size, margin and
                // handlers without checking.
                return new Image();    //防止下面代码抛出异常
            }
            if (isGif)
            {
                // GIF bytes go to GifImage, presumably for animation. Everything else is decoded
                // as a still bitmap.
                return new GifImage(sourceByteArray, false);
            }
            var bi = new BitmapImage();
            // OnLoad decodes the whole stream during EndInit, so the image does not depend on the
            // MemoryStream afterwards.
            bi.CacheOption = BitmapCacheOption.OnLoad;
            bi.BeginInit();
            bi.StreamSource = new MemoryStream(sourceByteArray);
            bi.EndInit();
            return new Image() { Source = bi };
        }
        /// <summary>
        /// 获取更新数据
        /// </summary>
        /// <returns></returns>
        private async Task<List<UpdateHistoryPageModel>> GetDataFromURLAsync()
        {
            List<UpdateHistoryPageModel> updateDataList = new List<UpdateHistoryPageModel>();
            // Any missing or short version, empty response, non-zero status_code or missing data
            // section returns an empty list. The caller then shows the no-content or local
            // account-opening page.
            string exeVersion = ApplicationHelper.GetExeVersion();
            if(string.IsNullOrEmpty(exeVersion))
            {
                return updateDataList;
            }
            string[] exeVersionArray = exeVersion.Split('.');
            if(exeVersionArray.Length < 4)
            {
                return updateDataList;  //没有版本号返回
            }
            string adtype = "adtype=qhtprotanchuang&width=1080&height=1920";
            string tempVersion = $"{exeVersionArray[0].PadLeft(2, '0')}.{exeVersionArray[1].PadLeft(2, '0')}.{exeVersionArray[2].PadLeft(3, '0')}.{exeVersionArray[3].PadLeft(2, '0')}";
            // The configured URL must contain a {0} placeholder for the padded version. The
            // advertisement type and size query follows it.
            string url = string.Format(HttpManager.GetReplaceUrl(UrlType.VersionUrl), tempVersion) + "&" + adtype;
            string jsonString = await HttpHelper.HttpGetStringAsync(url, "application/x-www-form-urlencoded", 4000);
            try
            {
                if (string.IsNullOrEmpty(jsonString))
                {
                    return updateDataList;
                }
                var jObject = JsonHelper.GetJObjectByString(jsonString);
                var statusCode = jObject["status_code"];
                var data = jObject["data"];
                // Throws if status_code is absent, which is caught below and gives an empty list.
                if (statusCode.ToString() != "0" || data == null)
                {
                    return updateDataList;
                }
                var resData = data["qhtprotanchuang"];
                if (resData == null)
                {
                    return updateDataList;
                }
                // Replacing "\/" with "/" restores escaped slashes in URLs before deserializing.
                List<CurrentVersionUpdateModel> currentVersionUpdateModelList = JsonParser.Instanse.DeserializeToStr<List<CurrentVersionUpdateModel>>(resData.ToString().Replace("\\/", "/"));

                // Running highest priority. Because the comparison is >=, an equal-priority entry
                // later in the list also qualifies and replaces the selected advertisement id and
                // link.
                double updateTempPriority = Double.MinValue;
                foreach (CurrentVersionUpdateModel cvumModel in currentVersionUpdateModelList)
                {
                    // Entries outside their start and end times, compared with server time, are
                    // skipped. Entries whose times do not parse as numbers are not filtered by
                    // time at all.
                    if (long.TryParse(cvumModel.StartTime, out long startTimeLong) && long.TryParse(cvumModel.EndTime, out long endTimeLong))
                    {
                        DateTime startTime = HevoHelper.UnixTimeStampToDateTime(startTimeLong);
                        DateTime endTime = HevoHelper.UnixTimeStampToDateTime(endTimeLong);
                        DateTime nowTime = DateTimeService.ServerTime;
                        if (nowTime < startTime || nowTime > endTime)
                        {
                            continue;
                        }
                    }
                    if (cvumModel.Priority >= updateTempPriority)
                    {
                        if (cvumModel.NestingConfig_List != null
                            && cvumModel.NestingConfig_List.Count > 0)
                        {
                            // Pages from every qualifying entry and every config list are appended
                            // to one list. Only _jumpUrl and _currentAdLogId keep just the last
                            // qualifying entry.
                            foreach (NestingConfigList configList in cvumModel.NestingConfig_List)
                            {
                                if (configList.PopList != null
                                    && configList.PopList.Count > 0)
                                {
                                    for (int i = 0; i < configList.PopList.Count; i++)
                                    {
                                        // In each PopList, the first item becomes the title page
                                        // and middle items become detail pages. The last item
                                        // becomes an account-opening advertisement page only when
                                        // the OEM allows account opening. A one-item list yields
                                        // only a title page.
                                        if (i == 0)
                                        {
                                            //第一页
                                            UpdateHistoryPageModel pageModel = new UpdateHistoryPageModel();
                                            pageModel.Title = configList.PopList[i].Title;
                                            pageModel.Detail = configList.PopList[i].Content;
                                            if (configList.PopList[i].Material != null)
                                            {
                                                pageModel.PicUrl = configList.PopList[i].Material.Url;
                                            }
                                            updateDataList.Add(pageModel);
                                        }
                                        //如果不是第一页并且不是开户信息页（最后一页），添加数据
                                        else if (i < configList.PopList.Count - 1)
                                        {
                                            UpdateHistoryPageModel pageModel = new UpdateHistoryPageModel();
                                            pageModel.Detail = configList.PopList[i].Content;
                                            if (configList.PopList[i].Material != null)
                                            {
                                                pageModel.PicUrl = configList.PopList[i].Material.Url;
                                            }
                                            updateDataList.Add(pageModel);
                                        }
                                        else if(OemManager.Instance.GetOpenAccountAvalible())
                                        {
                                            UpdateHistoryPageModel pageModel = new UpdateHistoryPageModel();
                                            if (configList.PopList[i].Material != null)
                                            {
                                                pageModel.PicUrl = configList.PopList[i].Material.Url;
                                            }
                                            if(cvumModel.Link != null)
                                            {
                                                pageModel.JumpUrl = cvumModel.Link.Url;
                                            }
                                            updateDataList.Add(pageModel);
                                        }
                                    }
                                }
                            }
                        }
                        // Set even when the entry produced no pages, since it only needs to pass
                        // the time and priority checks.
                        _jumpUrl = cvumModel.Link?.Url ?? string.Empty;
                        _currentAdLogId = cvumModel.Id;
                        updateTempPriority = cvumModel.Priority;
                    }
                }
                if(!string.IsNullOrEmpty(_currentAdLogId))
                {
                    // One exposure event is sent for the finally selected entry.
                    CbasControl.SendActionAnywhere(24834, "MiddlePlatformAdvertisementExposure", CbasKeyInput.NoneKey, CbasMouseInput.NoneMouse, CbasBurying.viewCbas, null, "qhtprotanchuang",_currentAdLogId);
                }
            }
            catch (Exception ex)
            {
                // Parsing errors are logged, and whatever pages were collected before the failure
                // are still returned.
                LogHelper.Quote.LogError($"UpdateHistoryWindow.GetDataFromURLAsync ERROR :{ex}");
            }
            return updateDataList;

        }
        /// <summary>
        /// 是否是GIF格式
        /// </summary>
        /// <param name="picUrl">图片地址</param>
        private bool CheckIsGif(string picUrl)
        {
            if (!string.IsNullOrEmpty(picUrl))
            {
                // Only absolute URLs are accepted; a relative string throws here. The last path
                // segment is URL-decoded and its extension compared case-insensitively. For
                // example, ".../img/Top.GIF?v=2" gives segment "Top.GIF", which matches ".gif".
                Uri picPath = new Uri(picUrl);
                return Path.GetExtension(HttpUtility.UrlDecode(picPath.Segments.Last())).Equals(".gif", StringComparison.OrdinalIgnoreCase);
            }
            return false;
        }
        #endregion
        /// <summary>
        /// Set from the loaded page list, or to 1 when there are none. Until InitWindowAsync sets
        /// it, it is 0.
        /// </summary>
        public int PageCount { get; set; }
    }
}
