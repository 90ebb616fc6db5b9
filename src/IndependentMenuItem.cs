using Hevo.Cbas;
using Hevo.Sdk.ModuleModel;
using Hevo.UI.Controls;
using Hevo.Util;
using Product.Base;
using System;
using System.Windows;
using System.Windows.Controls;
using Ths.Sdk;

namespace Product.FuturePro
{
    /// <summary>
    /// 独立菜单
    /// </summary>
    public class IndependentMenuItem: MenuItem, IDiyMenuItem
    {
        DiyHeadTabItem _tabItem;
        DiyHeadTabControl _tabControl;

        public IndependentMenuItem()
        {
            Header = "弹出为独立窗口";
            Click += OnMenuClick;
        }

        private async void OnMenuClick(object sender, RoutedEventArgs e)
        {
            try
            {
                //不能清理返回
                if (!DiyHeadTabItem.IsCanClearContainers(_tabItem.GetMainPanel()))
                    return;

                // The clone is made and shown before the tab is removed, so the new window exists
                // before the original content is torn down; a failure here skips removal and is
                // only logged.
                MultiScreenWindowMaker.CloneWindow(_tabItem.GetOwnerWindow(), ((_tabItem as HeaderedContentControl).Header).ToString()).Show();

                //清理tabContrl
                _tabControl.Items.Remove(_tabItem);
                // Disposes widgets inside the removed tab so its resources are released.
                HevoWindow.DisposeAllInWidget(_tabItem);

                //上报操作埋点
                CbasControl.SendActionAnywhere(25031, PageNames.FuturesDiyPage,
               CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.NormalDown, null,
                new string[] { "标签页", Header.ToString() });
            }
            catch (Exception ex)
            {
                APMLogger.AddQuoteExceptionAndLocal(ex, "IndependentMenuItem.OnMenuClick", "");
            }
        }

        /// <summary>
        /// Called as the tab's context menu opens; the click handler uses the tab and control
        /// stored here, so it must run before any click.
        /// </summary>
        public void OnNotifyContextMenuOpening(DiyHeadTabControl tabControl, DiyHeadTabItem tabItem)
        {
            _tabControl = tabControl;
            _tabItem = tabItem;
        }
    }
}
