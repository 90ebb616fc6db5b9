/*
 * Shows a horizontal strip of index items. Each item pairs a name label with a compact quote
 * widget for one security. IndexBar keeps the items in display order and passes market changes to
 * every item's quote widget. Each IndexControl opens a mini trend popup on hover, closes it when
 * the mouse leaves, and on click switches its window to the quotation page with its security.
 * Items also hide or show their content as quote replay changes state. The owner window ID is read
 * in the constructor, used to subscribe on Loaded, and used again to unsubscribe in Dispose.
 */
using Hevo.Cbas;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Core.Data;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.Sdk.QuoteReplay;
using Hevo.UI;
using Hevo.UI.Controls;
using Ths.Sdk;
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Media.Animation;

namespace Product.FuturePro
{
    public class IndexBar : StackPanel
    {
        public IndexBar()
        {
            Orientation = Orientation.Horizontal;
            Margin = new Thickness(0, 0, 20, 0);
        }
        /// <summary>
        /// Walks Children in order and returns the child at that position cast to IndexControl.
        /// With children [a, b, c], index 1 gives b. A negative or too large index, or a child of
        /// another type, gives null.
        /// </summary>
        public IndexControl GetItem(int index)//按照显示位置顺序获取第index个指标
        {
            int displayIndex = 0;
            foreach (var item in Children)
            {
                if (displayIndex == index)
                    return item as IndexControl;
                displayIndex++;
            }
            return null;
        }
        /// <summary>
        /// 指标条根据市场切换正负值显示颜色
        /// </summary>
        /// <param name="market"></param>
        public void OnMarketChanged(string market)
        {
            // Children that are not IndexControl are skipped, so other elements may sit in the bar
            // without breaking this loop.
            foreach (var item in Children)
            {
                if (item is IndexControl control)
                {
                    control.brief.MarketChanged(market);
                }
            }
        }
    }

    public class IndexControl : WrapPanel, IDisposable
    {
        /// <summary>
        /// When false, hovering shows no trend popup, but leaving still closes any open popup.
        /// </summary>
        public bool IsShowTrendPopup { get; set; } = true;
        public TextBlock txtBlockName;
        /// <summary>
        /// Quote widget built by make_brief. The hover popup takes its security from here, not from
        /// ItemSecurity.
        /// </summary>
        public Widget brief;
        /// <summary>
        /// 指标条对应的标的
        /// </summary>
        public Security ItemSecurity;//指标条对应的标的

        public string ItemSecurityName;

        public bool IsFuturesSmallWindow;

        /// <summary>
        /// Captured once at construction so that subscribing on Loaded and unsubscribing in Dispose
        /// use the same key.
        /// </summary>
        private string _ownWindowId= string.Empty;
        public IndexControl()
        {
            Orientation = Orientation.Horizontal;

            // ItemSecurity is still unassigned here, so the brief starts with the field's default
            // value.
            brief = make_brief(ItemSecurity);
            txtBlockName = make_name_label("");
            MouseEnter += new MouseEventHandler(HandleMouseEnter);//由于switch控件会响应鼠标事件，所以需要不响应标的变化
            MouseLeave += new MouseEventHandler(HandleMouseLeave);
            MouseLeftButtonDown += new MouseButtonEventHandler(HandleMouseDown);

            // The label is added first so the name appears to the left of the quote.
            Children.Add(txtBlockName);
            Children.Add(brief);
            _ownWindowId = this.GetOwnerWindow().ID;
            Loaded += IndexControl_Loaded;
        }


        /// <summary>
        /// The subscription is made on Loaded and is removed only in Dispose.
        /// </summary>
        void IndexControl_Loaded(object sender, RoutedEventArgs e)
        {
            QuoteReplayManager.SubscribeEnterReplayEvent(_ownWindowId, HandleQuoteReplayStatusChangedEvent);
        }

