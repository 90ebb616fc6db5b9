/*
 * Drives FutureOrderHelper's static receive methods with comma-separated records whose fields are
 * split by '|', and captures what they raise through its static notify events. Each test adds its
 * handler, feeds the messages inside try and removes the handler in finally, so no handler
 * outlives its test. FlightCache flags (EnableStop, EnableCondition, flightState) decide which
 * calls raise anything. The last test sends a trade hotkey through QuoteTradeMessageCenter and
 * looks for it in ApiController's SentMessages.
 */
using Flight.API;
using Hevo.Sdk.FuturePro;
using Product.FuturePro;
using Xunit;

namespace Product.FuturePro.Tests
{
    /// <summary>
    /// The trade side's position, order, stop and condition messages, read by FutureOrderHelper
    /// and seen through the events it raises. The helper's state is static, so these run one at a time.
    /// </summary>
    [Collection("FutureOrderHelper")]
    public class FutureOrderHelperTests
    {
        [Fact]
        public void Positions_are_read_from_seven_field_records_and_others_are_dropped()
        {
            // Holds only the last raised list; if the event never fires it stays null, and
            // seen.Count then fails the test with a NullReferenceException.
            List<FuturePosition> seen = null;
            Action<List<FuturePosition>> handler = p => seen = p;
            FutureOrderHelper.PositionNotify += handler;
            try
            {
                // Three records: a full seven-field one, a three-field one that must be dropped,
                // and one with volume "x" and a lowercase "true", so two positions are expected.
                FutureOrderHelper.RecivePosition("IF2406|2|L|3500|120|True|False,bad|1|S,IC2406|x|S|0|0|true|True");
            }
            finally
            {
                // The event is static, so a handler left attached would capture the next test's
                // messages.
                FutureOrderHelper.PositionNotify -= handler;
            }

            Assert.Equal(2, seen.Count);
            var first = seen[0];
            // The tuple pairs each of the seven record fields, in order, with a property; volume,
            // cost and profit come back as doubles.
            Assert.Equal(("IF2406", 2d, "L", 3500d, 120d, true, false),
                (first.Code, first.Volumn, first.PosSide, first.Cost, first.ProfitFloat, first.IsMoNi, first.UseSettlementPrice));
            // An unparsable volume reads as 0 and only the exact text "True" is true.
            Assert.Equal((0d, false, true), (seen[1].Volumn, seen[1].IsMoNi, seen[1].UseSettlementPrice));
        }

        [Fact]
        public void Resting_orders_need_six_fields_and_an_empty_message_clears_them()
        {
            var seen = new List<List<FutureRestingOrder>>();
            Action<List<FutureRestingOrder>> handler = seen.Add;
            FutureOrderHelper.RestingNotify += handler;
            try
            {
                // The second record has only five fields, so the first raise holds one order;
                // volume stays the text "3" while price parses to 3512.4.
                FutureOrderHelper.ReciveOpenOrder("IF2406|3|B|K|3512.4|False,IF2406|3|B|K|3512.4");
                // An empty message still raises, with an empty list, which seen[1] checks.
                FutureOrderHelper.ReciveOpenOrder("");
            }
            finally
            {
                FutureOrderHelper.RestingNotify -= handler;
            }

            var order = Assert.Single(seen[0]);
            Assert.Equal(("IF2406", "3", "B", "K", 3512.4, false), (order.Code, order.Volumn, order.Direction, order.PosSide, order.Price, order.IsMoNi));
            Assert.Empty(seen[1]);
        }

        [Fact]
        public void Stop_orders_pass_only_while_stops_are_enabled_or_forced()
        {
            var seen = new List<List<FutureStopOrder>>();
            Action<List<FutureStopOrder>> handler = seen.Add;
            FutureOrderHelper.StopNotify += handler;
            try
            {
                // With stops disabled the first, unforced call must raise nothing; the second
                // passes true to force it through.
                FlightCache.EnableStop = false;
                FutureOrderHelper.ReciveStopOrder("IF2406|1|3400");
                // Records split on commas; the empty and blank ones are skipped, while "IC2406|2",
                // with only two fields, is still kept, so two stop orders come out.
                FutureOrderHelper.ReciveStopOrder("IF2406|1|3400,, ,IC2406|2", true);
            }
            finally
            {
                FutureOrderHelper.StopNotify -= handler;
            }

            // A single raise shows the unforced call was held back.
            var forced = Assert.Single(seen);
            Assert.Equal(new[] { "IF2406", "IC2406" }, forced.Select(o => o.Fields[0]));
        }

        [Fact]
        public void Condition_orders_need_twelve_fields_and_a_connected_trade_side()
        {
            var lists = new List<List<FuturesConditionOrder>>();
            var singles = new List<FuturesConditionOrder>();
            Action<List<FuturesConditionOrder>> onList = lists.Add;
            Action<FuturesConditionOrder> onSet = singles.Add;
            FutureOrderHelper.ConditionLoadNotify += onList;
            FutureOrderHelper.ConditionSetNotify += onSet;
            // Builds "IF2406|1|2|...|11": index 0 is the code and indices 1 to 11 are their own
            // digits, twelve fields in all.
            var twelve = string.Join("|", Enumerable.Range(0, 12).Select(i => i == 0 ? "IF2406" : i.ToString()));
            try
            {
                FlightCache.EnableCondition = true;
                // Logined_OPen is not the connected trade state, so this first load must raise
                // nothing even with conditions enabled.
                FlightCache.flightState = FlightState.Logined_OPen;
                FutureOrderHelper.ReciveConditionOrder(twelve);
                FlightCache.flightState = FlightState.Trade_Connect;
                // Now connected: the twelve-field record passes, while the three-field record and
                // the trailing empty one do not.
                FutureOrderHelper.ReciveConditionOrder(twelve + ",IF2406|1|2,");
                // The set message needs twelve fields too: the three-field set raises nothing and
                // the twelve-field one raises one order.
                FutureOrderHelper.ReciveConditionSet("IF2406|1|2");
                FutureOrderHelper.ReciveConditionSet(twelve);
            }
            finally
            {
                FutureOrderHelper.ConditionLoadNotify -= onList;
                FutureOrderHelper.ConditionSetNotify -= onSet;
                // Puts the flags back to disabled and Logined_Close so later tests in the
                // collection start from that state.
                FlightCache.EnableCondition = false;
                FlightCache.flightState = FlightState.Logined_Close;
            }

            var loaded = Assert.Single(lists);
            Assert.Equal("IF2406", Assert.Single(loaded).Fields[0]);
            Assert.Equal(12, Assert.Single(singles).Fields.Length);
        }

        [Fact]
        public void A_trade_key_with_no_window_of_the_message_centre_goes_to_the_trade_side()
        {
            QuoteTradeMessageCenter.Instance.HandleFuturesTradeShortCutFromQuote(Flight.Base.HotkeyEnum.HK_TRADE_TAB_ClOSE_MERGE);

            // The scan runs under a lock on the list itself, so any writer locking the same list
            // cannot change it mid-scan; the expected entry pairs the message type's number with
            // the hotkey's enum name.
            lock (ApiController.Instance.SentMessages)
                Assert.Contains(((int)MsgType.HevoMsg_HotkeyAction, "HK_TRADE_TAB_ClOSE_MERGE"), ApiController.Instance.SentMessages);
        }
    }
}
