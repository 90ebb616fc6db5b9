/*
 * Shows a bottom bar of index quote controls whose count and securities come from
 * SmallWindowConfig. The constructor builds the right-click menu and adds two initial controls.
 * ReadXMLSetState then grows or shrinks the bar to the configured count and gives each control a
 * security, a name and a two-field layout. If that fails, it falls back to two fixed indices and
 * logs the error. Width changes collapse the controls that do not fit, counting 160 units each and
 * always keeping the first. The menu opens a modal config board, and its SaveData event runs
 * ReadXMLSetState again.
 */
using Flight.BusinessModule;
using Hevo.Interface;
using CefSharp;
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using Hevo.UI;
using Hevo.UI.Controls;
using Flight.Base;
using Hevo.Util;
using Hevo.CompositeControl;
using Ths.Sdk;
using Hevo.Interface.Rpc;
using Product.FuturePro.Util;
using Hevo.Core;
using Hevo.Sdk;
using Hevo.Sdk.FuturePro;
using Hevo.BusinessModule;

namespace Product.FuturePro
{
    /// <summary>
    /// 底部指数
    /// </summary>
    public class BottomPanel : UserControl
    {
        DockPanel _dpMain = new DockPanel()
        {
            LastChildFill = false
        };

        IndexBar _indexBar = new IndexBar();

        IIndexConfig _indexConfig = Hevo.Sdk.FuturePro.SmallWindowConfig.Instance;

        private bool _isShowTrendPopup = true;
        /// <summary>
        /// Setting this also pushes the value to each control present at that moment. Controls
        /// added later are not updated by this setter.
        /// </summary>
        public bool IsShowTrendPopup
        {
            get
            {
                return _isShowTrendPopup;
            }
            set
            {
                _isShowTrendPopup = value;
                for (int i = 0; i < _indexBar.Children.Count; i++)
                {
                    (_indexBar.Children[i] as IndexControl).IsShowTrendPopup = value;
                }
            }
        }

        public BottomPanel()
        {
            this.Padding = new Thickness(10, 0, 10, 0);
            this.Content = _dpMain;

            this.ContextMenu = MakeIndexConfigMenu();//右键菜单
            // Only these two initial controls get the popup flag and IsFuturesSmallWindow.
            // Controls that ReadXMLSetState adds later keep their defaults.
            InitStatusBar(2);
            _dpMain.Children.Add(_indexBar);
            ReadXMLSetState();
            this.SizeChanged += BottomPanel_SizeChanged;//自动隐藏部分指数控件
        }

        void InitStatusBar(int initItemCount)
        {
            // If the config value does not parse, bPopupWatchList stays false.
            bool.TryParse(SmallWindowConfig.Instance.GetValue(Hevo.Sdk.FuturePro.ConfigureKeys.WatchListPopup), out var bPopupWatchList);
            for (int i = 0; i < initItemCount; i++)
            {
                IndexControl item = new IndexControl();
                item.IsShowTrendPopup = bPopupWatchList;
                item.IsFuturesSmallWindow = true;
                _indexBar.Children.Add(item);
            }
        }

        ContextMenu MakeIndexConfigMenu()
        {
            ContextMenu cm = new ContextMenu();
            var miIndexSettable = new MenuItem() { Header = "指数显示设置" };
            miIndexSettable.Click += MeneItemSettable_Click;
            cm.Items.Add(miIndexSettable);
            cm.Width = 180;
            return cm;
        }

        void ReadXMLSetState()
        {
            try
            {
                // This is the difference between the configured group count and the controls
                // present. With 5 configured and 2 present, it is 3, so three controls are added.
                // With 1 configured, it is -1, so the last control is removed.
                var count = Convert.ToInt16(_indexConfig.GetAGoupCount()) - _indexBar.Children.Count;
                if (count > 0)
                {
                    for (int i = 0; i < count; i++)
                    {
                        _indexBar.Children.Add(new IndexControl());
                    }
                }
                else if (count < 0)
                {
                    for (int i = 0; i < Math.Abs(count); i++)
                    {
                        _indexBar.Children.RemoveAt(_indexBar.Children.Count - 1);
                    }
                }                

                for (int i = 0; i < _indexBar.Children.Count; i++)
                {
                    if (_indexBar.Children[i] is IndexControl)
                    {
                        // Config entries are numbered from 1, so child 0 reads entry 1.
                        FromXMLGetDataItem(_indexBar.Children[i] as IndexControl, _indexConfig.GetSecurityInformation(i + 1));
                    }
                }
            }
            catch (Exception ex)
            {
                // Any failure above, including a group count that cannot be converted, resets the
                // bar to exactly two controls with fixed securities.
                _indexBar.Children.Clear();
                for (int i = 0; i < 2; i++)
                {
                    _indexBar.Children.Add(new IndexControl());
                }
                _indexBar.GetItem(0).txtBlockName.Text = Languages.GetCurrentLanguageText(" 沪指");
                (_indexBar.GetItem(0).brief as ISecuritySettable).security = new Security(Markets.ShanghaiIndex, "1A0001");
                _indexBar.GetItem(1).txtBlockName.Text = Languages.GetCurrentLanguageText("同花顺商品");
                (_indexBar.GetItem(1).brief as ISecuritySettable).security = new Security(Markets.CommodityIndex, "850001");
                LogHelper.Quote.LogError("SmallWindow StatusBar Init Error: " + ex.ToString());
            }
        }