        /// <summary>
        /// Normal and ReplayOverWaittingRequStop collapse both the name and the quote,
        /// ReplayPreview makes them visible, and any other value leaves visibility as it is.
        /// Updates are queued on the application dispatcher, so this handler can run on a non-UI
        /// thread.
        /// </summary>
        void HandleQuoteReplayStatusChangedEvent(int replayBehavior)
        {
            if (replayBehavior == (int)ReplayBehavior.Normal || replayBehavior == (int)ReplayBehavior.ReplayOverWaittingRequStop)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtBlockName.Visibility = Visibility.Collapsed;
                    brief.Visibility = Visibility.Collapsed;
                }));

            }
            if (replayBehavior == (int)ReplayBehavior.ReplayPreview)
            {
                Application.Current.Dispatcher.BeginInvoke(new Action(() =>
                {
                    txtBlockName.Visibility = Visibility.Visible;
                    brief.Visibility= Visibility.Visible;
                }));
            }
        }



        /// <summary>
        /// 制作简要行情，只含最新价、涨跌幅、涨跌额、成交额
        /// </summary>
        /// <param name="security"></param>
        /// <returns></returns>
        public Widget make_brief(Security security)
        {
            var result = ModuleHost.CreateWidget(WidgetKeys.SecurityBrief);

            result.Margin = new Thickness(0, 1, 0, 0);
            result.VerticalAlignment = VerticalAlignment.Bottom;
            result.Background = Brushes.Transparent;
            // The four label configs built below are listed in the same order as these fields:
            // latest, rise amount, rise percentage, transaction amount.
            var tmp = new SecurityFieldAndLayouts()
            {
                Fields = new System.Collections.Generic.List<Field>() //要显示的
                {
                    QuoteFields.latest,         //最新价
                    QuoteFields.rise_amount,    //涨跌
                    QuoteFields.rise_percentage,//涨幅
                    QuoteFields.transaction_amount,//成交额
                }
            };
            tmp.LabelLayout.column_count = 5;
            tmp.LabelLayout.row_count = 1;
            // Only this first label has a left margin of 6; the other three use 4.
            var l1 = new LabelConfig(double.NaN, false, FieldValueColor.StockPriceColor, FieldValueFormat.Number2, FieldValueColor.StockStateColor, false)
            {
                margin_th = new Thickness(6, 0, 4, 0)
            };//最新价
            var l2 = new LabelConfig(double.NaN, false, FieldValueColor.StockRiseColor, FieldValueFormat.StockPriceArrowFluctuation, FieldValueColor.StockStateColor, false)
            {
                margin_th = new Thickness(4, 0, 4, 0)
            };//涨跌额
            var l3 = new LabelConfig(double.NaN, false, FieldValueColor.StockRiseColor, FieldValueFormat.StockRisePercentage2, FieldValueColor.StockStateColor, false)
            {
                margin_th = new Thickness(4, 0, 4, 0)
            };//涨跌幅
            var l4 = new LabelConfig(double.NaN, false, FieldValueColor.StockTransColor, FieldValueFormat.StockTransAmount, FieldValueColor.StockStateColor, false)
            {
                margin_th = new Thickness(4, 0, 4, 0)
            };//成交额
            tmp.LabelLayout.label_configs = new System.Collections.Generic.List<LabelConfig>() { l1, l2, l3, l4 };
            (result as IFieldLayoutsSettable).fields_and_layouts = tmp;
            (result as ISecuritySettable).security = security;
            return result;
        }

        /// <summary>
        /// 制作显示名字的txtblock
        /// </summary>
        /// <param name="content"></param>
        /// <returns></returns>
        public TextBlock make_name_label(string content)
        {
            var tmp = new TextBlock()
            {
                Margin = new Thickness(20, 1, 0, 0)
            };
            var nametext = content;
            // Every semicolon is removed, for example "AB;C" becomes "ABC". Content must not be
            // null, since Contains is called on it.
            if (nametext.Contains(";"))
            {
                nametext = nametext.Replace(";", "");
            }
            tmp.Text = nametext;
            // The foreground comes from a brush resource key rather than a fixed colour.
            TextBlockExtension.SetForegroundKey(tmp, BrushKeys.SecurityName); ;
            return tmp;
        }
        /// <summary>
        /// 响应鼠标离开
        /// </summary>
        /// <param name="senfer"></param>
        /// <param name="e"></param>
        private void HandleMouseLeave(object senfer, MouseEventArgs e)
        {
            // Runs even when IsShowTrendPopup is false, closing whatever popup the shared manager
            // has open.
            MiniTrendWindowPopupManager.Instance.ClosePopup();
        }
        private void HandleMouseEnter(object senfer, MouseEventArgs e)
        {
            if (!IsShowTrendPopup)
            {
                return;
            }

            if (brief is ISecuritySettable settable)
            {
                if (IsFuturesSmallWindow)
                {
                    // The popup is anchored to the sender, which is this control, because the
                    // handler is attached to its own MouseEnter.
                    MiniTrendWindowPopupManager.Instance.ShowPopUpWindow(settable.security, senfer as FrameworkElement, MiniTrendWindowPopupManager.PopupStyle.FiveDay);
                }
                else
                {
                    MiniTrendWindowPopupManager.Instance.ShowPopUpWindow(settable.security, senfer as FrameworkElement, MiniTrendWindowPopupManager.PopupStyle.Minute);
                }

            }
        }
        /// <summary>
        /// 响应鼠标点击
        /// </summary>
        /// <param name="senfer"></param>
        /// <param name="e"></param>
        private void HandleMouseDown(object senfer, MouseButtonEventArgs e)
        {
            // Navigation runs before the click is reported, and the report carries the label text.
            GoToPageBySecurity(ItemSecurity);
            CbasControl.SendActionAnywhere(25043, PageNames.GlobalPage, CbasKeyInput.NoneKey, CbasMouseInput.LeftButtonDown, CbasBurying.HandPick, null, txtBlockName.Text);
        }

        /// <summary>
        /// 跳转到新窗口
        /// </summary>
        /// <param name="sec"></param>
        private void GoToPageBySecurity(Security sec)
        {
            var new_security = sec;
            // A null or bad security does nothing at all, not even the page switch.
            if (!Security.IsNullOrBad(new_security))
            {
                var args = new KeyboardElfResultCastArgs()
                {
                    NewSecurity = new_security!,
                    FromType = WhereFromType.AllPages
                };

                var win = this.GetOwnerWindow();

                // The page switch comes first, so the quotation page is active when the cast
                // command runs in this window and delivers the new security to its listeners.
                win.MainWidget.GotoPage(PageNames.QuotationPage);
                ConsoleCommands.keyboard_elf_result_cast.ExecuteCommand(args, win);

            }
        }
        public void Dispose()
        {
            // Without this call the handler stays registered with QuoteReplayManager under the
            // window ID.
            QuoteReplayManager.UnsubscribeEnterReplayEvent(_ownWindowId, HandleQuoteReplayStatusChangedEvent);
        }
    }
}
