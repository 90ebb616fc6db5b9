/*
 * Holds several full-page views in one grid and shows one of them at a time, chosen by PageName.
 * The first request for a name constructs the matching page and caches it. Later requests reuse
 * the cached instance, so switching back returns to a page in the state it was left in.
 */
using Hevo.Sdk;
using System;
using System.Collections.Generic;
using System.Windows.Controls;

namespace Product.FuturePro
{
    /// <summary>
    /// 展开页面容器
    /// </summary>
    public class ExpandPage : UserControl,SetExpandPage
    {
        private string _PageName = string.Empty;
        /// <summary>
        /// Maps a page name to the page built for it; each entry is also a child of MainGrid.
        /// </summary>
        private Dictionary<string, UserControl> Pages = new Dictionary<string, UserControl>();
        Grid MainGrid = new Grid();
        public ExpandPage()
        {
            Content = MainGrid;
        }

        public string PageName
        {
            get { return _PageName; }
            // Setting the name builds the page if needed, then walks every grid child and makes
            // only the cached page for this name Visible. The others are set to Hidden, so they
            // are not drawn but keep their layout space and state.
            set
            {
                _PageName = value;
                UserControl tempPage = null;
                //判断是否含有对应key 内容存放于Dictionary数据结构中
                if (!Pages.TryGetValue(value, out tempPage))
                {
                    // Only these five names produce a page; the name is compared with Equals
                    // against the PageNames constants.
                    if (value.Equals(PageNames.NewThreeBoardPage))
                    {
                        tempPage = new NewThreeBoardPage();
                    }
                    else if (value.Equals(PageNames.FuturesPage))
                    {
                        tempPage = new FuturesPage();
                    }
                    else if (value.Equals(PageNames.ShangHaiGoldPage))
                    {
                        tempPage = new ShangHaiGoldPage();
                    }
                    else if (value.Equals(PageNames.BondsPage))
                    {
                        tempPage = new BondsPage();
                    }
                    else if (value.Equals(PageNames.ForeignExchangePage))
                    {
                        tempPage = new ForeignExchangePage();
                    }
                    Pages.Add(value, tempPage);
                    MainGrid.Children.Add(Pages[value]);
                }
                foreach (var item in MainGrid.Children)
                {
                    UserControl temp = item as UserControl;
                    if (temp != null)
                    {
                        if (temp == Pages[value])
                        {
                            temp.Visibility = System.Windows.Visibility.Visible;
                        }
                        else
                        {
                            temp.Visibility = System.Windows.Visibility.Hidden;
                        }
                    }
                }
            }
        }
    }
}
