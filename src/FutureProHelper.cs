/*
 * Builds a layout with one main element on the left and two charts stacked on the right, each
 * chart wrapped in its own container. While either splitter is pressed, both charts have
 * is_sizechanged_request set to false, and both flags go back to true when the mouse button is
 * released over that splitter.
 */
using Hevo.Core;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.UI;
using Hevo.UI.Controls;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;


namespace Product.FuturePro
{
    public class FutureProHelper
    {
		public static FuturesLayout MakeLayouter(UIElement wid, Widget chart1, Widget chart2, GridLength right_column_length)
		{
			WidgetContainer container = new WidgetContainer();
			container.HideHeader(false);
			container.SetSingleWidget(chart1, "", "", Visibility.Visible);

			WidgetContainer container2 = new WidgetContainer();
			container2.HideHeader(false);
			container2.SetSingleWidget(chart2, "", "", Visibility.Visible);


			FuturesLayout layouter = new FuturesLayout();
			// The left part takes 100 star units and the right part takes the caller's length. A
			// star right length therefore shares the width in proportion, while a pixel length
			// stays fixed. The right part is then split evenly into top and bottom.
			List<FuturesLayout> dailyFlowList = layouter.DivideToChilds(Dock.Left, new GridLength(100, GridUnitType.Star), right_column_length);

			FuturesLayout mainLayouter = dailyFlowList[0];
			FuturesLayout rightLayouter = dailyFlowList[1];
			List<FuturesLayout> dailyFlowList01 = rightLayouter.DivideToChildsAverage(Dock.Top);

			FuturesLayout rightLayouter01 = dailyFlowList01[0];
			FuturesLayout rightLayouter02 = dailyFlowList01[1];

			(layouter as Grid).ColumnDefinitions[2].Name = "RightColumn";


			// Preview handlers run before the splitter handles the press, so the flags are already
			// false when any drag resize happens.
			layouter.Splitter.PreviewMouseLeftButtonDown += (sender, e) =>
			{
				(chart1 as IChartGroupConfigurable).is_sizechanged_request = false;
				(chart2 as IChartGroupConfigurable).is_sizechanged_request = false;
			};
			layouter.Splitter.PreviewMouseLeftButtonUp += (sender, e) =>
			{
				(chart1 as IChartGroupConfigurable).is_sizechanged_request = true;
				(chart2 as IChartGroupConfigurable).is_sizechanged_request = true;
			};
			rightLayouter.Splitter.PreviewMouseLeftButtonDown += (sender, e) =>
			{
				(chart1 as IChartGroupConfigurable).is_sizechanged_request = false;
				(chart2 as IChartGroupConfigurable).is_sizechanged_request = false;
			};
			rightLayouter.Splitter.PreviewMouseLeftButtonUp += (sender, e) =>
			{
				(chart1 as IChartGroupConfigurable).is_sizechanged_request = true;
				(chart2 as IChartGroupConfigurable).is_sizechanged_request = true;
			};
			mainLayouter.SetContent(wid);
			rightLayouter01.SetContent(container);
			rightLayouter02.SetContent(container2);
			return layouter;
		}

	}
}
