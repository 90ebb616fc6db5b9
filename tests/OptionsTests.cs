/*
 * Exercises OptionWatchViewModel, whose range bounds each pair a text property ending in Str with
 * a double property, along with its market, kind and abnormal tick lists and a JSON round trip
 * through JsonHelper. OptionPageConfigManager is checked to keep a saved tab per window name under
 * a per-account folder. KindSecurity's ordering is checked against a MaincontractInfo grouping.
 */
using Hevo.Core;
using Hevo.Core.Auth.V1;
using Product.FuturePro.Option;
using Ths.Sdk;
using Xunit;

namespace Product.FuturePro.Tests
{
    /// <summary>
    /// The option screens' rules that run without WPF: the option watch's filter ranges and
    /// selections, its settings as read back from their JSON, the option page's saved tab, and the
    /// order of futures contracts by main-contract group.
    /// </summary>
    [Collection("NewProtocol")]
    public class OptionsTests
    {
        /// <summary>
        /// A rejected minimum reads back as double.MinValue and an empty maximum as
        /// double.MaxValue; an accepted text such as "500" is kept as typed, parsed to 500, and
        /// leaves the error empty.
        /// </summary>
        [Theory]
        // Days snap back to their default; volume, position and turnover bounds are cleared; empty text means no bound.
        [InlineData("MinLeftDays", "367", "0", 0, "输入值不能大于366！")]
        [InlineData("MaxLeftDays", "abc", "366", 366, "输入值不为正整数或超出界限！")]
        [InlineData("MinTradeVolume", "1.5", "", double.MinValue, "输入值不为正整数或超出界限！")]
        [InlineData("MaxPositionVolume", "", "", double.MaxValue, "")]
        [InlineData("MaxTradeAmount", "500", "500", 500, "")]
        public void Watch_range_text_is_checked_when_set(string bound, string input, string text, double value, string error)
        {
            var viewModel = new OptionWatchViewModel();

            // Both property names come from bound, so each row must name a bound with a matching
            // Str property; a wrong name makes GetProperty return null and the call throw.
            typeof(OptionWatchViewModel).GetProperty(bound + "Str").SetValue(viewModel, input);

            Assert.Equal(text, typeof(OptionWatchViewModel).GetProperty(bound + "Str").GetValue(viewModel));
            Assert.Equal(value, (double)typeof(OptionWatchViewModel).GetProperty(bound).GetValue(viewModel));
            Assert.Equal(error, viewModel.ErrorMessage);
        }

        [Fact]
        public void Watch_range_bound_may_not_cross_its_partner()
        {
            var viewModel = new OptionWatchViewModel { MinLeftDaysStr = "30" };

            // With the minimum at 30, a maximum of 10 is refused and its text returns to the
            // default "366".
            viewModel.MaxLeftDaysStr = "10";
            Assert.Equal(("366", "最大值不能小于最小值！"), (viewModel.MaxLeftDaysStr, viewModel.ErrorMessage));

            viewModel.MaxLeftDaysStr = "30";
            // The maximum is now 30, so a minimum of 31 is refused: its text falls back to "0" and
            // the maximum stays 30.
            viewModel.MinLeftDaysStr = "31";
            Assert.Equal(("0", 30d, "最小值不能大于最大值！"), (viewModel.MinLeftDaysStr, viewModel.MaxLeftDays, viewModel.ErrorMessage));
        }

        [Fact]
        public void Watch_selections_follow_the_ticked_boxes_in_list_order()
        {
            var viewModel = new OptionWatchViewModel();
            // All six markets start ticked and come back in list order, with index 4 being
            // OptionCommon.ShangNengYuan.
            Assert.Equal(new[] { Markets.IndexOption, Markets.SHOption, Markets.DLOption, Markets.ZZOption, OptionCommon.ShangNengYuan, Markets.GZOption }, viewModel.GetSelectedMarkets());

            // Unticking indices 1 and 4 removes SHOption and ShangNengYuan, leaving four markets.
            viewModel.MarketsRangeList[1].IsSelected = false;
            viewModel.MarketsRangeList[4].IsSelected = false;
            viewModel.OptionKindList[0].IsSelected = false;
            viewModel.AbnormalList[2].IsSelected = false;

            Assert.Equal(new[] { Markets.IndexOption, Markets.DLOption, Markets.ZZOption, Markets.GZOption }, viewModel.GetSelectedMarkets());
            Assert.Equal(new[] { "PutOption", "ITM", "OTM" }, viewModel.GetSelectedOptionKinds());
            Assert.Equal(new[] { "BigBuyOrder", "BigSellOrder", "SharpDown" }, viewModel.GetSeletedAbnormalKinds());
        }

