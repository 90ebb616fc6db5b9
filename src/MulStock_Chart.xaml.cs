/*
 * Builds a page that stacks a toolbar above a grid of charts in a DockPanel and keeps the two in
 * step. Input comes from several sources: the owner window, the toolbar, the keyboard elf command
 * and hotkey delegates. Each is routed into the chart group's period, grid size, indicator and
 * security setters, and the toolbar's period and combo boxes are updated to match. Window and
 * toolbar subscriptions are attached once, by whichever of PreviewLoaded or MultipleContractLoaded
 * runs first, through a shared flag. Visibility changes restore focus and the right-module state,
 * and on the first change they sync the main-indicator combo.
 */
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.UI;
using Product.FuturePro;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Xml.Linq;
using Hevo.Util;
using Hevo.Sdk.ModuleModel;
using Hevo.BusinessModule;

namespace Product.FuturePro
{
    public class MultiStockScreenPage : Border, IPreviewloaded, IMultipleContractLoaded, IHotKeyboardGlobal
    {
        private readonly LayoutWindow _ownerWindow;
        private Widget control;
        private MultiStockScreenPageBar bar;
        /// <summary>
        /// Shared by PreviewLoaded and MultipleContractLoaded, so only the first of them to run
        /// calls BindEventHandler for this instance.
        /// </summary>
        private bool IsLoadedHandled = false;

        /// <summary>
        /// The constructor adds PreviewKeyDownHandler and KeyDownHandler to these delegates;
        /// whoever raises hotkeys invokes them.
        /// </summary>
        public Action<HotkeyEnum, object, System.Windows.Input.KeyEventArgs> PreviewKeyDownAction { get; set; }
        public Action<HotkeyEnum, object, System.Windows.Input.KeyEventArgs> KeyDownAction { get; set; }

        /// <summary>
        ///  是否是第一次显示
        /// </summary>
        private bool IsFirstVisible { get; set; } = true;


        public MultiStockScreenPage(LayoutWindow ownerWindow, bool hideReturnButton = false)
        {
            _ownerWindow = ownerWindow;

            // The bar is added before the chart control, so the control is the DockPanel's last
            // child and takes the space left below the bar while LastChildFill stays at its
            // default.
            DockPanel dp = new DockPanel();
            this.Child = dp;
            // The field is typed as Widget, but later code casts it to MultiStockChartGroup,
            // IMultiStockChartGroup and IChangeCodeNotify, so the instance must implement all of
            // them.
            control = new MultiStockChartGroup(_ownerWindow);
            (control as MultiStockChartGroup).PeriodChangedEvent += MultiStockScreenPage_PeriodChangedEvent;
            bar = new MultiStockScreenPageBar(hideReturnButton, _ownerWindow);
            dp.Children.Add(bar);
            DockPanel.SetDock(bar, Dock.Top);
            dp.Children.Add(control);
            DockPanel.SetDock(control, Dock.Top);


            //监听键盘精灵的变码
            ConsoleCommands.keyboard_elf_result_cast.GetCommandBinding(_ownerWindow).Executed += new System.Windows.Input.ExecutedRoutedEventHandler(change_selected_code);
            this.IsVisibleChanged += HandleIsVisibleChanged;
            // Hooks the process-message sender only when the page is already visible as it loads.
            this.Loaded += (sender, e) => { if (this.IsVisible) (control as IChangeCodeNotify).SendProcessMessage += FutureOrderHelper.SendFutureProcessStrMessage; };
            // Checking the box shows the chart group's right module and reports a page action with
            // a fixed id and two label strings; unchecking only hides the module.
            bar.m_check_box.Checked += (sender, e) =>
            {
                (control as IMultiStockChartGroup).ShowRightModule = true;
                CbasControl.SendActionInPage(25065, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, new string[] { "显示盘口", "多品种同列" });
            };
            bar.m_check_box.Unchecked += (sender, e) =>
           {
               (control as IMultiStockChartGroup).ShowRightModule = false;
           };
            PreviewKeyDownAction += PreviewKeyDownHandler;
            KeyDownAction += KeyDownHandler;
        }

