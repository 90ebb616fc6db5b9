// Stand-in for the platform SDK (namespaces Hevo.UI, Hevo.UI.Controls, Hevo.UI.Theming): the
// grid and panel helpers, buttons, caption buttons and icon options that the login box and the
// title bar use, and the embedded browser of the older kind. The browser is the platform's
// CefSharp, not rebuilt here: a plain control that holds its address and loads nothing. Not the
// platform's code: only the members the module calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Hevo.UI
{
    public partial class ThemeSolidColorBrushes
    {
        /// <summary>A frozen brush of the colour.</summary>
        public SolidColorBrush CreateFrozenSolidColorBrush(Color color)
        {
            var brush = new SolidColorBrush(color);
            brush.Freeze();
            return brush;
        }

        /// <summary>
        /// The key of the key's brush at the opacity: the brush is added to the application's
        /// resources under that key the first time (when the resources hold the key's brush).
        /// </summary>
        public string MakeOpacityBrushKey(string key, double opacity)
        {
            var opacityKey = $"{key}@{opacity}";
            var resources = Application.Current?.Resources;
            if (resources != null && !resources.Contains(opacityKey) && MakeOpacityBrush(key, opacity) is Brush brush)
                resources[opacityKey] = brush;
            return opacityKey;
        }
    }
}

namespace Hevo.UI.Controls
{
    public static partial class ControlExtension
    {
        /// <summary>Adds the child to the grid at column, row, spanning the given columns and rows.</summary>
        public static void AddElement(this Grid grid, UIElement child, int column, int row, int columnspan = 1, int rowspan = 1)
        {
            Grid.SetColumn(child, column);
            Grid.SetRow(child, row);
            Grid.SetColumnSpan(child, columnspan);
            Grid.SetRowSpan(child, rowspan);
            grid.Children.Add(child);
        }

        public static void AddRows(this Grid grid, params GridLength[] heights)
        {
            foreach (var height in heights)
                grid.RowDefinitions.Add(new RowDefinition { Height = height });
        }

        /// <summary>Gives the grid the columns and rows, star-sized when <paramref name="isStar"/>, else sized to their content.</summary>
        public static void set_grid_column_row(this Grid grid, int columns, int rows, bool isStar = false)
        {
            var length = isStar ? new GridLength(1, GridUnitType.Star) : GridLength.Auto;
            grid.ColumnDefinitions.Clear();
            grid.RowDefinitions.Clear();
            for (int i = 0; i < columns; i++)
                grid.ColumnDefinitions.Add(new ColumnDefinition { Width = length });
            for (int i = 0; i < rows; i++)
                grid.RowDefinitions.Add(new RowDefinition { Height = length });
        }

        /// <summary>A link-like element: the hand cursor over it.</summary>
        public static void Hover(this FrameworkElement element) => element.Cursor = Cursors.Hand;

        /// <summary>Escape closes the window.</summary>
        public static void EnableEscapeQuit(this Window window)
        {
            window.PreviewKeyDown += (sender, e) =>
            {
                if (e.Key == Key.Escape)
                    window.Close();
            };
        }
    }

    public partial class HevoWindow
    {
        /// <summary>The window draws its caption bar (<see cref="CaptionBar"/>) above its content.</summary>
        static HevoWindow()
        {
            var caption = new FrameworkElementFactory(typeof(ContentControl));
            caption.SetValue(DockPanel.DockProperty, Dock.Top);
            caption.SetBinding(ContentControl.ContentProperty, new Binding(nameof(CaptionBar)) { RelativeSource = RelativeSource.TemplatedParent });
            var panel = new FrameworkElementFactory(typeof(DockPanel));
            panel.AppendChild(caption);
            panel.AppendChild(new FrameworkElementFactory(typeof(ContentPresenter)));
            var adorner = new FrameworkElementFactory(typeof(AdornerDecorator));
            adorner.AppendChild(panel);
            var border = new FrameworkElementFactory(typeof(Border));
            border.SetBinding(Border.BackgroundProperty, new Binding(nameof(Background)) { RelativeSource = RelativeSource.TemplatedParent });
            border.AppendChild(adorner);
            TemplateProperty.OverrideMetadata(typeof(HevoWindow), new FrameworkPropertyMetadata(new ControlTemplate(typeof(HevoWindow)) { VisualTree = border }));
        }

