/*
 * Shows a row of four capital-flow panels fed by an XML file from the info server. While the title
 * is visible, a one-minute timer and one immediate call request the file; hiding the title drops
 * the timer. Replies are moved onto the dispatcher when they arrive on a background thread, then
 * the XML records are sent by type code to the matching panel. Each panel shows its values divided
 * by 100,000,000 with two decimals.
 */
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.CompositeControl;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using System;
using System.Timers;
using Timer = System.Timers.Timer;
using System.Windows;
using System.Windows.Controls;
using System.Xml;
using Ths.Sdk;


namespace Product.FuturePro
{
    class china_hk_connect_title : WidgetLayout
    {

        /// <summary>
        /// Replaced on each start and set to null on stop. Requests already in flight still
        /// complete and update the panels.
        /// </summary>
        private Timer sub_timer;
        private sub_item_info_control sh_hk = new sub_item_info_control("Product.ShanghaiStockExchange2") { Width = 220 };
        private sub_item_info_control sz_hk = new sub_item_info_control("Product.ShenStockExchange2") { Width = 220 };
        private sub_item_info_control hk_sh = new sub_item_info_control("Product.HkExchangeShanghai2") { Width = 220 };
        private sub_item_info_control hk_sz = new sub_item_info_control("Product.HkExchangeShen2") { Width = 220 };


