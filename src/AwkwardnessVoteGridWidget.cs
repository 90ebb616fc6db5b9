/*
 * Shows, in a grid, up to ten stock holdings of the security set on the widget. The holdings are
 * fetched as JSON over HTTP, then each is looked up in the data center for its name, display code
 * and market. Setting the security, or the widget becoming visible, starts
 * do_request_security_and_fill_grid. That method clears the shared data_table, cuts the response
 * into holdings, ranks them, adds one row per holding keyed by its raw code, and fills each row as
 * its query returns. A request counter lets only the latest request write results or swap in the
 * no-data message. Header clicks re-sort the numeric columns into a copy of the table, and a row
 * double-click opens the quotation page for that stock.
 */
using Flight.API;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Media;
using Hevo.Sdk.ModuleModel;

namespace Product.FuturePro
{
    /// <summary>
    /// Content is either the grid or txt_content: change_grid_content swaps in the message, and
    /// each new request swaps the grid back.
    /// </summary>
    internal class AwkwardnessVoteGridWidget : UserControl, ISecuritySettable, IGroupable
    {
        /// <summary>
        /// Column names double as header texts, because column_style_customization binds and labels
        /// each column by its name. m_str_gpmc and m_str_gpdm hold the visible name and code, and
        /// m_str_qqdm holds the hidden code used to build a Security.
        /// </summary>
        private const String m_str_gpmc = "股票名称";
        private const String m_str_gpdm = "股票代码";
        private const String m_str_cyl = "持有量(万股)";
        private const String m_str_sz = "市值(万元)";
        private const String m_str_zjz = "占净值%";
        private const String m_str_qqdm = "请求代码";
        private DataGrid dg = new DataGrid();
        private DataTable data_table = new DataTable();
        private TextBlock txt_content = new TextBlock();
        /// <summary>
        /// Incremented at the start of every request. A request whose captured copy no longer
        /// matches after an await has been superseded, and it stops without touching the grid.
        /// </summary>
        private int m_request_version = 0;
        public Security _security = Security.BadSecurity;
        /// <summary>
        /// Sort state per numeric column: "N" unsorted, "D" descending, "A" ascending.
        /// sort_datatable leaves at most one entry that is not "N".
        /// </summary>
        private Dictionary<String, String> dic_sort = new Dictionary<String, String>() { { m_str_cyl, "N" }, { m_str_sz, "N" }, { m_str_zjz, "N" } };
        public AwkwardnessVoteGridWidget()
        {
            this.CastGroup = WidgetGroups.InLayout;
            this.Content = dg;
            this.SetBackgroundKey("DataGrid.Static.Background");
            this.IsVisibleChanged += new DependencyPropertyChangedEventHandler((s, e) =>
            {
                if (this.IsVisible)
                {
                    // Fresh data arrives ranked by the net-value percentage, highest first, so
                    // that column is marked "D" and its first header click sorts ascending.
                    dic_sort[m_str_zjz] = "D";
                    do_request_security_and_fill_grid();
                    // Rebinding to data_table drops any sorted copy that a header click had bound.
                    dg.ItemsSource = data_table.DefaultView;
                }
            });
            // Column order matters: go_to_quotation_page reads the name from column 0, which is
            // the first column added here.
            data_table.Columns.Add(m_str_gpmc);
            data_table.Columns.Add(m_str_gpdm);
            data_table.Columns.Add(m_str_cyl);
            data_table.Columns.Add(m_str_sz);
            data_table.Columns.Add(m_str_zjz);
            data_table.Columns.Add("market");
            data_table.Columns.Add(m_str_qqdm);
            // Numeric types let DataView sorting compare values rather than text, so 12.5 sorts
            // above 9.8. The string fields parsed from the response are converted when they are
            // assigned.
            data_table.Columns[m_str_cyl].DataType = typeof(double);
            data_table.Columns[m_str_sz].DataType = typeof(double);
            data_table.Columns[m_str_zjz].DataType = typeof(double);
            dg.IsReadOnly = true;
            dg.CanUserResizeColumns = false;
            dg.CanUserReorderColumns = false;
            dg.BorderThickness = new Thickness(0, 0, 0, 0);
            dg.RowHeight = 34;
            dg.AutoGeneratingColumn += (s, e) =>
            {
                column_style_customization(s, e);
            };

            dg.ItemsSource = data_table.DefaultView;
            dg.MouseDoubleClick += new MouseButtonEventHandler((s, e) => {
                go_to_quotation_page(s, e);
            });

            // Replaces the TextBlock from the field initializer. It is shown by
            // change_grid_content when there is nothing to list.
            txt_content = new TextBlock { Text = "该基金目前无重仓股数据", HorizontalAlignment = HorizontalAlignment.Center, VerticalAlignment = VerticalAlignment.Center };

        }