        public void HideCaptionBar() => CaptionBar.Visibility = Visibility.Collapsed;

        public void HideMInBtn() => MinimizeButton.Visibility = Visibility.Collapsed;

        /// <summary>Keeps the window within the screen's work area.</summary>
        public void LimitWindowSize()
        {
            MaxWidth = SystemParameters.WorkArea.Width;
            MaxHeight = SystemParameters.WorkArea.Height;
        }
    }

    public partial class CaptionBar
    {
        public CaptionButtons SystemButtons { get; } = new CaptionButtons();

        /// <summary>Shows <paramref name="content"/> as the caption's title.</summary>
        public void SetContent(object content) => Title.Content = content;
    }

    /// <summary>The minimize, maximize and close buttons of a caption; each acts on the window that holds them.</summary>
    public partial class CaptionButtons : StackPanel
    {
        public CaptionButtons()
        {
            Orientation = Orientation.Horizontal;
            MinimizeButton.Click += (s, e) => Act(w => w.WindowState = WindowState.Minimized);
            MaximizeButton.Click += (s, e) => Act(w => w.WindowState = w.WindowState == WindowState.Maximized ? WindowState.Normal : WindowState.Maximized);
            CloseButton.Click += (s, e) => Act(w => w.Close());
            Children.Add(MinimizeButton);
            Children.Add(MaximizeButton);
            Children.Add(CloseButton);
        }

        public Button MinimizeButton { get; } = new Button { Content = "—", Width = 28 };
        public Button MaximizeButton { get; } = new Button { Content = "□", Width = 28 };
        public Button CloseButton { get; } = new Button { Content = "✕", Width = 28 };

        private void Act(Action<Window> action)
        {
            var window = Window.GetWindow(this);
            if (window != null)
                action(window);
        }
    }

    public partial class HevoIcon
    {
        /// <summary>Whether the icon changes to its hover look by itself when the mouse is over it.</summary>
        public bool IsEnableHoverChange { get; set; } = true;

        /// <summary>Shows the hover look whatever the mouse does (the icon's stroke key as its fill).</summary>
        public bool IsForceHover
        {
            get => _isForceHover;
            set
            {
                _isForceHover = value;
                var key = value ? StrokeKey : FillKey;
                if (key != null)
                    SetResourceReference(IconFillProperty, key);
            }
        }

        private bool _isForceHover;
    }

    /// <summary>What a page shown in an embedded browser may ask of the program.</summary>
    public enum DispatchType
    {
        MainThreadFluentTheme,
        OriginalString,
        Outlook,
        ProcessMainThreadUIAffinity,
        Proxy,
        UserRegister,
        登录界面注册用户成功后登录,
    }

    public partial class CefWinformBrowser
    {
        public CefWinformBrowser(params DispatchType[] dispatchTypes) => DispatchTypes = dispatchTypes;

        /// <summary>What the page may ask of the program.</summary>
        public DispatchType[] DispatchTypes { get; }

        /// <summary>Raised with what a page asks of the program (a kind and two values).</summary>
        public event Action<string, object, object> web_control_call_event;

        public bool Disposed { get; private set; }

        public void CefDisposed() => Disposed = true;
    }
}

namespace Hevo.UI.Theming
{
    public partial class WinApi
    {
        public enum ShowWindowCommands
        {
            Show = 5,
        }

        /// <summary>The last file or address that <see cref="ShellExecute"/> was asked to open.</summary>
        public static string LastShellExecuteFile { get; private set; }

        /// <summary>
        /// Asks the shell to open a file or address. The stand-in opens nothing (the module's
        /// addresses are the maker's servers): it keeps the request and answers a null handle.
        /// </summary>
        public static IntPtr ShellExecute(IntPtr hwnd, string operation, string file, string parameters, string directory, int showCommand)
        {
            LastShellExecuteFile = file;
            return IntPtr.Zero;
        }
    }
}