        /// <summary>
        /// 个股周期变化的时候，更新工具栏的周期显示
        /// </summary>
        /// <param name="periodName"></param>
        private void MultiStockScreenPage_PeriodChangedEvent(string periodName, int periodID)
        {
            // Trend is matched directly; other names are looked up in Helpers.GetShowPeriods(true)
            // and the first name match wins. If no name matches, the bar keeps its current period.
            if (periodName == Periods.trend.name)
            {
                bar.SetPeriod(Periods.trend);
            }
            else {
                foreach (Period item in Helpers.GetShowPeriods(true))
                {
                    if (item.name == periodName)
                    {
                        bar.SetPeriod(item);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Subscribes to toolbar and owner-window events; PreviewLoaded and MultipleContractLoaded
        /// guard it so it runs at most once per page.
        /// </summary>
        void BindEventHandler()
        {
            var window = _ownerWindow as LayoutWindow;
            if (window != null)
            {
                // A layout change from the toolbar stores the counts on the bar, resizes the grid
                // and reloads securities. It then reports the chart count, for example row 2 and
                // col 3 give the label "6图".
                bar.layoutchanged += (sender2, e2) =>
                 {
                     if (e2 is MutiStockCountChangeArgs)
                     {
                         MutiStockCountChangeArgs e1 = e2 as MutiStockCountChangeArgs;

                         bar.row_count = e1.row;
                         bar.col_count = e1.col;

                         (control as IMultiStockChartGroup).SetColumnRow(e1.row, e1.col);
                         (control as IMultiStockChartGroup).UpdateSecurities();

                         CbasControl.SendActionInPage(25074, Hevo.Cbas.CbasKeyInput.NoneKey, Hevo.Cbas.CbasMouseInput.LeftButtonDown, new string[] { (e1.row * e1.col).ToString() + "图", "多品种同列" });
                     }
                 };
                //主页传值
                window.LastSecuritiesChanged += (sender2, e2) =>
                {
                    if (e2 is LastSecuritiesArgs)
                    {
                        LastSecuritiesArgs e1 = e2 as LastSecuritiesArgs;
                        bar.set_name(e1.block_id.name);
                        (control as IMultiStockChartGroup).SetLastSecurities(new List<Security>(e1.lastSecurities), e1.CurrentSecurity);
                    }
                };
                // Period changes from the window and from the toolbar both go through
                // change_period.
                window.MultiStockPeriodChanged += change_period;

                bar.MultiStockPeriodChanged += change_period;

                // Unlike the toolbar's layoutchanged handler, a count change from the window only
                // resizes the grid. It does not call UpdateSecurities or report an action.
                window.MultiStockCountChanged += (sender2, e2) =>
                {
                    if (e2 is MutiStockCountChangeArgs)
                    {
                        MutiStockCountChangeArgs e1 = e2 as MutiStockCountChangeArgs;

                        bar.row_count = e1.row;
                        bar.col_count = e1.col;

                        (control as IMultiStockChartGroup).SetColumnRow(e1.row, e1.col);
                    }
                };

                // Each time the chart group becomes visible, it is made focusable and given focus.
                control.IsVisibleChanged += (sender, e) =>
                 {
                     if ((bool)e.NewValue)
                     {
                         control.Focusable = true;
                         control.Focus();
                     }
                 };
            }
        }

        /// <summary>
        /// Focus is taken only once the page is loaded. On every show, the right module follows the
        /// checkbox, and a null IsChecked counts as unchecked.
        /// </summary>
        void HandleIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue && this.IsLoaded)
            {
                control.Focusable = true;
                control.Focus();
            }
            if ((bool)e.NewValue)
            {
                (control as IMultiStockChartGroup).ShowRightModule = bar.m_check_box.IsChecked == true;
            }

            // This runs on the first visibility change in either direction, then the flag is
            // cleared.
            if (IsFirstVisible)
            {
                string pack_name = (control as IMultiStockChartGroup).CandleMainIndicator;
                if (!string.IsNullOrEmpty(pack_name))
                {
                    // The combo items are cast to ComboBoxItem and compared by their Content text.
                    // The loop does not break, so the last matching item stays selected.
                    foreach (object item in bar.IndexSetCombox.Items)
                    {
                        if ((item as ComboBoxItem).Content.ToString() == pack_name)
                        {
                            bar.IndexSetCombox.SelectedItem = item as ComboBoxItem;
                        }
                    }
                }
                IsFirstVisible = false;
            }
        }
        /// <summary>
        /// The SwitchCycle hotkey moves to the next period and then returns focus to the chart.
        /// </summary>
        public void PreviewKeyDownHandler(HotkeyEnum hotkeyEnum, object obj, System.Windows.Input.KeyEventArgs e)
        {
            if (hotkeyEnum == HotkeyEnum.SwitchCycle)
            {
                change_to_next_period();

                (control as MultiStockChartGroup).SetChartFocus();
            }
        }


        /// <summary>
        /// The Trend hotkey toggles between trend and day: trend becomes day, and any other period
        /// becomes trend. The bar and chart group are both set to the result.
        /// </summary>
        public void KeyDownHandler(HotkeyEnum hotkeyEnum, object obj, System.Windows.Input.KeyEventArgs e)
        {
            if (hotkeyEnum == HotkeyEnum.Trend)
            {
                Period period = Periods.trend;
                if ((control as IMultiStockChartGroup).CurPeriod == Periods.trend)
                {
                    period = Periods.day;
                }
                else
                {
                    period = Periods.trend;
                }
                bar.SetPeriod(period);
                (control as IMultiStockChartGroup).CurPeriod = period;

                (control as MultiStockChartGroup).SetChartFocus();
            }
            else if (hotkeyEnum == HotkeyEnum.MultiStock2)
            {
                // MultiStock2, 3 and 4 each set a square grid of N rows by N columns, reload
                // securities and pass the hotkey on to HotKeyManager.
                int rown_col = 2;
                bar.row_count = rown_col;
                bar.col_count = rown_col;

                (control as IMultiStockChartGroup).SetColumnRow(rown_col, rown_col);
                (control as IMultiStockChartGroup).UpdateSecurities();

                HotKeyManager.SendAction(hotkeyEnum);
            }
            else if (hotkeyEnum == HotkeyEnum.MultiStock3)
            {
                int rown_col = 3;
                bar.row_count = rown_col;
                bar.col_count = rown_col;

                (control as IMultiStockChartGroup).SetColumnRow(rown_col, rown_col);
                (control as IMultiStockChartGroup).UpdateSecurities();

                HotKeyManager.SendAction(hotkeyEnum);
            }
            else if (hotkeyEnum == HotkeyEnum.MultiStock4)
            {
                int rown_col = 4;
                bar.row_count = rown_col;
                bar.col_count = rown_col;

                (control as IMultiStockChartGroup).SetColumnRow(rown_col, rown_col);
                (control as IMultiStockChartGroup).UpdateSecurities();

                HotKeyManager.SendAction(hotkeyEnum);
            }
        }

        /// <summary>
        /// Does nothing while the chart is on trend.
        /// </summary>
        public void change_to_next_period()
        {
            if ((control as IMultiStockChartGroup).CurPeriod == Periods.trend)
                return;

            bool find_cur_period = false;
            Period to_change_period = Periods.day;
            // The list is sorted, gets trend at the front if it is missing and has tick removed.
            // The loop then takes the first period after the current one, skipping
            // candle_financial. For example, with trend, A, candle_financial, B and current A, the
            // result is B. If the current period is last or not in the list, the result stays day.
            List<Period> periods_list = Helpers.GetShowPeriods(true);
            periods_list = Helpers.SortListPeriod(periods_list);
            if (periods_list.IndexOf(Periods.trend) < 0)
            {
                periods_list.Insert(0, Periods.trend);
            }
            if (periods_list.Contains(Periods.tick)) periods_list.Remove(Periods.tick);
            foreach (Period item in periods_list)
            {
                if (item != Periods.tick)
                {
                    if (find_cur_period && item != Periods.candle_financial)
                    {
                        to_change_period = item;
                        find_cur_period = false;
                        break;
                    }

                    if ((control as IMultiStockChartGroup).CurPeriod == item)
                        find_cur_period = true;
                }
            }

            bar.SetPeriod(to_change_period);
            (control as IMultiStockChartGroup).CurPeriod = to_change_period;
        }

        /// <summary>
        /// Ignored while the page is hidden. Otherwise the security chosen in the keyboard elf is
        /// passed to the chart group.
        /// </summary>
        public void change_selected_code(object sender, System.Windows.Input.ExecutedRoutedEventArgs e)
        {
            if (!this.IsVisible)
                return;
            KeyboardElfResultCastArgs args = e.Parameter as KeyboardElfResultCastArgs;
            (control as IMultiStockChartGroup).ChangeSelectedCode(args.new_security);
        }



        //改变周期，来自多品种周期菜单
        public void change_period(object o, EventArgs e)
        {
            // Handles two argument types. MutiStockPeriodChangeArgs sets the period and the main
            // indicator. MutipleContractPeriodChangedArgs sets the period and the attached-figure
            // indicator. Other types skip both branches.
            if (e is MutiStockPeriodChangeArgs)
            {
                MutiStockPeriodChangeArgs e1 = e as MutiStockPeriodChangeArgs;

                bar.SetPeriod(e1.period);
                (control as IMultiStockChartGroup).CurPeriod = e1.period;
                // For a non-trend period with no pack name, the chart's current main indicator is
                // written back into the args, so the combo is resynced to it below.
                if (e1.period != Periods.trend && string.IsNullOrEmpty(e1.cur_show_pack_name))
                {
                    e1.cur_show_pack_name = (control as IMultiStockChartGroup).CandleMainIndicator;
                }
                if (!string.IsNullOrEmpty(e1.cur_show_pack_name))
                {
                    (control as IMultiStockChartGroup).CandleMainIndicator = e1.cur_show_pack_name;

                    foreach (object item in bar.IndexSetCombox.Items)
                    {
                        if ((item as ComboBoxItem).Content.ToString() == e1.cur_show_pack_name)
                        {
                            bar.IndexSetCombox.SelectedItem = item as ComboBoxItem;
                        }
                    }
                }
            }
            else if (e is MutipleContractPeriodChangedArgs)
            {
                // The bar always shows the new period. The chart's period and deputy indicator
                // change only when CurrentShowPackName is non-empty.
                MutipleContractPeriodChangedArgs e1 = e as MutipleContractPeriodChangedArgs;
                bar.SetPeriod(e1.Period);
                if (!string.IsNullOrEmpty(e1.CurrentShowPackName))
                {
                    (control as IMultiStockChartGroup).CurPeriod = e1.Period;
                    (control as IMultiStockChartGroup).CandleDeputyIndicator = e1.CurrentShowPackName;

                    foreach (object item in bar.AttachedFigureIndicators.Items)
                    {
                        if ((item as ComboBoxItem).Content.ToString() == e1.CurrentShowPackName)
                        {
                            bar.AttachedFigureIndicators.SelectedItem = item as ComboBoxItem;
                        }
                    }
                }
            }

            ((UIElement)control).Focus();
        }

        #region IPreviewloaded
        /// <summary>
        /// Binds the page's event handlers the first time a preview load is signalled.
        /// </summary>
        public void PreviewLoaded()
        {
            if (IsLoadedHandled)
            {
                return;
            }
            IsLoadedHandled = true;
            BindEventHandler();
        }
        #endregion


        #region IMultipleContractLoaded
        /// <summary>
        /// Binds the page's event handlers the first time a multiple-contract load is signalled,
        /// unless PreviewLoaded has already done so.
        /// </summary>
        public void MultipleContractLoaded()
        {
            if (this.IsLoadedHandled)
            {
                return;
            }
            IsLoadedHandled = true;
            BindEventHandler();
        }
        #endregion
    }
}
