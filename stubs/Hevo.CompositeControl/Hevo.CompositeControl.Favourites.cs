// Stand-in for the platform SDK (namespace Hevo.CompositeControl): the widget container of a DIY
// layout. Not the platform's code: a plain WPF control that holds its widgets, one tab each, with
// the settings a layout saves; the platform's moving and resizing of containers is NOT rebuilt.
using System.Windows;
using System.Windows.Controls;
using Hevo.Core;
using Hevo.UI.Controls;

namespace Hevo.CompositeControl
{
    /// <summary>A container of a DIY layout: its widgets, one tab each, and the security they show.</summary>
    public partial class DiyWidgetContainer : UserControl
    {
        private readonly HevoTabControl _tabs = new HevoTabControl();

        public DiyWidgetContainer()
        {
            Content = _tabs;
        }

        /// <summary>Whether the container follows the security searched for in the window.</summary>
        public bool NeedSearch { get; set; }
        public string Group { get; set; }
        public Security SelectedSecurity { get; set; } = Security.BadSecurity;

        /// <summary>The height of the widgets' area.</summary>
        public double ContentHeight
        {
            get => _tabs.Height;
            set => _tabs.Height = value;
        }

        public void AddItem(FrameworkElement widget)
        {
            _tabs.Items.Add(new TabItem { Header = widget.Name, Content = widget });
            if (_tabs.SelectedIndex < 0)
                _tabs.SelectedIndex = 0;
        }

        /// <summary>The widgets in the order of their tabs.</summary>
        public IEnumerable<FrameworkElement> GetItemsInOrder() => _tabs.Items.OfType<TabItem>().Select(t => t.Content).OfType<FrameworkElement>().ToList();
    }
}