        /// <summary>
        /// Opens the quotation page for the double-clicked row. It reads the name text of the
        /// selected row's first cell, finds the matching row in data_table, and builds a Security
        /// from that row's hidden market and query-code columns.
        /// </summary>
        public void go_to_quotation_page(Object o, MouseButtonEventArgs e)
        {
            Point mouse_point = e.GetPosition(dg);
            IInputElement dep_obj = dg.InputHitTest(mouse_point);
            // Double-clicks that land on a scroll bar inside the grid are ignored, so scrolling
            // does not navigate.
            if (dep_obj != null && dep_obj is DependencyObject)
            {
                System.Windows.Controls.Primitives.ScrollBar scroll_bar = Hevo.Sdk.Helpers.GetNearestParentWithType<System.Windows.Controls.Primitives.ScrollBar>(dep_obj as DependencyObject);
                if (scroll_bar != null)
                {
                    return;
                }
            }
            int selectedIndex = dg.SelectedIndex;
            String gpmc = String.Empty;
            var args = new Hevo.Interface.KeyboardElfResultCastArgs();
            // If there is no selection, or the cell content is not a TextBlock, gpmc stays empty
            // and the method does nothing.
            FrameworkElement content = selectedIndex >= 0 ? dg.Columns[0].GetCellContent(dg.Items[selectedIndex]) : null;
            if (content is TextBlock)
            {
                gpmc = (content as TextBlock).Text;
            }
            if (selectedIndex >= 0 && gpmc.Length > 0)
            {
                int targetIndex = 0;
                // The search runs over data_table, not over the possibly sorted copy bound to the
                // grid, so it matches by name instead of using selectedIndex. With duplicate
                // names, the last match wins.
                foreach (DataRow row in data_table.Rows)
                {
                    if (row[m_str_gpmc].ToString() == gpmc)
                    {
                        targetIndex = data_table.Rows.IndexOf(row);
                    }
                }
                args.new_security = new Security(data_table.Rows[targetIndex]["market"].ToString(), data_table.Rows[targetIndex][m_str_qqdm].ToString());
                LayoutWindow layout_window = this.GetOwnerWindow();
                // Switches to the quotation page first, then sends the built security through the
                // keyboard-elf result command on the same layout window.
                layout_window.MainWidget.GotoPage(PageNames.QuotationPage);
                ConsoleCommands.keyboard_elf_result_cast.ExecuteCommand(args, layout_window);
            }
        }

