/*
 * Provides the content of the DIY name and confirmation dialogs and builds the window that shows
 * them. Mode picks the content: NormalAdd and Rename show a name box with a live length counter
 * and a validation tip, while Delete, Clear and Repeat show MessageText beside an icon. The left
 * button closes with DialogResult true only when ValidateContent passes, and the right button
 * closes with false. In a name mode, the window's Closing handler catches a name already in
 * RepeatTextList and, for templates, asks in a nested Repeat-mode dialog whether to overwrite it.
 */
using Hevo.Sdk;
using Hevo.UI;
using Hevo.UI.Controls;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Input;
using System.Windows.Media;

namespace Product.FuturePro
{
    public class FuturesTemplateCtrl : UserControl
    {
        /// <summary>
        /// When this is true, a name found in RepeatTextList counts as new, so it gets no duplicate
        /// tip and no overwrite prompt.
        /// </summary>
        public bool IsAllowRepeat { get; set; }
        /// <summary>
        /// When this is false, a duplicate name can never be confirmed: closing is cancelled
        /// instead of offering to overwrite.
        /// </summary>
        public bool IsTemplateSave { get; set; } = true;
        private Grid mainGrid = new Grid();
        /// <summary>
        /// Holds the mode-specific content, and the mode init methods add its rows, columns and
        /// children.
        /// </summary>
        private Grid ContentGrid = new Grid()
        {
            Margin = new Thickness(20, 22, 20, 0)
        };
        private WrapPanel BottomButtonPanel = new WrapPanel()
        {
            VerticalAlignment = VerticalAlignment.Center,
            HorizontalAlignment = HorizontalAlignment.Left,
            Margin = new Thickness(72, 0, 0, 0)
        };
        public OkButton LeftButton = new OkButton()
        {
            Margin = new Thickness(0, 0, 4, 0)
        };
        public Button RightButton = new DialogButton()
        {
            Margin = new Thickness(4, 0, 0, 0)
        };

        HevoIcon image = null;

        // NormalType
        public string DefaultName;
        /// <summary>
        /// The Closing handler and ValidateContent read this box; DefaultName and TipMessageKey are
        /// read only while Mode builds the name content, so they must be assigned before Mode.
        /// </summary>
        public TextBox InputTextBox = new TextBox() { Width = 180, Height = 28, VerticalContentAlignment = VerticalAlignment.Center };
        /// <summary>
        /// Shows the validation message below the input, and only ValidateContent writes to it.
        /// </summary>
        TextBlock tip = new TextBlock() { Height = 28 };

        /// <summary>
        /// 重复类型.
        /// </summary>
        public List<string> RepeatTextList;

        /// <summary>
        /// 系统模板.
        /// </summary>
        public List<string> SystemTemplateNameList;

        ///DeleteType
        public TextBlock MessageText = new TextBlock() { VerticalAlignment = VerticalAlignment.Center ,Padding= new Thickness(0, 0, 0, 10)};
        /// <summary>
        /// Starts false and becomes true only when the user confirms overwriting an existing
        /// template name in the nested dialog.
        /// </summary>
        public bool RepeatOrNot;

        /// <summary>
        /// 对话框内容构造方法.
        /// </summary>
        public FuturesTemplateCtrl()
        {
            InitView();
        }

        private void InitView()
        {
            this.Content = mainGrid;
            // Row 0 sizes itself to the mode content, and row 1 is a fixed 28-pixel strip holding
            // both buttons.
            mainGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(1, GridUnitType.Auto)
            });
            mainGrid.RowDefinitions.Add(new RowDefinition()
            {
                Height = new GridLength(28, GridUnitType.Pixel)
            });

            // Only Delete, Clear and Repeat give the left button a caption key, and the name modes
            // leave it as it is.
            LeftButton.Click += on_leftbutton_click;
            RightButton.SetContentKey("Common.DialogCancel");
            RightButton.Click += on_rightbutton_click;

            BottomButtonPanel.Children.Add(LeftButton);
            BottomButtonPanel.Children.Add(RightButton);

