// Stand-in for the platform SDK (namespace Hevo.Sdk.ModuleModel): the widget container's tabs, its
// fold button and the cast groups of a widget, as the quote-detail sub-pages use them. Not the
// platform's code: a plain WPF tab control with only the members the module calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Hevo.Interface;

namespace Hevo.Sdk.ModuleModel
{
    public partial class Widget
    {
        /// <summary>The cast groups the widget sends a chosen security to.</summary>
        public List<WidgetGroup> CastGroups { get; set; } = new List<WidgetGroup>();
    }

    public partial class WidgetContainer
    {
        /// <summary>The height of the tab strip alone: a container folded to its headers has this height.</summary>
        private const double FoldedHeight = 26;

        private bool _tagContentVisible = true;

        public ItemCollection Items => InnerTab.Items;

        public int SelectedIndex
        {
            get => InnerTab.SelectedIndex;
            set => InnerTab.SelectedIndex = value;
        }

        public object SelectedItem
        {
            get => InnerTab.SelectedItem;
            set => InnerTab.SelectedItem = value;
        }

        public event SelectionChangedEventHandler SelectionChanged
        {
            add => InnerTab.SelectionChanged += value;
            remove => InnerTab.SelectionChanged -= value;
        }

        public Dock TabStripPlacement
        {
            get => InnerTab.TabStripPlacement;
            set => InnerTab.TabStripPlacement = value;
        }

        /// <summary>The least width of a tab header.</summary>
        public double TabItemMinWidth { get; set; }

        public Visibility HeaderDefualtVisibility { get; set; } = Visibility.Visible;

        /// <summary>The controls shown at the right end of the tab strip.</summary>
        public List<UIElement> RightControls { get; } = new List<UIElement>();

        public void AddTag(TabItem item)
        {
            item.MinWidth = TabItemMinWidth;
            InnerTab.Items.Add(item);
        }

        /// <summary>Adds the widget as a new tab headed by the text of the key (the given header when the key has no text).</summary>
        public TabItem AddWidget_Animation(UIElement widget, string headerKey, string header, object parameter = null)
        {
            var text = new TextBlock { Text = header };
            text.SetResourceReference(TextBlock.TextProperty, headerKey);
            if (text.Text == null)
                text.Text = header;
            var item = new TabItem { Header = new Border { Child = text }, Tag = headerKey, Content = widget, Visibility = HeaderDefualtVisibility };
            AddTag(item);
            return item;
        }

        public TabItem AddWidgetTextHeader(UIElement widget, string headerKey, string header) => AddWidget_Animation(widget, headerKey, header);

        public void AddRightControl(UIElement control) => RightControls.Add(control);

        /// <summary>Gives the container a fold button: a click on it folds the container to its tab strip, or unfolds it.</summary>
        public HevoSwitchIcon MakeCollapseBottomBehavor()
        {
            var button = new HevoSwitchIcon();
            button.MouseLeftButtonDown += (s, e) =>
            {
                if (IsTagContentVisible())
                    HideTagContent();
                else
                    ShowTagContent();
            };
            InnerTab.LeftSettingCtrlContent = button;
            return button;
        }

        public void AddCollapseBottomBehavor() => MakeCollapseBottomBehavor();

        public bool IsTagContentVisible() => _tagContentVisible;

        /// <summary>Folds the container to its tab strip.</summary>
        public void HideTagContent()
        {
            _tagContentVisible = false;
            Height = FoldedHeight;
        }

        public void ShowTagContent()
        {
            _tagContentVisible = true;
            Height = double.NaN;
        }
    }
}
