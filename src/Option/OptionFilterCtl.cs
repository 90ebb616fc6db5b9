/*
 * Shows two rows of check boxes, one for exchanges and one for option kinds, built from the models
 * of an OptionFilterViewModel. Each click writes the box's state into its model, re-serializes the
 * view model into ConfigJson and raises CheckBoxFilterChangedHandler. ResetAllParam swaps in a
 * fresh view model and rebuilds the rows, and the getters read the current view model.
 */
using System.Collections.ObjectModel;
using System.Windows;
using System.Windows.Controls;
using Hevo.Core;
using Hevo.Sdk;
using Ths.Sdk;

namespace Product.FuturePro.Option;

/// <summary>
/// 期权排名筛选：交易所与认购、认沽的勾选，勾选变化时通知排名表
/// </summary>
public class OptionFilterCtl : UserControl
{
    /// <summary>
    /// Not readonly because ResetAllParam replaces it.
    /// </summary>
    private OptionFilterViewModel _viewModel = new OptionFilterViewModel();
    private readonly StackPanel _mainPanel = new StackPanel { Margin = new Thickness(12) };

    public event Action<bool> CheckBoxFilterChangedHandler;

    public string ConfigJson { get; private set; }

    public OptionFilterCtl(LayoutWindow ownerWindow)
    {
        Content = _mainPanel;
        InitView();
    }

    public List<Market> GetSelectedMarkets() => _viewModel.GetSelectedMarkets();

    public List<string> GetOptionKindTypes() => _viewModel.GetOptionKindTypes();

    /// <summary>Goes back to the default filter: every exchange and both option kinds.</summary>
    public void ResetAllParam(object param)
    {
        // The rows must be rebuilt, because each old box's click handler still points at a model
        // of the replaced view model.
        _viewModel = new OptionFilterViewModel();
        InitView();
    }

    private void InitView()
    {
        // ConfigJson is set here, so it matches the view model before any click.
        ConfigJson = JsonHelper.SerializeObjectByModel(_viewModel);
        _mainPanel.Children.Clear();
        _mainPanel.Children.Add(MakeCheckBoxRow("交易所", _viewModel.MarketsRangeList));
        _mainPanel.Children.Add(MakeCheckBoxRow("期权类型", _viewModel.OptionKindList));
    }

    private StackPanel MakeCheckBoxRow(string title, ObservableCollection<CheckBoxModel> models)
    {
        var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Thickness(0, 4, 0, 4) };
        row.Children.Add(new TextBlock { Text = title, Width = 64, VerticalAlignment = VerticalAlignment.Center });
        foreach (var model in models)
        {
            var checkBox = new CheckBox { Content = model.Name, IsChecked = model.IsSelected, Margin = new Thickness(0, 0, 8, 0) };
            checkBox.Click += (sender, e) =>
            {
                // An indeterminate box (IsChecked null) counts as unchecked.
                model.IsSelected = checkBox.IsChecked == true;
                // ConfigJson is refreshed before the event, so handlers read the new filter.
                ConfigJson = JsonHelper.SerializeObjectByModel(_viewModel);
                CheckBoxFilterChangedHandler?.Invoke(true);
            };
            row.Children.Add(checkBox);
        }
        return row;
    }
}