        [Fact]
        public void Watch_settings_read_back_rebuild_the_bounds_and_reset_a_misplaced_box()
        {
            var saved = new OptionWatchViewModel { FilterKey = "ContractFilter", MinLeftDaysStr = "30", MaxTradeVolumeStr = "800" };
            // Index 2, DLOption, is unticked and index 0 is renamed and unticked; after the round
            // trip DLOption stays out while IndexOption is back.
            saved.MarketsRangeList[2].IsSelected = false;
            saved.MarketsRangeList[0].Name = "其他";
            saved.MarketsRangeList[0].IsSelected = false;

            // Only the Str texts were set, so MinLeftDays 30 and MaxTradeVolume 800 on the read
            // copy show the numeric bounds are rebuilt from the serialized values.
            var read = JsonHelper.DeserializeObjectByString<OptionWatchViewModel>(JsonHelper.SerializeObjectByModel(saved));

            Assert.Equal(("ContractFilter", 30d, 800d), (read.FilterKey, read.MinLeftDays, read.MaxTradeVolume));
            // The box whose name no longer fits its slot comes back as the ticked default.
            Assert.Equal(new[] { Markets.IndexOption, Markets.SHOption, Markets.ZZOption, OptionCommon.ShangNengYuan, Markets.GZOption }, read.GetSelectedMarkets());

            // An unknown filter is refused and a known one is still taken after it.
            read.FilterKey = "Unknown";
            read.FilterKey = "FavorListFilter";
            Assert.Equal("FavorListFilter", read.FilterKey);
        }

        [Fact]
        public void Option_page_reads_back_the_tab_it_saved()
        {
            var token = NewProtocol.CurrentToken;
            // A unique account per run, using the 32-digit "N" form of a Guid, gives the manager a
            // folder no earlier run has written.
            var account = "options-test-" + Guid.NewGuid().ToString("N");
            NewProtocol.CurrentToken = new AuthTokenV1 { Info = new AuthSessionV1 { Account = account } };
            try
            {
                var manager = OptionPageConfigManager.Instance;
                // A window with nothing saved yet gets QQHQ.
                Assert.Equal(OptionMarketPage.QQHQ, manager.GetPageConfig("window1").SelectedTabPage);

                manager.SavePageConfig("window1", new OptionPageConfigModel { SelectedTabPage = OptionMarketPage.QQPM });

                Assert.Equal(OptionMarketPage.QQPM, manager.GetPageConfig("window1").SelectedTabPage);
                // window2 is untouched, so saved tabs are kept per window name.
                Assert.Equal(OptionMarketPage.QQHQ, manager.GetPageConfig("window2").SelectedTabPage);
            }
            finally
            {
                NewProtocol.CurrentToken = token;
                // Removes the users/<account> folder under the base directory with all its
                // contents, so runs leave no saved page files behind.
                var dir = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users", account);
                if (Directory.Exists(dir))
                    Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void Contracts_order_by_main_contract_group_then_variety_then_month()
        {
            // Group G1 lists the ab and cd main contracts and G2 the ef one; zz has no entry.
            var info = new MaincontractInfo
            {
                listitem =
                {
                    new maincontractInfo { maininfo = "G1", maincontract = "ab2409" },
                    new maincontractInfo { maininfo = "G1", maincontract = "cd2409" },
                    new maincontractInfo { maininfo = "G2", maincontract = "ef2409" },
                },
            };
            var codes = new[] { "ef2412", "cd2501", "zz2409", "cd2412", "ab2409" };

            // OrderBy(k => k) uses KindSecurity's own comparison: zz comes first for lacking a
            // main contract, then G1 with ab2409 before cd, cd2412 before cd2501 by month, then
            // G2's ef2412.
            var sorted = codes.Select(code => new KindSecurity(new Security("X", code), info)).OrderBy(k => k).Select(k => k._security.Code.ToString());

            // A variety with no main contract comes first.
            Assert.Equal(new[] { "zz2409", "ab2409", "cd2412", "cd2501", "ef2412" }, sorted);
        }
    }
}
