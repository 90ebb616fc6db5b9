// Stand-in for the platform SDK (namespaces Hevo.UI, Hevo.UI.Controls): what the window root, its
// replay bar, ranking window and index settings call of the theme's keys, icons, buttons, dialogs
// and windows. Plain WPF; not the platform's code: only the members the module calls.
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using Hevo.UI.StandardWindows;

namespace Hevo.UI
{
    /// <summary>The opacities that the theme makes brushes at (see MakeOpacityBrushKey).</summary>
    public partial class OpacityKeys
    {
        public const double Opacity7 = 0.7;
    }
}

namespace Hevo.UI.Controls
{
    /// <summary>Which time of the quote replay's bar: the begin or end of the range, or the time replayed.</summary>
    public enum ReplayTimeType
    {
        BeginTime,
        EndTime,
        ReplayingTime,
    }

    public partial class HevoIcon
    {
        /// <summary>The keys of the platform's common icons.</summary>
        public partial class ResourceKeys
        {
            public const string CloseBtn = "GeometryGroup.CloseBtn";
        }
    }

    public static partial class ControlExtension
    {
        public static void SetBorderBrushKey(Control control, string key) => ThemeKeyExtension.SetBorderBrushKey(control, key);

        public static void SetBackgroundKey(Control control, string key) => ThemeKeyExtension.SetBackgroundKey(control, key);
    }

    public static partial class TextBlockExtension
    {
        public static void SetFontSizeKey(TextBlock textBlock, string key) => ControlExtension.SetFontSizeKey(textBlock, key);
    }

    public static partial class KeyExtension
    {
        /// <summary>Whether the key was pressed with exactly these modifier keys.</summary>
        public static bool IsKeyPack(this KeyEventArgs e, Key key, ModifierKeys modifiers) => e.Key == key && Keyboard.Modifiers == modifiers;
    }

    public partial class OkButton
    {
        /// <summary>A button showing the text resource of the key (the key itself when the resources lack it).</summary>
        public OkButton(string contentKey) : this()
        {
            Content = contentKey;
            this.SetContentKey(contentKey);
        }
    }

    public partial class DialogWindowViewModel
    {
        /// <summary>The dialog's message, shown above its buttons.</summary>
        public string ContentText { get; set; }
    }

    public partial class DialogWindow
    {
        private Button _leftButton;

        /// <summary>Raised when the left button is pressed; its handler decides the result and closes the dialog.</summary>
        public event Action OnLeftButtonClick;

        /// <summary>The result <see cref="ShowDialog"/> returns.</summary>
        public new StandardDialogResult DialogResult
        {
            get => _result;
            set => _result = value;
        }

        public string LeftButtonText
        {
            get => _leftButton?.Content as string;
            set
            {
                if (_leftButton != null)
                    _leftButton.Content = value;
            }
        }
    }

    public partial class HevoWindow
    {
        /// <summary>Handles Esc in place of closing the window, when set.</summary>
        public EventHandler EscCloseWindowEvent { get; set; }

        /// <summary>Whether Esc closes the window.</summary>
        public bool Enable_close_window { get; set; }

        /// <summary>Lets the content of the caption bar's title take the mouse (its buttons can be pressed).</summary>
        public static void SetCanHitInTitle(CaptionBar captionBar)
        {
            captionBar.Title.IsHitTestVisible = true;
        }
    }
}