        /// <summary>
        /// Sets the control's security and its display name, translated through Languages. It then
        /// gives the brief a layout of 3 columns by 1 row with two fields, latest price and rise
        /// percentage, both right-aligned with the same margins.
        /// </summary>
        void FromXMLGetDataItem(IndexControl item, SecurityInformation secInfor)
        {
            item.ItemSecurity = secInfor.security;
            (item.brief as ISecuritySettable).security = secInfor.security;
            item.ItemSecurityName = secInfor.sName;
            item.txtBlockName.Text = Languages.GetCurrentLanguageText(item.ItemSecurityName);
            (item.brief as ISecuritySettable).security = item.ItemSecurity;
            SecurityFieldAndLayouts fieldAndLayouts = new SecurityFieldAndLayouts();
            fieldAndLayouts.Fields = new List<Field>() { QuoteFields.latest, QuoteFields.rise_percentage };
            fieldAndLayouts.LabelLayout.column_count = 3;
            fieldAndLayouts.LabelLayout.row_count = 1;
            fieldAndLayouts.LabelLayout.label_configs = new List<LabelConfig> { new LabelConfig(double.NaN, false,
                    FieldValueColor.LastValueBackground, FieldValueFormat.LastValueFormat,FieldValueColor.LastValue)
                    { TextAlignment=TextAlignment.Right,margin_th=new Thickness(6,0,4,0)} ,new LabelConfig(double.NaN, false, FieldValueColor.Rise,
                    FieldValueFormat.Rise_Rate,FieldValueColor.LastValue) {TextAlignment=TextAlignment.Right,margin_th=new Thickness(6,0,4,0) }};
            (item.brief as IFieldLayoutsSettable).fields_and_layouts = fieldAndLayouts;
        }

        /// <summary>
        /// This only runs while the panel is visible. A width of 0 or less is treated as 400. For a
        /// width of 500, controls 0, 1 and 2 reach running sums of 160, 320 and 480 and stay
        /// visible, while control 3 reaches 640 and is collapsed.
        /// </summary>
        void BottomPanel_SizeChanged(object sender, System.Windows.SizeChangedEventArgs e)
        {
            if (this.IsVisible)
            {
                double totalW = this.ActualWidth;
                if (totalW <= 0)
                    totalW = 400;
                double sumW = 0;
                var itemW = 160;
                for (int i = 0; i < _indexBar.Children.Count; i++)
                {
                    // 第0个优先展示
                    if (i==0)
                    {
                        (_indexBar.Children[0] as IndexControl).Visibility = Visibility.Visible;
                        sumW += itemW;
                        continue;
                    }

                    sumW += itemW;
                    // The test is strictly less than, so a control whose running sum equals the
                    // width exactly is collapsed.
                    if (sumW < totalW)
                        (_indexBar.Children[i] as IndexControl).Visibility = Visibility.Visible;
                    else
                        (_indexBar.Children[i] as IndexControl).Visibility = Visibility.Collapsed;
                }
            }            
        }

        void MeneItemSettable_Click(object sender, RoutedEventArgs e)
        {
            try
            {
                // The title, button visibility and resize mode are set inside Loaded. The window
                // is owned by the primary layout window and shown modally.
                HevoWindow windowIndexConfigger = new HevoWindow(false, false);                
                windowIndexConfigger.Loaded += (s1, e1) =>
                {
                    windowIndexConfigger.SetTitleContent("底部指数显示设置(小窗)");
                    windowIndexConfigger.MaximizeButton.Visibility = Visibility.Hidden;
                    windowIndexConfigger.MinimizeButton.Visibility = Visibility.Hidden;
                    windowIndexConfigger.ResizeMode = ResizeMode.NoResize;
                    windowIndexConfigger.Title = "底部指数显示设置(小窗)";
                };
                windowIndexConfigger.SizeToContent = SizeToContent.WidthAndHeight;
                windowIndexConfigger.WindowStartupLocation = WindowStartupLocation.CenterScreen;
                windowIndexConfigger.ResizeMode = ResizeMode.NoResize;
                windowIndexConfigger.Owner = LayoutWindowManager.PrimaryWindow;
                QuoteBarConfigBoard qbcBoard = new QuoteBarConfigBoard(_indexConfig, 2)
                { Padding = new Thickness(8) };
                qbcBoard.SaveData += OnSaveData;
                // This static flag is set on the class before the board is shown.
                QuoteBarConfigBoard.BeforeHand_ReSet = true;
                windowIndexConfigger.Content = qbcBoard;
                // ShowDialog blocks until the window closes. Exceptions thrown while building or
                // showing it are caught and ignored.
                windowIndexConfigger.ShowDialog();
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// After the board saves, the bar is rebuilt from the updated config.
        /// </summary>
        void OnSaveData()
        {
            ReadXMLSetState();
        }
    }
}