        /// <summary>
        /// Sends no request itself; polling begins when IsVisibleChanged reports the title as
        /// shown.
        /// </summary>
        public china_hk_connect_title()
        {

            Border bo = new Border
            {
                BorderThickness = new Thickness(0, 0, 0, 0)
            };
            bo.SetBorderBrushKey(BrushKeys.L2);

            // LastChildFill is off, so the four fixed-width panels line up from the left and none
            // stretches.
            DockPanel main_dock = new DockPanel { LastChildFill = false };

            main_dock.Children.Add(sh_hk);
            main_dock.Children.Add(sz_hk);
            main_dock.Children.Add(hk_sh);
            main_dock.Children.Add(hk_sz);


            main_dock.SetBackgroundKey(BrushKeys.F1);
            bo.Child = main_dock;
            base.Child = bo;
            this.IsVisibleChanged += TittleVisibleChanged;
        }
        /// <summary>
        /// Visibility drives the polling, so a hidden title makes no requests.
        /// </summary>
        private void TittleVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)e.NewValue)
            {
                start_data_service();
            }
            else
            {
                stop_data_service();
            }
        }

        /// <summary>
        /// The first child of each /result/record node holds its type code. Codes sh, hk, sz and sg
        /// go to sh_hk, hk_sh, sz_hk and hk_sz, and other codes are ignored. Any exception, from
        /// bad XML or a record missing an expected part, is swallowed, and panels not yet updated
        /// keep their previous text.
        /// </summary>
        public void handleUIdata(InfoServerFileReplyData reply_data)
        {
            try
            {
                string data_str = reply_data.data;
                XmlDocument doc = new XmlDocument();
                doc.LoadXml(data_str);
                string sURI = "/result/record";
                foreach (XmlNode node in doc.SelectNodes(sURI))
                {
                    string type = node.FirstChild.InnerText;
                    if (type == "sh")
                    {
                        sh_hk.update(node);
                    }
                    else if (type == "hk")
                    {
                        hk_sh.update(node);
                    }
                    else if (type == "sz")
                    {
                        sz_hk.update(node);
                    }
                    else if (type == "sg")
                    {
                        hk_sz.update(node);
                    }

                }
            }
            catch (Exception)
            {
            }
        }
        private void handle_request_data(DataResponseV2 rsp_v2)
        {
            rsp_v2.requestInfo = "hk_connect";

            var reply_data = new InfoServerFileReplyData(rsp_v2);
            try
            {
                // The timer's Elapsed event runs on a thread-pool thread, which is a background
                // thread. The await in RequestXml then resumes on a pool thread, so the UI update
                // goes through Dispatcher.Invoke. A call started on the UI thread resumes there
                // and updates directly.
                if (System.Threading.Thread.CurrentThread.IsBackground)
                {
                    Dispatcher.Invoke(new Action<InfoServerFileReplyData>(handleUIdata), new object[] { reply_data });
                }
                else
                {
                    handleUIdata(reply_data);
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Stops any existing timer first, so repeated starts do not leave two running. Setting
        /// Enabled starts the timer, and Stop then Start restarts it. The final RequestXml fills
        /// the panels at once instead of after the first 60-second interval.
        /// </summary>
        public override void start_data_service()
        {
            if (sub_timer != null)
            {
                sub_timer.Stop();
                sub_timer = null;
            }
            sub_timer = new Timer(60000);
            sub_timer.Elapsed += (sender, e) =>
            {
                RequestXml();
            };
            sub_timer.AutoReset = true;
            sub_timer.Enabled = true;
            sub_timer.Stop();
            sub_timer.Start();
            RequestXml();
        }
        /// <summary>
        /// Declared async void, so neither start_data_service nor the timer waits for the request
        /// to finish.
        /// </summary>
        public async void RequestXml()
        {
            var rsp_v2 = await DataCenterWrap.RequestInfoServerFileV2("/zx/shhk.xml");
            handle_request_data(rsp_v2);
        }

        public override void stop_data_service()
        {
            if (sub_timer != null)
            {
                sub_timer.Stop();
                sub_timer = null;
            }
        }
    }



    /// <summary>
    /// One bordered panel: a themed title over a two-row grid. The first row holds three captions
    /// and the second holds the three values, each starting as --.
    /// </summary>
    class sub_item_info_control : UserControl
    {

        private Hevo.UI.Controls.TextLabel flow_in_capital = new Hevo.UI.Controls.TextLabel { Text = "--",HorizontalContentAlignment = HorizontalAlignment.Left, Padding=new Thickness(6,0,0,0)};
        private Hevo.UI.Controls.TextLabel today_remain_capital = new Hevo.UI.Controls.TextLabel { Text = "--", HorizontalContentAlignment = HorizontalAlignment.Left, Padding = new Thickness(0), };
        private Hevo.UI.Controls.TextLabel total_capital = new Hevo.UI.Controls.TextLabel { Text = "--", HorizontalContentAlignment = HorizontalAlignment.Left, Padding = new Thickness(0) };


        private Label title = new Label { VerticalContentAlignment = VerticalAlignment.Center, Padding = new Thickness(6, 0, 0, 0) };
        public sub_item_info_control(string nameKey)
        {
            Border bo = new Border { Margin = new Thickness(24, 12, 0, 12), BorderThickness = new Thickness(1) };
            bo.SetBorderBrushKey(BrushKeys.L2);

            DockPanel main_dock = new DockPanel();
            bo.Child = main_dock;

            main_dock.Children.Add(title);
            title.SetFontSizeKey(FontKeys.Smaller);
            title.SetUIText(nameKey);
            DockPanel.SetDock(title, Dock.Top);
            title.SetBackgroundKey(BrushKeys.F3);

            Grid grid = new Grid { Height = 52 };
            grid.set_grid_column_row(3, 2, true);

            Label label1 = new Label { Padding = new Thickness(6, 3, 0, 0) };
            label1.SetUIText("Product.InflowOftheDay");
            grid.Children.Add(label1);
            // Only the caption column gets a fixed 80-pixel width; the other two keep what
            // set_grid_column_row gave them.
            grid.ColumnDefinitions[0].Width = new GridLength(80, GridUnitType.Pixel);

            Label label2 = new Label { Padding = new Thickness(0, 3, 0, 0) };
            label2.SetUIText("Product.Remain");
            grid.Children.Add(label2);
            Grid.SetColumn(label2, 1);

            Label label3 = new Label { Padding = new Thickness(0, 3, 0, 0) };
            label3.SetUIText("Product.AccumulativeUse");
            Grid.SetColumn(label3, 2);
            grid.Children.Add(label3);


            grid.Children.Add(flow_in_capital);
            Grid.SetRow(flow_in_capital, 1);
            grid.Children.Add(today_remain_capital);
            Grid.SetRow(today_remain_capital, 1);
            Grid.SetColumn(today_remain_capital, 1);
            grid.Children.Add(total_capital);
            Grid.SetRow(total_capital, 1);
            Grid.SetColumn(total_capital, 2);

            main_dock.Children.Add(grid);

            DockPanel.SetDock(grid, Dock.Top);


            label1.SetFontSizeKey(FontKeys.Smaller);
            label2.SetFontSizeKey(FontKeys.Smaller);
            label3.SetFontSizeKey(FontKeys.Smaller);
            flow_in_capital.SetFontSizeKey(FontKeys.Smaller);
            today_remain_capital.SetFontSizeKey(FontKeys.Smaller);
            total_capital.SetFontSizeKey(FontKeys.Smaller);


            flow_in_capital.SetForegroundKey(BrushKeys.DataFieldValue);
            today_remain_capital.SetForegroundKey(BrushKeys.DataFieldValue);
            total_capital.SetForegroundKey(BrushKeys.DataFieldValue);

            Content = bo;
        }
        /// <summary>
        /// Looks only at child elements named item and matches each id attribute to one of the
        /// three value labels; unknown ids are skipped. An item without an id attribute throws, and
        /// the caller's catch absorbs it, which skips the remaining records of that reply.
        /// </summary>
        public void update(XmlNode record)
        {
            foreach (XmlNode item in record)
            {
                if (item.Name == "item")
                {

                    string code = item.Attributes["id"].Value;
                    if (code.CompareTo("290") == 0)
                    {
                        today_remain_capital.Text = get_number(item.InnerText);
                    }
                    else if (code.CompareTo("920360") == 0)
                    {
                        flow_in_capital.Text = get_number(item.InnerText);
                    }
                    else if (code.CompareTo("3446") == 0)
                    {
                        total_capital.Text = get_number(item.InnerText);
                    }

                }


            }

        }
        /// <summary>
        /// Text that does not parse as a number gives --. Otherwise the magnitude is divided by
        /// 100,000,000 and formatted with two decimals, then the sign is put back: -250000000
        /// becomes -2.50 and 123456789 becomes 1.23.
        /// </summary>
        private string get_number(string data)
        {
            double record_number = 0;
            string return_number = "--";

            if (!Double.TryParse(data, out record_number))
            {
                return return_number;
            }

            bool is_positive = true;
            if (record_number < 0)
            {
                record_number = Math.Abs(record_number);
                is_positive = false;
            }
            return_number = (record_number / 100000000).ToString("F2");
            if (!is_positive)
            {
                return_number = "-" + return_number;
            }
            return return_number;
        }
    }
}