        private void column_style_customization(Object sender, DataGridAutoGeneratingColumnEventArgs e)
        {
            DataGridTextColumn xxx_col = new DataGridTextColumn();
            Style columnElementStyle = Theme.MakeCellStyleCopy();
            var normal_cell_style = new Style(typeof(TextBlock));
            normal_cell_style.Setters.Add(new Setter(TextBlock.VerticalAlignmentProperty, VerticalAlignment.Center));
            Binding bdgpmc = new Binding(e.PropertyName);
            xxx_col.Binding = bdgpmc;
            DataGridColumnHeader dg_col_header = new DataGridColumnHeader();
            TextBlock xxx_header = new TextBlock { Text = e.PropertyName };
            dg_col_header.Content = xxx_header;

            if (e.PropertyName == m_str_gpmc || e.PropertyName == m_str_gpdm)
            {
                xxx_col.Width = e.PropertyName == m_str_gpmc ? 160 : 110;
                dg_col_header.SetValue(FrameworkElement.MarginProperty, new Thickness(8, 0, 0, 0));
                normal_cell_style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(8, 0, 0, 0)));
                normal_cell_style.Setters.Add(new Setter(TextBlock.ForegroundProperty, Theme.Brushes[BrushKeys.SecurityName]));
            }
            else if (e.PropertyName.Equals("market") || e.PropertyName.Equals(m_str_qqdm))
            {
                xxx_col.Visibility = Visibility.Collapsed;
            }
            else
            {
                // Built-in sorting is turned off. Instead, a click on the header text calls
                // sort_datatable, which rebinds the grid to a sorted copy and toggles the
                // direction.
                xxx_col.CanUserSort = false;
                xxx_header.MouseLeftButtonDown += new MouseButtonEventHandler((s, e1) =>
                {
                    // e is the AutoGeneratingColumn argument captured by this lambda, so each
                    // header sorts its own column.
                    sort_datatable(e.PropertyName);
                });
                xxx_col.Width = 120;
                dg_col_header.SetValue(Control.HorizontalContentAlignmentProperty, HorizontalAlignment.Right);
                normal_cell_style.Setters.Add(new Setter(TextBlock.TextAlignmentProperty, TextAlignment.Right));
                xxx_header.SetValue(FrameworkElement.MarginProperty, new Thickness(0, 0, 8, 0));
                normal_cell_style.Setters.Add(new Setter(FrameworkElement.MarginProperty, new Thickness(0, 0, 8, 0)));
                normal_cell_style.Setters.Add(new Setter(TextBlock.ForegroundProperty, Theme.Brushes[BrushKeys.Cyan8]));
            }
            xxx_col.Header = dg_col_header;
            dg_col_header.PreviewMouseDoubleClick += new MouseButtonEventHandler((s, e1) =>
            {
                e1.Handled = true;
            });
            xxx_col.CellStyle = columnElementStyle;
            xxx_col.ElementStyle = normal_cell_style;
            e.Column = xxx_col;
        }

        /// <summary>
        /// Setting an equal security does nothing. A new security is requested at once only while
        /// the widget is visible; otherwise the IsVisibleChanged handler requests it when the
        /// widget is shown.
        /// </summary>
        public Security security
        {
            set
            {
                if (this._security == value)
                {
                    return;
                }
                this._security = value;
                if (this.IsVisible)
                {
                    do_request_security_and_fill_grid();
                    dg.ItemsSource = data_table.DefaultView;
                }
            }
            get
            {
                return _security;
            }
        }

        /// <summary>
        /// Cycles one numeric column between descending and ascending. A state of "N" or "A"
        /// becomes descending, "D" becomes ascending, and the other columns reset to "N". For
        /// example, two clicks on the market-value column give descending and then ascending, and
        /// clicking another column next starts that column at descending.
        /// </summary>
        private void sort_datatable(String header_name)
        {
            // With zero or one row there is no order to change.
            if (data_table.Rows.Count <= 1)
            {
                return;
            }
            var table = data_table.Copy();
            var dv = data_table.DefaultView;
            if (dic_sort[header_name] == "N" || dic_sort[header_name] == "A")
            {
                dv.Sort = header_name + " DESC";
                dic_sort[m_str_cyl] = "N"; dic_sort[m_str_sz] = "N"; dic_sort[m_str_zjz] = "N";
                dic_sort[header_name] = "D";
            }
            else
            {
                dv.Sort = header_name;
                dic_sort[m_str_cyl] = "N"; dic_sort[m_str_sz] = "N"; dic_sort[m_str_zjz] = "N";
                dic_sort[header_name] = "A";
            }
            // ToTable materializes the view in its sort order, and the grid is bound to that copy.
            // data_table itself keeps its rows in arrival order.
            table = dv.ToTable();
            dg.ItemsSource = table.DefaultView;
        }

        private void change_grid_content()
        {
            this.Content = txt_content;
        }

        /// <summary>
        /// Declared async void, so callers do not await it; overlapping calls are resolved by
        /// m_request_version rather than by waiting. Any exception, including parse and conversion
        /// failures, ends in the catch, which shows the message only for the latest request.
        /// </summary>
        private async void do_request_security_and_fill_grid()
        {
            int version = ++m_request_version;
            try
            {
                // An earlier empty or failed result may have left the message as Content.
                if (this.Content != dg)
                {
                    this.Content = dg;
                }
                dg.Visibility = Visibility.Hidden;
                data_table.Rows.Clear();
                dg.Visibility = Visibility.Visible;
                var code = _security.Code.ToString();
                // A null or bad security shows the no-data message without a network call.
                if (Security.IsNullOrBad(_security))
                {
                    change_grid_content();
                    return;
                }

                // The placeholder digits in the URL are replaced by the security code to address
                // that security's holdings file.
                string url = "http://fund.holdings.example/000001/holdstock.json".Replace("000001", code);
                var webData = await Hevo.Util.HttpHelper.HttpGetStringAsync(url, "application/x-www-form-urlencoded");
                // A newer request started during the download, so this result is dropped.
                if (version != m_request_version)
                {
                    return;
                }

                if (webData.Length == 0)
                {
                    change_grid_content();
                    return;
                }
                // The holdings array is cut out by position: the start is seven characters past
                // the word list, and the end stops before the closing ]]}. A missing closing
                // sequence, or a span that is empty or negative, shows the message.
                int sIndex = webData.IndexOf("list") + 7;
                int eIndex = webData.IndexOf("]]}");
                if (eIndex <= 0 || sIndex <= 5 || eIndex - sIndex <= 0)
                {
                    change_grid_content();
                    return;
                }
                int index = 0;
                // Splitting on ']' gives one fragment per holding. The prepended comma gives the
                // first fragment the same leading comma the others keep from the separating '],['.
                // For example, ["A","1","2","3"],["B","4","5","6"] becomes ,["A","1","2","3" and
                // ,["B","4","5","6". Later each fragment loses its '[', its first comma and its
                // quotes, leaving the fields code, holding, market value and net-value percentage.
                string[] code_str_list = ("," + webData.Substring(sIndex, eIndex - sIndex)).Split(']');

                // A null return means a fragment had too few fields, and the message is already
                // shown.
                code_str_list = sort_code_str_list(code_str_list);
                if (code_str_list == null)
                {
                    return;
                }
                // The first pass adds a row per holding with only its raw code set, so rows appear
                // in ranked order before any data-center query returns. The second pass fills each
                // row by matching that code.
                foreach (var item in code_str_list)
                {
                    //强制只显示10个
                    if (index > 9)
                    {
                        break;
                    }
                    index++;
                    DataRow dr = data_table.Rows.Add();
                    var tmp = item.Replace("[", "");
                    string[] data_item = tmp.Substring(1, tmp.Length - 1).Replace("\"", "").Split(',');

                    // Fewer than four fields means the fragment cannot be read, and the whole grid
                    // gives way to the message.
                    if (data_item.Length <= 3)
                    {
                        change_grid_content();
                        return;
                    }
                    dr[m_str_gpdm] = data_item[0].ToString();

                }

                index = 0;
                foreach (var item in code_str_list)
                {
                    //强制只显示10个
                    if (index > 9)
                    {
                        break;
                    }
                    index++;
                    var tmp = item.Replace("[", "");
                    var data_item_str = tmp.Substring(1, tmp.Length - 1).Replace("\"", "");
                    string[] data_item = data_item_str.Split(',');
                    if (data_item.Length <= 3)
                    {
                        change_grid_content();
                        return;
                    }
                    var query_code = data_item[0].ToString();
                    // A code containing HK is normalized to HK plus four digits before the query.
                    // Its row later shows the data center's code instead of the display code.
                    if (query_code.Contains("HK"))
                    {
                        query_code = "HK" + deal_hk_code(query_code);
                        var hk_reply = await Hevo.Core.DataCenterExtension.RequestQuerySecuritiesV2(Ths.Sdk.NewProtocol.DataCenter, query_code);
                        // Checked again after each await, because every query gives a newer
                        // request a chance to start.
                        if (version != m_request_version)
                        {
                            return;
                        }
                        CodeListReplyData hk_query_result = new CodeListReplyData(hk_reply);
                        fill_data_grid(hk_query_result, data_item, true);
                    }
                    else
                    {
                        var reply = await Hevo.Core.DataCenterExtension.RequestQuerySecuritiesV2(Ths.Sdk.NewProtocol.DataCenter, query_code);
                        if (version != m_request_version)
                        {
                            return;
                        }
                        CodeListReplyData query_result = new CodeListReplyData(reply);
                        fill_data_grid(query_result, data_item, false);
                    }
                }
            }
            catch (Exception ex)
            {
                if (version == m_request_version)
                {
                    change_grid_content();
                }
            }
        }

        /// <summary>
        /// Ranks the first ten fragments by their fourth field, the net-value percentage, highest
        /// first. The result has the input's length, so entries past the ranked ones stay null, but
        /// callers stop after ten entries and never reach them. Two identical fragments, or a
        /// non-numeric fourth field, throw here, and the caller's catch turns that into the
        /// message.
        /// </summary>
        private String[] sort_code_str_list(String[] code_str_list)
        {
            String[] str_list = new string[code_str_list.Length];
            Dictionary<String, double> dic = new Dictionary<string, double>();
            int progress = 0;
            foreach (var item in code_str_list)
            {
                //强制只显示10个
                if (progress > 9)
                {
                    break;
                }
                else
                {
                    progress++;
                }
                var tmp = item.Replace("[", "");
                string[] data_item = tmp.Substring(1, tmp.Length - 1).Replace("\"", "").Split(',');

                if (data_item.Length <= 3)
                {
                    change_grid_content();
                    return null;
                }
                dic.Add(item, Convert.ToDouble(data_item[3]));
            }

            IOrderedEnumerable<KeyValuePair<String, double>> dicSort = from objDic in dic orderby objDic.Value descending select objDic;
            progress = 0;
            foreach (KeyValuePair<String, double> kvp in dicSort)
            {
                str_list[progress] = kvp.Key;
                progress++;
            }
            return str_list;
        }

        /// <summary>
        /// Turns a code into exactly four characters: it strips HK and dots, trims, then drops
        /// leading characters or left-pads with zeros. For example, 00700.HK becomes 00700 and then
        /// 0700, and 5.HK becomes 0005.
        /// </summary>
        private String deal_hk_code(String input_code)
        {
            input_code = input_code.Replace("HK", "").Replace(".", "");
            input_code = input_code.Trim();
            while (input_code.Length != 4)
            {
                if (input_code.Length > 4)
                {
                    input_code = input_code.Substring(1);
                }
                else if (input_code.Length < 4)
                {
                    input_code = "0" + input_code;
                }
            }
            return input_code;
        }

        /// <summary>
        /// Fills the first data_table row whose code column equals the raw code, using the first
        /// item of the query reply. An empty reply replaces the whole grid with the message.
        /// </summary>
        private void fill_data_grid(CodeListReplyData reply, String[] data_item, bool is_hk)
        {
            if (reply.data.Count == 0)
            {
                change_grid_content();
                return;
            }

            CodeListItem item = reply.data[0];
            foreach (DataRow dr in data_table.Rows)
            {
                // Rows are matched by the raw code written in the first pass. The assignment below
                // then overwrites that code with the looked-up code.
                if (dr[m_str_gpdm].ToString() == data_item[0].ToString())
                {
                    dr[m_str_gpmc] = item.name.ToString();
                    dr[m_str_gpdm] = is_hk ? item.code.ToString() : item.code_display.ToString();
                    dr[m_str_cyl] = data_item[1];
                    dr[m_str_sz] = data_item[2];
                    dr[m_str_zjz] = data_item[3];
                    dr["market"] = item.market_str;
                    // go_to_quotation_page passes this hidden query code, together with
                    // market_str, to the Security constructor.
                    dr[m_str_qqdm] = is_hk || (item.code.ToString().ToUpper()).StartsWith("HK") ? item.code.ToString() : item.code_display.ToString();
                    return;
                }
            }
        }

        /// <summary>
        /// Defaults to Standalone; the constructor sets it to InLayout.
        /// </summary>
        protected Hevo.Interface.WidgetGroup _cast_group = Hevo.Interface.WidgetGroups.Standalone;
        public Hevo.Interface.WidgetGroup CastGroup
        {
            get
            {
                return this._cast_group;
            }
            set
            {
                this._cast_group = value;
            }
        }
    }
}
