// Stand-in for the platform SDK (namespace Hevo.CompositeControl): the confirm dialog with two
// buttons and the sticky notes of the watch list. Plain WPF; not the platform's code: only the
// members the module calls.
using System.Windows;
using System.Windows.Controls;
using Hevo.UI.Controls;
using Hevo.UI.StandardWindows;

namespace Hevo.CompositeControl
{
    public partial class DialogWindowShow
    {
        /// <summary>Asks <paramref name="text"/>: OK for the first button, Cancel for the second, None when closed without either.</summary>
        public static StandardDialogResult Show(string text, string title, string okText, string cancelText)
        {
            var result = StandardDialogResult.None;
            var window = new HevoWindow(false, false) { Title = title, SizeToContent = SizeToContent.WidthAndHeight, WindowStartupLocation = WindowStartupLocation.CenterScreen };
            var ok = new Button { Content = okText, IsDefault = true, Margin = new Thickness(4) };
            var cancel = new Button { Content = cancelText, Margin = new Thickness(4) };
            ok.Click += (s, e) => { result = StandardDialogResult.OK; window.Close(); };
            cancel.Click += (s, e) => { result = StandardDialogResult.Cancel; window.Close(); };
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right };
            buttons.Children.Add(ok);
            buttons.Children.Add(cancel);
            var panel = new StackPanel { Margin = new Thickness(16) };
            panel.Children.Add(new TextBlock { Text = text, TextWrapping = TextWrapping.Wrap, MaxWidth = 360 });
            panel.Children.Add(buttons);
            window.Content = panel;
            window.ShowDialog();
            return result;
        }
    }

    /// <summary>The sticky notes shown beside the watch list's securities, read from the user's notes file; the stand-in reads none.</summary>
    public partial class StickyHelper
    {
        public static void ReloadNotesXml() { }
    }
}