            mainGrid.AddChild(ContentGrid, 0, 0);
            mainGrid.AddChild(BottomButtonPanel, 0, 1);
        }

        FuturesTemplateCtrlType _Mode;
        /// <summary>
        /// 模板类型.
        /// </summary>
        public FuturesTemplateCtrlType Mode
        {
            get { return _Mode; }
            // Each assignment builds its content into the same ContentGrid on top of whatever is
            // already there, and a value without a case builds nothing.
            set
            {
                _Mode = value;
                switch (value)
                {
                    case FuturesTemplateCtrlType.NormalAdd:
                        InitNormalType();
                        break;
                    // Rename uses the same name box and the same validation as NormalAdd.
                    case FuturesTemplateCtrlType.Rename:
                        InitNormalType();
                        break;
                    case FuturesTemplateCtrlType.Delete:
                        InitDeleteType();
                        break;
                    case FuturesTemplateCtrlType.Clear:
                        InitClearType();
                        break;
                    case FuturesTemplateCtrlType.Repeat:
                        InitRepeatType();
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// 对话框TIP的key.
        /// </summary>
        public string TipMessageKey { get; set; }

        /// <summary>
        /// 初始化名称保存类型.
        /// </summary>
        private void InitNormalType()
        {
            image = new HevoIcon("DrawingGroup.BlueAsk", "brushes.blue", BrushKeys.C4) { SizePattern = IconSizePattern.Normal };
            image.HorizontalAlignment = HorizontalAlignment.Center;
            Label title = new Label();
            title.SetForegroundKey(BrushKeys.C1);
            title.SetFontSizeKey(FontKeys.Small);

            DockPanel mainPanel = new DockPanel()
            {
                Margin = new Thickness(20, 0, 0, 0)
            };

            // Two auto-height rows, plus an auto-width column beside a star column, hold the icon,
            // the title and the input panel.
            Helpers.LoopAction(2, () => { ContentGrid.RowDefinitions.Add(new RowDefinition() { Height = GridLength.Auto }); });
            ContentGrid.AddColumns(new GridLength(1, GridUnitType.Auto), new GridLength(1, GridUnitType.Star));
            ContentGrid.AddChild(image, 0, 1, 0, 2);
            ContentGrid.AddChild(title, 1, 1, 0, 1);
            ContentGrid.AddChild(mainPanel, 1, 1, 1, 1);

            TextBlock TIP = new TextBlock() {  Padding=new Thickness(0,0,0,8) };
            // TipMessageKey has to be set already, because it is read only at this point.
            TIP.SetUIText(TipMessageKey);
            DockPanel.SetDock(TIP, Dock.Top);
            mainPanel.Children.Add(TIP);

            TextBlock CharCountTip = new TextBlock()
            {
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Center,
                Width = 70,
                Padding = new Thickness(4, 0, 0, 0)
            };
            DockPanel childPanel = new DockPanel();
            childPanel.Children.Add(InputTextBox);
            childPanel.Children.Add(CharCountTip);
            DockPanel.SetDock(childPanel, Dock.Top);
            mainPanel.Children.Add(childPanel);

            DockPanel.SetDock(tip, Dock.Top);
            mainPanel.Children.Add(tip);
            tip.HorizontalAlignment = HorizontalAlignment.Left;
            tip.SetForegroundKey(BrushKeys.DataRise);

            // Every edit refreshes the counter and the tip; for example, typing abc shows (3/10),
            // and an eleventh character makes ValidateContent report that the name is too long.
            InputTextBox.TextChanged += (o, e) =>
            {
                int len = InputTextBox.Text.Length;
                CharCountTip.Text = $"({len}/10)";
                this.ValidateContent();
            };

            //初始化文本框内容
            string text = "";
            if (!string.IsNullOrEmpty(DefaultName))
                text = DefaultName;
            // With a DefaultName, this assignment raises TextChanged so the counter and tip
            // reflect it at once; with none, the text stays empty and the counter stays blank
            // until the first edit.
            InputTextBox.Text = text;
            InputTextBox.Focus();
            // Places the caret after the default name.
            InputTextBox.SelectionStart = InputTextBox.Text.Length;
        }
        /// <summary>
        /// 初始化删除类型.
        /// </summary>
        private void InitDeleteType()
        {
            image = new HevoIcon("DrawingGroup.About") { SizePattern = IconSizePattern.Normal, Margin = new Thickness(0, 0, 10, 0) };
            ContentGrid.AddColumns(new GridLength(1, GridUnitType.Auto), new GridLength(1, GridUnitType.Star));
            ContentGrid.AddChild(image, 0, 0);
            ContentGrid.AddChild(MessageText, 1, 0);
            // Delete has no input to check, so ValidateContent passes and the left button closes
            // the dialog at once.
            LeftButton.SetContentKey("Common.DialogDelete");
        }

        /// <summary>
        /// 初始化清除类型.
        /// </summary>
        private void InitClearType()
        {
            image = new HevoIcon("DrawingGroup.About") { SizePattern = IconSizePattern.Normal, Margin = new Thickness(0, 0, 10, 0) };
            ContentGrid.AddColumns(new GridLength(1, GridUnitType.Auto), new GridLength(1, GridUnitType.Star));
            ContentGrid.AddChild(image, 0, 0);
            ContentGrid.AddChild(MessageText, 1, 0);
            LeftButton.SetContentKey("Common.DialogClear");
            // Only Clear confirms with Enter; it calls the left button's handler directly with
            // null event args, and that handler finds the window from LeftButton.
            this.PreviewKeyDown += (sender, e) =>
            {
                if (e.Key == Key.Enter)
                {
                    on_leftbutton_click(LeftButton, null);
                }
            };
        }
        /// <summary>
        /// 初始化重复类型.
        /// </summary>
        private void InitRepeatType()
        {
            image = new HevoIcon("DrawingGroup.About") { SizePattern = IconSizePattern.Normal, Margin = new Thickness(0, 0, 10, 0) };
            ContentGrid.AddColumns(new GridLength(1, GridUnitType.Auto), new GridLength(1, GridUnitType.Star));
            ContentGrid.AddChild(image, 0, 0);
            ContentGrid.AddChild(MessageText, 1, 0);
            // Repeat is the nested overwrite prompt opened by MakeNotifyWindow's Closing handler,
            // and its left button confirms the overwrite.
            LeftButton.SetContentKey("FuturesDiy.DialogCover");
        }

        private void on_leftbutton_click(object sender, RoutedEventArgs e)
        {
            // A failed check keeps the dialog open, with the tip showing the reason.
            if (!this.ValidateContent())
                return;

            // The window is found from the clicked button; setting DialogResult closes it and, for
            // a window built by MakeNotifyWindow, runs its Closing handler.
            Window.GetWindow(sender as DependencyObject).DialogResult = true;
        }

        private void on_rightbutton_click(object sender, RoutedEventArgs e)
        {
            // A false result passes through MakeNotifyWindow's Closing handler without being acted
            // on, so cancel closes that window.
            Window.GetWindow(sender as DependencyObject).DialogResult = false;
        }

        public HevoWindow MakeNotifyWindow(object Content, double width, double height, WindowStartupLocation lacation, Window owner, string MessageStr)
        {
            HevoWindow module_window = new HevoWindow(false, false)
            {
                Content = Content,
                Owner = owner,
                Width = width,
                Height = height,
                WindowStartupLocation = lacation
            };
            module_window.Focus();
            module_window.HideMaxAndMinBtn();

            // 设置标题为当前显示的 page 项名称
            module_window.Loaded += (sender, e) =>
            {
                // The title is set from the resource key in MessageStr once the window has loaded.
                module_window.SetTitleContentByKey(MessageStr);
                module_window.CaptionBar.Title.Margin = new Thickness(5, 0, 0, 0);
            };

            // Runs on every close but acts only in a name mode, when the result is true and the
            // typed name is in RepeatTextList without IsAllowRepeat; ValidateContent lets such a
            // name through so that it reaches this check.
            module_window.Closing += (sender, e) =>
            {
                if (this.Mode == FuturesTemplateCtrlType.NormalAdd || this.Mode == FuturesTemplateCtrlType.Rename)
                {
                    //新增DIY布局的时候
                    if ((sender as HevoWindow).DialogResult != null)
                    {
                        if ((sender as HevoWindow).DialogResult.Value == true)
                        {
                            //this.RepeatTextList中包含输入的名称则提示重复是否覆盖
                            if (this.RepeatTextList != null && this.RepeatTextList.Contains(InputTextBox.Text)&&!IsAllowRepeat)
                            {
                                // When IsTemplateSave is false, the close is cancelled and the
                                // duplicate-name tip from ValidateContent stays on screen.
                                if (!IsTemplateSave)
                                {
                                    e.Cancel = true;
                                    return;
                                }
                                // The nested prompt shows the name as an inline TextBlock inside
                                // the message and opens modally over the same owner at 310 by 140.
                                FuturesTemplateCtrl RepeatCtrl = new FuturesTemplateCtrl();
                                RepeatCtrl.Mode = FuturesTemplateCtrlType.Repeat;
                                RepeatCtrl.MessageText.Inlines.Add("模板\"");
                                RepeatCtrl.MessageText.Inlines.Add(new TextBlock() { Text = InputTextBox.Text });
                                RepeatCtrl.MessageText.Inlines.Add("\"已存在,要覆盖吗?");
                                RepeatCtrl.MessageText.TextWrapping = TextWrapping.Wrap;
                                var window = RepeatCtrl.MakeNotifyWindow(RepeatCtrl, 310, 140, WindowStartupLocation.CenterOwner, owner, "Common.Tip");
                                bool? result = window.ShowDialog();
                                // Confirming lets this close go ahead with RepeatOrNot set, while
                                // any other result cancels the close and returns the user to the
                                // name box.
                                if (result.Value)
                                {
                                    this.RepeatOrNot = true;
                                    return;
                                }
                                else
                                {
                                    e.Cancel = true;
                                    return;
                                }
                            }
                        }
                    }
                }
            };
            return module_window;
        }

        private bool ValidateContent()
        {
            // The confirmation modes have nothing to validate.
            if (this.Mode == FuturesTemplateCtrlType.Delete || this.Mode == FuturesTemplateCtrlType.Repeat || this.Mode == FuturesTemplateCtrlType.Clear)
                return true;

            bool isValid = false;
            int len = this.InputTextBox.Text.Length;
            // The checks run in this order and the first match wins; the pattern rejects
            // backslash, slash, colon, asterisk, angle brackets and the pipe, so a:b fails here
            // before any length check.
            if (Regex.IsMatch(this.InputTextBox.Text, @"[\\\/:*<>|]"))
            {
                this.tip.Text = "不能包含特殊字符";
            }
            else if (len <= 0)
            {
                this.tip.Text = "名称不能为空";
            }
            else if (len > 10)
            {
                // Ten is the same limit the counter shows, so a ten-character name passes and an
                // eleven-character name fails.
                this.tip.Text = "名称过长";
            }
            else if (this.SystemTemplateNameList != null && this.SystemTemplateNameList.Contains(this.InputTextBox.Text))//输入的名字与系统模板的名字相同，提示不能保存
            {
                // A system template name is refused even when IsAllowRepeat is true, because this
                // check comes before the duplicate check.
                this.tip.Text = "模板名称不能与系统模板名称相同";
            }
            else if (this.RepeatTextList != null && this.RepeatTextList.Contains(this.InputTextBox.Text) && !IsAllowRepeat)//RepeatTextList中包含输入的字符,提示重复是后续合并处理
            {
                string _type = IsTemplateSave ? "模板" : "布局";
                this.tip.Text = _type + "名称已存在";
                // A duplicate counts as valid so the dialog can close and the Closing handler can
                // decide whether to overwrite.
                isValid = true;
            }
            else
            {
                // Clearing the tip removes any message left by an earlier keystroke.
                this.tip.Text = string.Empty;
                isValid = true;
            }

            return isValid;//返回true,保存后关闭提示框，返回false不允许进行合并处理
        }
    }
}
