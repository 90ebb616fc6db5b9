/*
 * Hosts the futures DIY page: a DiyHeadTabControl with one tab per saved DIY layout, restored from
 * the owner window's layout config. The static constructor merges two resource dictionaries into
 * the application before the first instance reads the DiyScrollViewer style. The tab control's
 * selection handler records the chosen index in the window config and loads a non-template tab's
 * layout JSON the first time that tab is selected. The optional menu constructor attaches a
 * context menu that opens only over tab headers, after its independent menu items are told which
 * tab was clicked.
 */
using System;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;
using Hevo.Common;
using System.Windows.Controls.Primitives;
using Hevo.CompositeControl;
using System.Windows.Interop;
using System.Windows.Media;
using Newtonsoft.Json;

namespace Product.FuturePro
{
    public class FuturesDiyPage : UserControl
    {
        private LayoutWindow _ownerWindow;

        //上次选中的TabItem
        private TabItem _lastSelectItem;
        /// <summary>
        /// 主TabControl
        /// </summary>
        private DiyHeadTabControl _mainTab;

        /// <summary>
        /// 静态构造函数.
        /// </summary>
        static FuturesDiyPage()
        {
            // A static constructor runs once, before the first page is built, so both dictionaries
            // are already merged into the application-wide list when the instance constructor
            // looks up DiyScrollViewer.
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri(@"pack://Application:,,,/Product.FuturePro;component/FuturesDiyPage/Resource/FuturesDiyResourceDictionary.xaml")
            });
            Application.Current.Resources.MergedDictionaries.Add(new ResourceDictionary()
            {
                Source = new Uri(@"pack://Application:,,,/Hevo.CompositeControl;component/FuturesDiy/Resource/FuturesDiyResourceDictionary.xaml")
            });
        }

        /// <summary>
        /// 期货自定义页面.
        /// </summary>
        public FuturesDiyPage(LayoutWindow ownerWindow)
        {
            // Added under the ScrollViewer type as its key, this style becomes the implicit style
            // for every ScrollViewer inside the page.
            Style style = Application.Current.Resources["DiyScrollViewer"] as Style;
            //覆盖默认的scrollviwer样式
            this.Resources.Add(typeof(ScrollViewer), style);

            _ownerWindow = ownerWindow;
            _mainTab = new DiyHeadTabControl(_ownerWindow);
            // The handler is subscribed before InitLayout so that the selection InitLayout sets
            // passes through OnTabSelectionChanged, which saves the index and loads that tab's
            // layout.
            _mainTab.SelectionChanged += OnTabSelectionChanged;
            InitLayout();

            this.Content = _mainTab;
        }

        /// <summary>
        /// The menu constructor replaces this list, and only its IndependentMenuItem entries are
        /// notified when the menu opens.
        /// </summary>
        private List<MenuItem> _menuItems = new List<MenuItem>();
        private List<Product.Base.IDiyFunction> _functions = new List<Product.Base.IDiyFunction>();

        /// <summary>
        /// 期货自定义页面, with the menu that a right click on a layout tab opens.
        /// </summary>
        public FuturesDiyPage(LayoutWindow ownerWindow, List<MenuItem> menuItems) : this(ownerWindow)
        {
            // The same list object is kept, but the menu copies its items once here, so items
            // added to the list later are notified without being shown.
            _menuItems = menuItems;
            var menu = new ContextMenu();
            menuItems.ForEach(item => menu.Items.Add(item));
            _mainTab.ContextMenu = menu;
            // The menu belongs to the whole tab control, so the opening handler has to decide
            // whether the click landed on a header.
            _mainTab.ContextMenuOpening += OnTabContextMenuOpening;
        }

        /// <summary>
        /// Keeps the page's functions. The tab control of this page pops a tab out into its own
        /// window itself (OnItemDragged), so the page runs none of them.
        /// </summary>
        public void RegisterFunction(List<Product.Base.IDiyFunction> functions)
        {
            _functions.AddRange(functions);
        }

        /// <summary>
        /// Only a tab header opens the tab menu; the menu items are handed the tab control and the
        /// tab before they show. A menu of an element inside a layout (a template's, say) opens as
        /// its own.
        /// </summary>
        private void OnTabContextMenuOpening(object sender, ContextMenuEventArgs e)
        {
            // ContainerFromElement maps the clicked element to the tab item that owns it, and a
            // click anywhere else yields null.
            var tab = ItemsControl.ContainerFromElement(_mainTab, e.OriginalSource as DependencyObject) as DiyHeadTabItem;
            if (tab == null)
            {
                // Climbs from the clicked element up to the tab control, using the visual parent
                // for visuals and the logical parent for content elements such as text runs.
                for (var element = e.OriginalSource as DependencyObject; element != null && element != _mainTab;
                     element = element is Visual ? VisualTreeHelper.GetParent(element) : LogicalTreeHelper.GetParent(element))
                {
                    // Leaving the event unhandled lets that element's own menu open in place of
                    // the tab menu.
                    if (ContextMenuService.GetContextMenu(element) != null)
                        return;
                }
                // No element on the way up has a menu, so the event is marked handled and the tab
                // menu does not open away from a header.
                e.Handled = true;
                return;
            }
            // Items that are not IndependentMenuItem still show in the menu but receive no tab
            // context.
            foreach (var item in _menuItems.OfType<IndependentMenuItem>())
            {
                item.OnNotifyContextMenuOpening(_mainTab, tab);
            }
        }

        /// <summary>
        /// 初始化自定义布局
        /// </summary>
        private void InitLayout()
        {
            // A null result still gets one blank tab, whereas an empty list adds no tabs and sets
            // no selection.
            var allDiyLayout = _ownerWindow.LayoutConfigInstance.GetDiyLayoutInfo();
            if (allDiyLayout == null)
            {
                _mainTab.AddBattleTabItem();
                return;
            }
            if (allDiyLayout.Any())
            {
                foreach (var item in allDiyLayout)
                {
                    var tabItem = _mainTab.AddBattleTabItem() as DiyHeadTabItem;
                    if (tabItem != null)
                    {
                        tabItem.Header = item.Name;
                        // Tag carries the IsTemplate flag for OnTabSelectionChanged; a false tag
                        // means the layout JSON has not been loaded yet.
                        tabItem.Tag = item.IsTemplate;
                        tabItem.IsTempalteSelectItem = item.IsTemplate;
                    }
                }

                byte savedSelectIndex;
                // TryParse leaves 0 when the saved title is missing, not a number or above 255, so
                // each of those cases selects the first tab.
                byte.TryParse(_ownerWindow.WindowConfig.GetSelectedTitle(PageNames.GetPageIndex(PageNames.FuturesDiyPage)), out savedSelectIndex);
                // A saved index past the last tab also falls back to 0; with three layouts, a
                // saved 5 selects tab 0 and a saved 2 selects the third tab.
                _mainTab.SelectedIndex = (savedSelectIndex < 0 || savedSelectIndex >= _mainTab.Items.Count) ? 0 : savedSelectIndex;
            }
        }

        /// <summary>
        /// SelectionChanged bubbles, so selectors inside a tab's content also raise it here; the
        /// Source check drops those events, and the _lastSelectItem check skips a repeat for the
        /// current tab.
        /// </summary>
        private void OnTabSelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            //只处理TabControl自身的切换，选中项未变化时不处理
            if (e.Source is TabControl == false)
            {
                return;
            }
            if (_mainTab.SelectedItem == _lastSelectItem)
            {
                return;
            }

            // The index is saved before the DiyHeadTabItem cast, and InitLayout reads it back when
            // the page is next built.
            _ownerWindow.WindowConfig.SetSelectedTitle(PageNames.GetPageIndex(PageNames.FuturesDiyPage), _mainTab.SelectedIndex);

            var tab = _mainTab.SelectedItem as DiyHeadTabItem;
            if (tab == null) return;
            // The tab is recorded before the tag checks, so a further event for the same tab
            // returns early even if this one returns below.
            _lastSelectItem = tab;

            object tabTag = tab.Tag;
            if (tabTag == null)
                return;
            bool result;
            // Processing continues only when the tag parses as false: a true tag marks a template
            // tab and is left alone, and a null tag means the layout is already loaded.
            if (!bool.TryParse(tabTag.ToString(), out result) || result)
                return;
            
            // The layout is looked up by the tab's header text, so the header has to equal the
            // saved layout name.
            string jsonStr = _ownerWindow.LayoutConfigInstance.GetLayoutJson(tab.Header.ToString());
            if (string.IsNullOrEmpty(jsonStr))
                return;
            var json = JsonConvert.DeserializeObject<FuturesDiyLayoutJson>(jsonStr);
            tab.InitLayout(json, null, false);
            // Clearing the tag marks the tab as loaded, so later selections stop at the null-tag
            // check instead of building the layout again.
            tab.Tag = null;
        }
    }
}
