// Stand-in for the platform SDK (namespaces Hevo.UI, Hevo.UI.Controls): what the option screens
// call of the theme's font sizes, the icon's geometry, the OK button and the dialog window. Plain WPF; not the platform's code: only the members the module calls.
using System.Globalization;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using Hevo.UI.StandardWindows;

namespace Hevo.UI
{
    public partial class ThemeFonts
    {
        public double Small => this[FontKeys.Small];
        public double Smaller => this[FontKeys.Smaller];

        /// <summary>The text laid out in the given brush and size, to measure it.</summary>
        public FormattedText MakeFormattedText(string text, Brush brush, double size) =>
            new FormattedText(text ?? string.Empty, CultureInfo.CurrentCulture, FlowDirection.LeftToRight, new Typeface(SystemFonts.MessageFontFamily.Source), size, brush, 1.0);
    }
}

namespace Hevo.UI.Controls
{
    public partial class HevoIcon
    {
        public static readonly DependencyProperty IconGeometryProperty =
            DependencyProperty.Register(nameof(IconGeometry), typeof(object), typeof(HevoIcon));

        /// <summary>The drawing of the icon, usually a theme resource.</summary>
        public object IconGeometry
        {
            get => GetValue(IconGeometryProperty);
            set => SetValue(IconGeometryProperty, value);
        }
    }

    /// <summary>The confirming button of a dialog.</summary>
    public partial class OkButton : Button
    {
        public OkButton()
        {
            IsDefault = true;
        }
    }

    public static partial class TextBlockExtension
    {
        public static void SetForegroundKey(TextBlock textBlock, string key) => textBlock.SetResourceReference(TextBlock.ForegroundProperty, key);
    }

    public enum DialogWindowType
    {
        MessageBox,
        OnlyOneButton,
        OnlyRightButton,
        Regular,
    }

    public partial class DialogWindowViewModel
    {
        public string Title { get; set; }
        public string WindowWidthKey { get; set; }
        public string LeftButtonText { get; set; }
        public string RightButtonText { get; set; }
    }

    /// <summary>
    /// A dialog with content of the caller's and one or two buttons below; it answers Left or Right
    /// for the button pressed (Yes for the only button of a one-button dialog), Cancel when it is
    /// closed otherwise. A handler of OnLeftButtonClick answers for the left button instead.
    /// </summary>
    public partial class DialogWindow : HevoWindow
    {
        private StandardDialogResult _result = StandardDialogResult.Cancel;

        public DialogWindow(DialogWindowType type, DialogWindowViewModel viewModel) : base(false, false)
        {
            Title = viewModel.Title;
            SizeToContent = SizeToContent.WidthAndHeight;
            var buttons = new StackPanel { Orientation = Orientation.Horizontal, HorizontalAlignment = HorizontalAlignment.Right, Margin = new Thickness(8) };
            if (type != DialogWindowType.OnlyRightButton)
                buttons.Children.Add(_leftButton = MakeButton(viewModel.LeftButtonText, type == DialogWindowType.OnlyOneButton ? StandardDialogResult.Yes : StandardDialogResult.LeftMinButton));
            if (type != DialogWindowType.OnlyOneButton)
                buttons.Children.Add(MakeButton(viewModel.RightButtonText, StandardDialogResult.Right));
            if (viewModel.ContentText != null)
                DiyContentControl.Content = new TextBlock { Text = viewModel.ContentText, TextWrapping = TextWrapping.Wrap, MaxWidth = 360 };
            var panel = new DockPanel { Margin = new Thickness(16) };
            panel.AddChild(buttons, Dock.Bottom);
            panel.Children.Add(DiyContentControl);
            Content = panel;
        }

        public ContentControl DiyContentControl { get; } = new ContentControl();

        public new StandardDialogResult ShowDialog()
        {
            base.ShowDialog();
            return _result;
        }

        private Button MakeButton(string text, StandardDialogResult result)
        {
            var button = new Button { Content = text, MinWidth = 64, Margin = new Thickness(4) };
            button.Click += (sender, e) =>
            {
                if (button == _leftButton && OnLeftButtonClick != null)
                {
                    OnLeftButtonClick();
                    return;
                }
                _result = result;
                Close();
            };
            return button;
        }
    }
}

namespace Hevo.UI.Controls
{
    public static partial class ControlExtension
    {
        public static void AddChild(this Panel panel, UIElement child) => panel.Children.Add(child);
    }
}
