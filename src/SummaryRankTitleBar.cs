/*
 * Builds a docked title strip that holds a fixed label followed by one tag button for each entry
 * in _layoutInfos, and lets the caller check the button that matches a block. The constructor adds
 * the label first and then the buttons in list order, recording each button in LayoutButton as
 * well. GetFavouriteBar hands out that same panel. SetButtonChecked finds a button by comparing
 * its Content with a display text, so the lookup works only while Content stays equal to
 * info.Name.
 */
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using Hevo.Core;
using Hevo.UI;
using Hevo.UI.Controls;

namespace Product.FuturePro 
{
public class SummaryRankTitleBar
{

    /// <summary>
    /// Each entry becomes one button, and the whole entry rides along in the button's Tag.
    /// </summary>
    private List<FavouriteBarButtonInfo> _layoutInfos = new List<FavouriteBarButtonInfo> { new FavouriteBarButtonInfo { Col = 2, Row = 2, Name = "期货" }, new FavouriteBarButtonInfo { Col = 3, Row = 1, Name = "股票" } };
    private readonly DockPanel _dockPanel = new DockPanel {LastChildFill = false};

    /// <summary>
    ///     布局按钮
    /// </summary>
    public List<HevoTag> LayoutButton = new List<HevoTag>();

    private readonly TextBlock _textBlock = new TextBlock { Text = "综合排名", Margin = new Thickness(0, 3, 5, 3),Padding = new Thickness(0,0,7,0) };

    public SummaryRankTitleBar()
    {
        //添加标题块
        _dockPanel.Children.Add(_textBlock);
        DockPanelExtension.SetBackgroundKey(_dockPanel, BrushKeys.F3);
        foreach (var info in _layoutInfos)
        {
            var  tag = new HevoTag
            {
                Margin = new Thickness(5, 3, 5, 3),
                Padding = new Thickness(7, 0, 7, 0),
                Name = "WatchRadio",
                Tag = info,
                BorderThickness = new Thickness(0),
                Content = info.Name
            };
            LayoutButton.Add(tag);
            _dockPanel.Children.Add(tag);
        }
    }
    

    #region SDK方法

    /// <summary>
    ///     获取自选股切换栏
    /// </summary>
    /// <returns></returns>
    internal DockPanel GetFavouriteBar()
    {
        return this._dockPanel;
    }

    /// <summary>
    ///     设置按钮是否被选中
    /// </summary>
    /// <param name="blockId"></param>
    internal void SetButtonChecked(Block blockId)
    {
        // Any block other than FuturesSummaryRank selects the second button. This method only sets
        // IsChecked to true and does not uncheck the other button.
        if(blockId.Equals(Blocks.FuturesSummaryRank))
        {
            var heVoTag = LayoutButton.FirstOrDefault(f=>f.Content.Equals("期货"));
            if(heVoTag != null) heVoTag.IsChecked = true;
        }
        else
        {
            var heVoTag = LayoutButton.FirstOrDefault(f => f.Content.Equals("股票"));
            if (heVoTag != null) heVoTag.IsChecked = true;
        }
    }
    #endregion
}
}
