/*
 * Edits which indices the quote bar shows. The chosen items sit as removable TitleBoxSeachItem
 * chips in a rich text box, and four grids below hold the preset indices not yet chosen, grouped
 * by market. Picking runs through chained ObservableCollection events: removing a control from a
 * group list moves it into AllControlList, which adds a TempItemInputBox to MainControlList, which
 * appends a Run ending in ";" that a deferred dispatcher call turns into a chip. Removing an entry
 * runs the chain backwards and puts the control back in its grid. Text typed against the
 * ThickingListBoard reaches MainControlList through TxtInputList instead. Whenever the board
 * becomes visible it reloads the saved list from the IIndexConfig, and Save writes MainControlList
 * back in chip order.
 */
using Hevo.Core;
using Hevo.CompositeControl;
using Hevo.UI;
using Hevo.UI.Controls;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Documents;
using System.Windows.Media;
using static Hevo.UI.Controls.BorderExtension;
using static Hevo.UI.Controls.TextBlockExtension;
using System;
using System.Windows.Input;
using Hevo.Sdk;
using Flight.Base;
using Flight.BusinessModule;
using System.Windows.Threading;
using Microsoft.Win32;
using InputLanguage = System.Windows.Forms.InputLanguage;

namespace Product.FuturePro
{
    /// <summary>
    /// Must be placed as the direct content of a HevoWindow, because the save and cancel handlers
    /// cast Parent to HevoWindow to close the dialog.
    /// </summary>
    public class QuoteBarConfigBoard : UserControl
    {
        /// <summary>
        /// Chosen indices, in chip order. Adding an entry whose FromId is userCtrl appends a Run to
        /// the text box. Removing an entry sends grid-picked controls back to their grid through
        /// AllControlList, or drops the matching Run from TxtInputList. The count of this list is
        /// what MaxCount limits and what the counter shows.
        /// </summary>
        public ObservableCollection<TempItemInputBox> MainControlList = new ObservableCollection<TempItemInputBox>();
        /// <summary>
        /// Holds the grid controls that are currently chosen. An Add here creates a MainControlList
        /// entry. A Remove here puts the control back into the group list named by its Id.
        /// </summary>
        private ObservableCollection<ItemControl> AllControlList;
        /// <summary>
        /// The four lists below each feed one grid of unchosen indices. Removing a control from a
        /// list chooses it by moving it into AllControlList. Adding a control re-sorts the list and
        /// lays out its grid again.
        /// </summary>
        private ObservableCollection<ItemControl> _chinaFuturesListControl;
        private ObservableCollection<ItemControl> _listControlOne;
        private ObservableCollection<ItemControl> _listControlTwo;
        private ObservableCollection<ItemControl> _listControlThree;
        /// <summary>
        /// Static, so it is shared by every board. When it holds three or more items,
        /// OnInputTextChanged does nothing.
        /// </summary>
        public static ObservableCollection<Security> SecurityInputboxList = new ObservableCollection<Security>();
        /// <summary>
        /// Runs built from text entered through the ThickingListBoard. Each Add produces a
        /// MainControlList entry with FromId txt, and that entry's removal takes the Run back out.
        /// </summary>
        public ObservableCollection<Run> TxtInputList = new ObservableCollection<Run>();
        private IIndexConfig _configger;
        public static bool IsReload = false;
        /// <summary>
        /// Upper bound on MainControlList.Count. Reaching it turns the counter red, blocks further
        /// grid clicks and most keys, and switches the input language.
        /// </summary>
        public int MaxCount { get; set; }
        /// <summary>
        /// Snapshot of the chip containers taken on Backspace. TextChangedForRemove compares it
        /// with the chips left afterwards to find which ones were deleted.
        /// </summary>
        public List<InlineUIContainer> RemoveEventList = new List<InlineUIContainer>();
        /// <summary>
        /// Set by Backspace so that the next TextChanged does removal bookkeeping. Grid clicks
        /// clear it so their own text changes are not mistaken for deletions.
        /// </summary>
        private bool _isFromBack = false;
        private Grid _grid;
        private Grid _gridTwo;
        private Grid _gridThree;
        private Grid _chinaFuturesGrid;
        DockPanel _titleDock;
        /// <summary>
        /// True while InvokeAddNewQueryItem or AddNewQueryItem rewrites the paragraph, so
        /// OnInputTextChanged ignores the changes those methods cause themselves.
        /// </summary>
        private bool _isAdding = false;
        /// <summary>
        /// Set when a typed run is longer than _maxLength. While it is set, OnInputHotKeyHandle
        /// marks most keys handled; Backspace is not affected because it returns earlier.
        /// </summary>
        private bool _isMax = false;
        /// <summary>
        /// A run longer than 33 characters, e.g. 34, sets _isMax.
        /// </summary>
        private const int _maxLength = 33;
        /// <summary>
        /// Height given to every chip created in this class.
        /// </summary>
        private const double _itemHeight = 24;

        /// <summary>
        /// Start position of the ThickingListBoard. Its Left value is also the base to which the
        /// caret's x position is added when the board follows typed text.
        /// </summary>
        private Thickness _thickingDefaultMargin = new Thickness(65, 70, 0, 0);
        private RichTextBoxHotKeyControl _inputBox;
        /// <summary>
        /// The chip whose close glyph is currently shown, so that the glyph can be hidden when the
        /// mouse moves elsewhere.
        /// </summary>
        private TitleBoxSeachItem _mouseOverZH;
        private ThickingListBoard _thickingBoard;
        private DialogButton _btnRecover;
        private StackPanel _rootpanel;
        /// <summary>
        /// The pending deferred chip conversion. While it is non-null, OnInputTextChanged starts no
        /// second conversion and typed keys are marked handled. InvokeAddNewQueryItem sets it back
        /// to null.
        /// </summary>
        private DispatcherOperation _invokeOperation;
        private GridHotKeyControl _editGrid;
        /// <summary>
        /// The only block of the text box document. It holds typed Runs and InlineUIContainers that
        /// wrap TitleBoxSeachItem chips.
        /// </summary>
        public Paragraph Paragraph;
        /// <summary>
        /// Counter text in the form "(count/MaxCount)". It is shown red when the list is full.
        /// </summary>
        private TextBlock _liveOrDie = new TextBlock();
        /// <summary>
        /// Input language to restore when the list drops below full and when the dialog is saved or
        /// cancelled. It is taken at construction and again whenever the list is one short of
        /// MaxCount.
        /// </summary>
        private InputLanguage _lastInputLanguage;
        /// <summary>
        /// Set by the "恢复默认" button, so that Save writes the default document instead of the
        /// current list. Any change to AllControlList clears it again.
        /// </summary>
        private bool _isResetDefualt = false;
        /// <summary>
        /// Set when an arrow, Return or Space key has been passed to the ThickingListBoard. The
        /// Return/Space branch reads it to skip AddNewQueryItem.
        /// </summary>
        private bool _isFromThickingDown = false;
        /// <summary>
        /// Remembers that ChangeinputToEnglish switched the language, so the TextChanged handler
        /// restores _lastInputLanguage only in that case.
        /// </summary>
        private bool _isSwitchedToEnglish = false;
        /// <summary>
        /// Raised on Save after the configuration has been written and before the parent window
        /// closes.
        /// </summary>
        public event Action SaveData;

        /// <summary>
        /// The board edits the indices of <paramref name="config"/>, at most <paramref name="maxCount"/>.
        /// The lists are chained only after the grids are built, since their change handlers lay
        /// the grids out again.
        /// </summary>
        public QuoteBarConfigBoard(IIndexConfig config, int maxCount)
        {
            _configger = config;
            MaxCount = maxCount;
            AllControlList = new ObservableCollection<ItemControl>();
            _chinaFuturesListControl = new ObservableCollection<ItemControl>();
            _listControlOne = new ObservableCollection<ItemControl>();
            _listControlTwo = new ObservableCollection<ItemControl>();
            _listControlThree = new ObservableCollection<ItemControl>();
            Paragraph = new Paragraph();
            _inputBox = new RichTextBoxHotKeyControl();
            _thickingBoard = new ThickingListBoard();
            _btnRecover = new DialogButton("恢复默认");
            _rootpanel = new StackPanel();
            _editGrid = new GridHotKeyControl();
            _titleDock = new DockPanel();
            // The timers and popups are created here because ShowBeforeTip and ShowAfterTip,
            // called just below, set them up and would dereference null without them.
            _beforeTipTimer = new DispatcherTimer();
            _beforeTipPopup = new Popup();
            _afterTipTimer = new DispatcherTimer();
            _afterTipPopup = new Popup();
            // Keeps the language active when the board opens, so save, cancel or dropping below
            // MaxCount can bring it back after an automatic switch.
            _lastInputLanguage = InputLanguage.CurrentInputLanguage;
            ShowBeforeTip();
            ShowAfterTip();
            // Builds the grids and the rest of the UI before the list handlers are hooked. Because
            // of this, filling the group lists during setup raises no layout or selection
            // handlers.
            CreateZHWindowById();
            initObservableList();
            Content = _rootpanel;
        }

        /// <summary>
        /// Builds the whole visual tree (the input box with its counter and help icon, the
        /// scrollable grids of preset indices, and the Recover/Save/Cancel buttons) and wires the
        /// input box events. Any exception here is swallowed, so a failure leaves the board partly
        /// built.
        /// </summary>
        public void CreateZHWindowById()
        {
            try
            {
                // Must run first: it creates _grid, _gridTwo, _gridThree and _chinaFuturesGrid,
                // whose Height is set further down.
                Initialize();
                // Focuses the box when it appears. When it hides, the ThickingListBoard is hidden
                // too, so it does not stay over the grids.
                _inputBox.IsVisibleChanged += (sender, e) =>
                {
                    if (_inputBox.IsVisible)
                    {
                        InputBoxShowed();
                    }
                    else
                    {
                        if (_thickingBoard != null)
                        {
                            _thickingBoard.Visibility = Visibility.Hidden;
                        }
                    }
                };
                _inputBox.PreviewMouseMove += OnPreviewMouseOver;
                _inputBox.PreviewMouseDown += OnPreviewInputMouseDown;
                FlowDocument flowDocument = new FlowDocument();
                flowDocument.Blocks.Add(Paragraph);

                _inputBox.Document = flowDocument;

                // TextChanged handlers run in the order they are added. Removal bookkeeping comes
                // first, then chip conversion, then the language check, which therefore sees the
                // count after any removal.
                _inputBox.TextChanged += TextChangedForRemove;

                _inputBox.TextChanged += OnInputTextChanged;
                // Switches to an en-US input language once the list is full. As soon as the count
                // drops below MaxCount, it restores the language it replaced, but only if it was
                // the one that switched it.
                _inputBox.TextChanged += (s, e) =>
                {
                    try
                    {
                        if (MainControlList.Count.Equals(MaxCount))
                        {
                            ChangeinputToEnglish();
                        }
                        else if (_isSwitchedToEnglish)
                        {
                            _isSwitchedToEnglish = false;
                            if (_lastInputLanguage != null)
                            {
                                InputLanguage.CurrentInputLanguage = _lastInputLanguage;
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }


                };
                // With undo off, Ctrl+Z cannot bring back chips or runs behind the list handlers'
                // backs.
                _inputBox.IsUndoEnabled = false;
                _inputBox.PreviewKeyDownAction += OnInputHotKeyHandle;
                _thickingBoard.Width = 250;
                _thickingBoard.HorizontalAlignment = HorizontalAlignment.Left;
                _thickingBoard.VerticalAlignment = VerticalAlignment.Top;
                _thickingBoard.Margin = _thickingDefaultMargin;
                // Each time the board is shown, it discards the current picks and reloads the
                // saved configuration, so unsaved edits from an earlier opening do not survive.
                IsVisibleChanged += (s, e) =>
                {
                    if (IsVisible)
                    {
                        SetDefaultGroupLayout();
                    }
                };
                Separator separator = new Separator()
                {
                    Height = 1,
                    Margin = new Thickness(0, 2, 0, 2)
                };
                TextBlock tb_intor = new TextBlock();
                tb_intor.Text = "可添加指数:";
                tb_intor.SetFontSizeKey("FontSize.Normal");
                tb_intor.Margin = new Thickness(2, 12, 1, 0);

                // Rows are added below in the order r0, r, r6, r2, r3, r4, which gives row 0 a
                // height of 32 for the input line. Row 1, holding the separator, and row 4 have
                // height 0. Rows 2, 3 and 5 take the default star height.
                RowDefinition r0 = new RowDefinition();
                r0.Height = new GridLength(32);
                RowDefinition r = new RowDefinition();
                r.Height = new GridLength(0);
                RowDefinition r2 = new RowDefinition();
                RowDefinition r3 = new RowDefinition();
                r3.Height = new GridLength(0);
                RowDefinition r4 = new RowDefinition();
                RowDefinition r6 = new RowDefinition();


                // 630 + 17 + 9 = 656. The input box is 17 narrower, which is 639.
                double _gridWidth = 630.0 + 17.0 + 9;
                _inputBox.Width = _gridWidth - 17;
                int gridHeight = 60;
                _grid.Height = gridHeight;
                _gridTwo.Height = gridHeight;
                _gridThree.Height = gridHeight;
                _chinaFuturesGrid.Height = gridHeight;

                // The scroll bar is hidden, but the stacked grids can still be scrolled inside the
                // bordered area.
                ScrollViewer scrollView = new ScrollViewer() { VerticalScrollBarVisibility = ScrollBarVisibility.Hidden };
                Border border = new Border() { BorderBrush = Theme.Brushes[BrushKeys.Gray1], BorderThickness = new Thickness(1) };
                border.Padding = new Thickness(4);
                StackPanel Stack_ScrollView = new StackPanel() { Orientation = Orientation.Vertical };
                border.Child = scrollView;
                Stack_ScrollView.CanVerticallyScroll = true;
                scrollView.Content = Stack_ScrollView;
                Stack_ScrollView.Children.Add(new TextBlock() { Text = "国内期货系列指数", Margin = new Thickness(7, 0, 0, 0) });
                Stack_ScrollView.Children.Add(new TextBlock() { Height = 7 });
                Stack_ScrollView.Children.Add(_chinaFuturesGrid);
                Stack_ScrollView.Children.Add(new TextBlock() { Text = "沪深A股系列指数", Margin = new Thickness(7, 0, 0, 0) });
                Stack_ScrollView.Children.Add(new TextBlock() { Height = 7 });
                Stack_ScrollView.Children.Add(_grid);
                Stack_ScrollView.Children.Add(new TextBlock() { Height = 14 });
                Stack_ScrollView.Children.Add(new TextBlock() { Text = "港股系列指数", Margin = new Thickness(7, 0, 0, 0) });
                Stack_ScrollView.Children.Add(new TextBlock() { Height = 7 });
                Stack_ScrollView.Children.Add(_gridTwo);
                Stack_ScrollView.Children.Add(new TextBlock() { Height = 14 });
                Stack_ScrollView.Children.Add(new TextBlock() { Text = "美股系列指数", Margin = new Thickness(7, 0, 0, 0) });
                Stack_ScrollView.Children.Add(new TextBlock() { Height = 7 });
                Stack_ScrollView.Children.Add(_gridThree);
                _editGrid.PreviewKeyDownAction += GridHotKeyHandle;
                // The order of these calls fixes the row indexes used by Grid.SetRow below.
                // _titleDock gets no row, so it stays in row 0.
                _editGrid.RowDefinitions.Add(r0);
                _editGrid.RowDefinitions.Add(r);
                _editGrid.RowDefinitions.Add(r6);
                _editGrid.RowDefinitions.Add(r2);
                _editGrid.RowDefinitions.Add(r3);
                _editGrid.RowDefinitions.Add(r4);
                _editGrid.Children.Add(separator);
                _editGrid.Children.Add(tb_intor);
                _editGrid.Children.Add(border);
                _editGrid.Children.Add(_titleDock);
                _editGrid.Children.Add(_thickingBoard);
                Grid.SetRow(tb_intor, 2);
                Grid.SetRow(separator, 1);
                Grid.SetRow(border, 3);
                // Spanning all six rows lets the ThickingListBoard float over the grids as a
                // drop-down, placed by its Margin.
                Grid.SetRowSpan(_thickingBoard, 6);
                _editGrid.ShowGridLines = false;
                _titleDock.Children.Add(_inputBox);
                // Starts as "(0/MaxCount)". The MainControlList handlers update it after each
                // change.
                _liveOrDie.Text = $"({MainControlList.Count}/{MaxCount})";
                _liveOrDie.Margin = new Thickness(5, 4, 0, 0);
                DockPanel.SetDock(_inputBox, Dock.Left);
                _titleDock.Children.Add(_liveOrDie);
                DockPanel.SetDock(_liveOrDie, Dock.Left);
                HevoIcon int_help = new HevoIcon("GeometryGroup.SysSetting.About")
                {
                    Margin = new Thickness(4, 0, 0, 0)
                };
                ToolTip tip1 = new ToolTip();
                tip1.Content = "指数栏显示的指数会根据\r\n指数栏宽度进行自适应";
                int_help.ToolTip = tip1;
                ToolTipService.SetHorizontalOffset(int_help, -60);
                _titleDock.Children.Add(int_help);
                DockPanel.SetDock(int_help, Dock.Left);

                _rootpanel.Children.Add(_editGrid);
                StackPanel panel = new StackPanel() { Height = 50, Orientation = Orientation.Horizontal };
                // BeforeHand_ReSet is set before the default items arrive, so their chips take
                // each run's own tag. _isResetDefualt is set only after ResetToDefault, because
                // that call changes AllControlList, whose handler clears the flag.
                _btnRecover.Click += (s, e) =>
                {
                    BeforeHand_ReSet = true;
                    Paragraph.Inlines.Clear();
                    ResetToDefault();
                    _isResetDefualt = true;
                };

                panel.Children.Add(_btnRecover);
                panel.Children.Add(new TextBlock { Width =441 });

                OkButton ok_btn = new OkButton("Common.DialogSave");
                _btnRecover.Margin = new Thickness(0, 0, 0, 0);
                // Save path. An empty list only shows the "请至少添加一个指数" tip and leaves the dialog
                // open.
                ok_btn.Click += (s, e) =>
                {
                    try
                    {
                        // The language that was active before any automatic switch is restored
                        // first, so leaving the dialog never leaves the keyboard switched.
                        InputLanguage.CurrentInputLanguage = _lastInputLanguage;
                        if (MainControlList.Count == 0)
                        {
                            BeforeTipOpen();
                        }
                        else
                        {
                            // In reset mode the configuration writes its default document, and the
                            // current list is not written.
                            if (_isResetDefualt)
                            {
                                _isResetDefualt = false;
                                string username = Helpers.GetCurUserName();
                                _configger.Greate_Default_Doc();
                                SaveData();
                                ((HevoWindow)Parent).Close();
                            }
                            else
                            {
                                // Writes the entries in their current order, then empties
                                // MainControlList one item at a time so each Remove handler puts
                                // grid controls back before the paragraph is cleared.
                                WirteToXMLSetState();
                                int savedCount = MainControlList.Count;
                                for (int i = 0; i < savedCount; i++)
                                {
                                    MainControlList.RemoveAt(0);
                                }
                                Paragraph.Inlines.Clear();
                                SaveData();
                                ((HevoWindow)Parent).Close();
                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                };
                DialogButton cancel_btn = new DialogButton("Common.DialogCancel");
                // Cancel discards the picks without writing anything. Each RemoveAt(0) still runs
                // the Remove handler, so grid controls go back to their grids.
                cancel_btn.Click += (s, e) =>
                {
                    try
                    {
                        InputLanguage.CurrentInputLanguage = _lastInputLanguage;
                        int count = MainControlList.Count;
                        for (int i = 0; i < count; i++)
                        {
                            MainControlList.RemoveAt(0);
                        }
                        if (count != 0)
                        {
                            Paragraph.Inlines.Clear();
                        }
                        _liveOrDie.Text = $"({MainControlList.Count}/{MaxCount})";
                        ((HevoWindow)Parent).Close();
                    }
                    catch (Exception)
                    {
                    }
                };
                panel.Children.Add(ok_btn);
                panel.Children.Add(new TextBlock { Width = 13 });
                panel.Children.Add(cancel_btn);
                _rootpanel.Children.Add(panel);
            }
            catch (Exception)
            {
            }
        }
        /// <summary>
        /// Key filter for the grid area. Ctrl+R is swallowed. When the list is full, every key
        /// except Delete, Backspace and the four arrows is blocked and the "添加已达上限" tip is shown.
        /// </summary>
        private void GridHotKeyHandle(HotkeyEnum hotkeyEnum, object o, KeyEventArgs e)
        {
            if (e.IsKeyPack(Key.R, ModifierKeys.Control))
            {
                e.Handled = true;
                return;
            }
            // At MaxCount - 1 the current language is saved, so the one in use just before the
            // list fills is the one restored later.
            if (MainControlList.Count.Equals(MaxCount))
            {
                ChangeinputToEnglish();
            }
            else if (MainControlList.Count.Equals(MaxCount - 1))
            {
                _lastInputLanguage = InputLanguage.CurrentInputLanguage;
            }
            if (MainControlList.Count.Equals(MaxCount) && e.Key != Key.Delete && e.Key != Key.Back && e.Key != Key.Left && e.Key != Key.Up && e.Key != Key.Right && e.Key != Key.Down)
            {
                AfterTipOpen();
                e.Handled = true;
                return;
            }



        }
        /// <summary>
        /// Rebuilds MainControlList in the left-to-right order of the chips. Each chip's Tag
        /// security is matched back to an entry to copy its FromId and SortId. Because the save
        /// routine writes MainControlList in order, this is what makes the saved order follow the
        /// chips.
        /// </summary>
        private void SetSyncMainListBySort()
        {
            ObservableCollection<TempItemInputBox> temp = new ObservableCollection<TempItemInputBox>();
            foreach (Inline inline in Paragraph.Inlines)
            {
                if (inline is InlineUIContainer contai)
                {
                    if (contai.Child is TitleBoxSeachItem item)
                    {
                        TempItemInputBox _temp = new TempItemInputBox();
                        if (item.Tag != null && item.Value != null)
                        {
                            _temp.Name = item.Value;
                            _temp.Securityzs = (Security)item.Tag;
                            foreach (var item1 in MainControlList)
                            {
                                if (item1.Securityzs.Equals(_temp.Securityzs))
                                {
                                    _temp.FromId = item1.FromId;
                                    _temp.SortId = item1.SortId;
                                }
                            }
                            temp.Add(_temp);

                        }
                    }
                }
            }
            // The overwrite happens only when every chip produced an entry and the counts match;
            // otherwise the list is left unchanged. Index assignment raises Replace, which the
            // MainControlList handler ignores.
            int i = 0;
            foreach (var item in temp)
            {
                if (MainControlList.Count.Equals(temp.Count))
                {
                    MainControlList[i] = item;
                    i += 1;

                }
            }

        }
        /// <summary>
        /// Picks the first installed language whose culture is en-US or whose layout name is
        /// "美式键盘". If none matches, the language stays as it is and no switch is recorded.
        /// </summary>
        private void ChangeinputToEnglish()
        {
            foreach (InputLanguage lang in InputLanguage.InstalledInputLanguages)
            {
                if (lang.Culture.Name.Trim().Equals("en-US") || lang.LayoutName.Trim().Equals("美式键盘"))
                {
                    InputLanguage.CurrentInputLanguage = lang;
                    _isSwitchedToEnglish = true;
                    break;
                }
            };
        }
        /// <summary>
        /// Strips every ";" from a name, e.g. "A;" becomes "A". Names come from runs built as name
        /// + ";".
        /// </summary>
        private string RemoveColon(string str)
        {
            if (str.Contains(";"))
            {
                str = str.Replace(";", "");
            }
            return str;
        }
        /// <summary>
        /// Runs after a Backspace has changed the text. It finds the chip containers that were in
        /// the snapshot but are gone now, and removes the MainControlList entries whose security
        /// equals each lost chip's Tag. Tags were set from the list just before the key took
        /// effect.
        /// </summary>
        private void TextChangedForRemove(object sender, System.Windows.Controls.TextChangedEventArgs e)
        {

            try
            {
                if (!_isFromBack)
                {
                    return;
                }
                _isFromBack = false;
                List<InlineUIContainer> addList = new List<InlineUIContainer>();

                List<InlineUIContainer> removeEvent = new List<InlineUIContainer>();

                foreach (Inline inline in Paragraph.Inlines)
                {

                    if (inline is InlineUIContainer contai)
                    {
                        addList.Add(contai);
                    }
                }
                // Reference comparison: containers that are still in the paragraph are kept, and
                // only the ones the deletion took out are collected.
                foreach (var item in RemoveEventList)
                {
                    if (!addList.Contains(item))
                    {
                        removeEvent.Add(item);

                    }
                }
                // The Backspace removed only plain text, so there is no entry to remove.
                if (removeEvent.Count == 0)
                {
                    RemoveEventList.Clear();
                    return;
                }
                foreach (var item in removeEvent)
                {
                    if (item.Child is TitleBoxSeachItem beforeRemove)
                    {

                        // The lookup uses the Tag that OnInputHotKeyHandle copied from
                        // MainControlList. If no entry matches, cu is null.
                        var cu = MainControlList.FirstOrDefault(item => item.Securityzs.Equals(beforeRemove.Tag));
                        MainControlList.Remove(cu);
                    }
                }
                RemoveEventList.Clear();

            }
            catch (Exception)
            {
                // If anything fails, both the list and the box are emptied rather than left out of
                // step.
                MainControlList.Clear();
                Paragraph.Inlines.Clear();
                return;
            }
        }

        private DispatcherTimer _beforeTipTimer;
        private Popup _beforeTipPopup;
        private DispatcherTimer _afterTipTimer;
        private Popup _afterTipPopup;
        /// <summary>
        /// Stop then Start restarts the two-second timer, so repeated triggers keep the tip open
        /// for two seconds after the last one.
        /// </summary>
        private void BeforeTipOpen()
        {
            _beforeTipPopup.IsOpen = true;
            _beforeTipTimer.Stop();
            _beforeTipTimer.Start();
        }
        private void AfterTipOpen()
        {
            _afterTipPopup.IsOpen = true;
            _afterTipTimer.Stop();
            _afterTipTimer.Start();
        }

        /// <summary>
        /// Static and shared by all boards. While it is true, the next chip conversion gives each
        /// chip the tag of the run its text came from, not the tag of the run that triggered the
        /// conversion. The conversion clears it.
        /// </summary>
        public static bool BeforeHand_ReSet = false;

        /// <summary>
        /// Restores a saved list. Each security is looked for in the group lists in a fixed order:
        /// China futures, then one, two and three. The first match is removed, which selects it
        /// through the collection events. A security found in no grid becomes a tagged Run plus a
        /// txt-sourced entry, so the saved order is kept.
        /// </summary>
        private void FromResultListResetControl(List<SecurityInformation> list)
        {
            foreach (var item in list)
            {
                var sec = item.security;
                List<ItemControl> reList1 = _chinaFuturesListControl.Where((f) => f.Sec.Equals(sec)).ToList();
                if (reList1.Count != 0)
                {
                    _chinaFuturesListControl.Remove(reList1[0]);

                }
                else
                {

                    List<ItemControl> reList = _listControlOne.Where(f => f.Sec.Equals(sec)).ToList();
                    if (reList.Count != 0)
                    {
                        _listControlOne.Remove(reList[0]);

                    }
                    else
                    {
                        List<ItemControl> reList2 = _listControlTwo.Where((f) => f.Sec.Equals(sec)).ToList();
                        if (reList2.Count != 0)
                        {
                            _listControlTwo.Remove(reList2[0]);

                        }
                        else
                        {
                            List<ItemControl> reList3 = _listControlThree.Where((f) => f.Sec.Equals(sec)).ToList();
                            if (reList3.Count != 0)
                            {
                                _listControlThree.Remove(reList3[0]);

                            }
                            else
                            {
                                // The trailing ";" makes OnInputTextChanged turn this run into a
                                // chip. MapText gives the entry FromId txt, so the MainControlList
                                // handler does not append a second Run.
                                Run r = new Run() { Text = item.sName + ";" };
                                r.Tag = item.security;
                                Paragraph.Inlines.Add(r);
                                MainControlList.Add(MapText(r));
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Reads the saved count and then each position, from 1 to count. For example, a count of
        /// "3" fetches positions 1, 2 and 3.
        /// </summary>
        public void ReadToXMLSetState()
        {
            // The count string is converted to a 16-bit integer, so the value must be numeric and
            // fit in a short.
            int count = Convert.ToInt16(_configger.GetAGoupCount());
            List<SecurityInformation> list = new List<SecurityInformation>();
            for (int i = 0; i < count; i++)
            {
                SecurityInformation security1 = _configger.GetSecurityInformation(i + 1);
                list.Add(security1);
            }
            FromResultListResetControl(list);
        }
        /// <summary>
        /// Empties the current selection, where each removal returns grid items, clears the box,
        /// reloads from the configuration, and puts the caret at the end.
        /// </summary>
        private void SetDefaultGroupLayout()
        {
            ObservableCollection<TempItemInputBox> listCopy = new ObservableCollection<TempItemInputBox>();
            int count = MainControlList.Count;
            for (int i = 0; i < count; i++)
            {
                listCopy.Add(MainControlList[i]);
            }
            for (int i = 0; i < count; i++)
            {
                MainControlList.RemoveAt(0);
            }
            if (Paragraph.Inlines.Count != 0)
            {
                Paragraph.Inlines.Clear();
            }
            ReadToXMLSetState();
            SetPointerEnd();
        }
        /// <summary>
        /// Focuses the box and collapses the selection at the document end, so new typing follows
        /// the last chip.
        /// </summary>
        public void SetPointerEnd()
        {
            _inputBox.Focus();
            TextPointer end = _inputBox.Document.ContentEnd;
            _inputBox.Selection.Select(end, end);
        }
        /// <summary>
        /// Replaces the selection with the first item of group one and the first one or two China
        /// futures items. MainControlList is emptied first, so each group is back in full, sorted
        /// by SelfIndex, before RemoveAt(0) takes the lowest one.
        /// </summary>
        public void ResetToDefault()
        {
            //重置指数栏到出厂默认配置
            if (_chinaFuturesListControl != null && _listControlOne != null)
            {
                if (MainControlList.Count != 0)
                {
                    int count = MainControlList.Count;
                    for (int i = 0; i < count; i++)
                    {
                        MainControlList.RemoveAt(0);
                    }
                }
                // Each RemoveAt selects that control. With MaxCount 3 this gives three picks, and
                // with MaxCount 2 only two.
                _listControlOne.RemoveAt(0);
                _chinaFuturesListControl.RemoveAt(0);
                if (MaxCount > 2)
                {
                    _chinaFuturesListControl.RemoveAt(0);
                }


            }
        }
        /// <summary>
        /// Builds the centred "请至少添加一个指数" popup once. BeforeTipOpen shows it, and the timer closes
        /// it after two seconds. StaysOpen false also closes it on an outside click.
        /// </summary>
        public void ShowBeforeTip()
        {
            TextBlock tbBlock = null;
            Label tip = new Label() { Padding = new Thickness(5, 2, 5, 2) };
            var border = new Border() { CornerRadius = new CornerRadius(3), Child = tip };
            border.SetBackgroundKey(BrushKeys.L2);
            _beforeTipPopup.Child = border;

            tbBlock = new TextBlock() { Text = "请至少添加一个指数" };
            tip.Content = tbBlock;
            _beforeTipPopup.Margin = new Thickness(0, 400, 0, 0);
            _beforeTipPopup.PlacementTarget = this;
            tip.Width = double.NaN;
            tip.MaxWidth = 450;
            tip.Height = 40;
            tbBlock.SetForegroundKey(BrushKeys.DataUnchanged);
            tbBlock.SetFontSizeKey(FontKeys.Bigger);
            tip.HorizontalContentAlignment = HorizontalAlignment.Center;
            tip.VerticalContentAlignment = VerticalAlignment.Center;
            _beforeTipPopup.Focusable = true;
            _beforeTipPopup.Width = double.NaN;
            _beforeTipPopup.Height = 42;
            _beforeTipPopup.AllowsTransparency = true;
            _beforeTipPopup.Placement = PlacementMode.Center;
            _beforeTipPopup.StaysOpen = false;
            _beforeTipPopup.IsOpen = false;
            // Two seconds. The Tick handler stops the timer itself, so it fires only once per
            // opening.
            _beforeTipTimer.Interval = new TimeSpan(0, 0, 2);
            _beforeTipTimer.Tick += (sender, e1) =>
            {
                _beforeTipPopup.IsOpen = false;
                _beforeTipTimer.Stop();
            };
        }
        /// <summary>
        /// Same construction as ShowBeforeTip, but for the "添加已达上限" message shown when the list is
        /// full.
        /// </summary>
        public void ShowAfterTip()
        {
            TextBlock tbBlock = null;
            Label tip = new Label() { Padding = new Thickness(5, 2, 5, 2) };
            var border = new Border() { CornerRadius = new CornerRadius(3), Child = tip };
            border.SetBackgroundKey(BrushKeys.L2);
            _afterTipPopup.Child = border;

            tbBlock = new TextBlock() { Text = "添加已达上限" };
            tip.Content = tbBlock;
            _afterTipPopup.Margin = new Thickness(0, 400, 0, 0);
            _afterTipPopup.PlacementTarget = this;
            tip.Width = double.NaN;
            tip.MaxWidth = 450;
            tip.Height = 40;
            tbBlock.SetForegroundKey(BrushKeys.DataUnchanged);
            tbBlock.SetFontSizeKey(FontKeys.Bigger);
            tip.HorizontalContentAlignment = HorizontalAlignment.Center;
            tip.VerticalContentAlignment = VerticalAlignment.Center;
            _afterTipPopup.Focusable = true;
            _afterTipPopup.Width = double.NaN;
            _afterTipPopup.Height = 42;
            _afterTipPopup.AllowsTransparency = true;
            _afterTipPopup.Placement = PlacementMode.Center;
            _afterTipPopup.StaysOpen = false;
            _afterTipPopup.IsOpen = false;
            _afterTipTimer.Interval = new TimeSpan(0, 0, 2);
            _afterTipTimer.Tick += (sender, e1) =>
            {
                _afterTipPopup.IsOpen = false;
                _afterTipTimer.Stop();
            };
        }
        /// <summary>
        /// Empties the static list that gates OnInputTextChanged.
        /// </summary>
        private void ClearList()
        {
            if (SecurityInputboxList.Count != 0)
            {
                SecurityInputboxList.Clear();
            }
        }

        /// <summary>
        /// Rough count of characters typed since the last chip was made. Backspace lowers it, and
        /// at zero or below the ThickingListBoard is hidden.
        /// </summary>
        private int _countIndex = 0;
        /// <summary>
        /// Key handling for the input box. Left/Right are blocked while the board is shown, ";" and
        /// "," keys are swallowed, and navigation and confirm keys go to the ThickingListBoard.
        /// Ctrl+C copies chip values, Ctrl+V needs text on the clipboard, and Backspace prepares
        /// removal bookkeeping. Return and Space end the current entry.
        /// </summary>
        public void OnInputHotKeyHandle(HotkeyEnum hotkeyEnum, object o, KeyEventArgs e)
        {
            // The caret must not move away from the run the board is querying.
            if (e.Key.Equals(Key.Left) || e.Key.Equals(Key.Right))
            {
                if (_thickingBoard.Visibility == Visibility.Visible)
                {
                    e.Handled = true;
                    return;
                }

            }
            // During IME composition the real key is in ImeProcessedKey. Letters, and digits in
            // the ranges tested, count as typed characters.
            if (e.Key == Key.ImeProcessed)
            {
                if (e.ImeProcessedKey == Key.A || e.ImeProcessedKey == Key.B || e.ImeProcessedKey == Key.C || e.ImeProcessedKey == Key.D || e.ImeProcessedKey == Key.E || e.ImeProcessedKey == Key.F || e.ImeProcessedKey == Key.G || e.ImeProcessedKey == Key.H || e.ImeProcessedKey == Key.I || e.ImeProcessedKey == Key.J || e.ImeProcessedKey == Key.K || e.ImeProcessedKey == Key.L || e.ImeProcessedKey == Key.M || e.ImeProcessedKey == Key.N || e.ImeProcessedKey == Key.O || e.ImeProcessedKey == Key.P || e.ImeProcessedKey == Key.Q || e.ImeProcessedKey == Key.R || e.ImeProcessedKey == Key.S || e.ImeProcessedKey == Key.T || e.ImeProcessedKey == Key.U || e.ImeProcessedKey == Key.V || e.ImeProcessedKey == Key.W || e.ImeProcessedKey == Key.X || e.ImeProcessedKey == Key.Y || e.ImeProcessedKey == Key.Z)
                {
                    _countIndex += 1;
                }
                else if (e.ImeProcessedKey > Key.NumPad0 && e.ImeProcessedKey < Key.NumPad9)
                {
                    if (e.ImeProcessedKey != Key.Return && e.ImeProcessedKey != Key.Space && e.ImeProcessedKey != Key.Back)
                    {
                        _countIndex += 1;
                    }
                }
                else if (e.ImeProcessedKey > Key.D0 && e.ImeProcessedKey < Key.D9)
                {
                    if (e.ImeProcessedKey != Key.Return && e.ImeProcessedKey != Key.Space && e.ImeProcessedKey != Key.Back)
                    {
                        _countIndex += 1;
                    }
                }

            }
            // These are the separators that trigger chip splitting, so they cannot be typed
            // directly.
            if (e.Key.Equals(Key.OemSemicolon) || e.Key.Equals(Key.OemComma))
            {
                e.Handled = true;
                return;
            }
            if (e.Key > Key.A && e.Key < Key.Z || (e.Key > Key.NumPad0 && e.Key < Key.NumPad9 || e.Key > Key.D0 && e.Key < Key.D9))
            {
                _countIndex += 1;
            }

            // These keys are forwarded while the board exists, and the flag records that the board
            // has already seen the key.
            if (e.Key == Key.Down || e.Key == Key.Up || e.Key == Key.Return || e.Key == Key.Space)
            {
                if (_thickingBoard != null)
                {
                    _thickingBoard.HandledKeyDown(o, e);
                    _isFromThickingDown = true;
                }

            }

            // Copies only inlines fully inside the selection: chips give their Value and runs
            // their text, joined with ",". For example, chips A and B selected give "A,B". The key
            // is always marked handled, so the box's own copy never runs.
            if (e.IsKeyPack(Key.C, ModifierKeys.Control))
            {
                TextPointer begin = _inputBox.Selection.Start;
                TextPointer end = _inputBox.Selection.End;
                var str = string.Empty;
                foreach (Inline inline in Paragraph.Inlines)
                {
                    if (inline.ContentStart.CompareTo(begin) >= 0 && inline.ContentEnd.CompareTo(end) <= 0)
                    {
                        string strTemp = string.Empty;
                        if (inline is InlineUIContainer)
                        {
                            strTemp = ((inline as InlineUIContainer).Child as TitleBoxSeachItem).Value;

                        }
                        else if (inline is Run)
                        {
                            strTemp = (inline as Run).Text;
                        }
                        if (!string.IsNullOrEmpty(strTemp))
                        {
                            if (!string.IsNullOrEmpty(str))
                            {
                                str += ",";
                            }
                            str += strTemp;
                        }
                    }
                }
                if (!string.IsNullOrEmpty(str))
                {
                    System.Windows.Clipboard.SetDataObject(str);
                }
                e.Handled = true;
                return;
            }


            // A paste with no text on the clipboard is cancelled.
            if (e.IsKeyPack(Key.V, ModifierKeys.Control) && !System.Windows.Clipboard.ContainsText())
            {
                e.Handled = true;
                return;

            }
            // The key is not marked handled, so the box still performs the deletion. The code
            // records the current chips and their securities for TextChangedForRemove to compare
            // against.
            if (e.Key == Key.Back)
            {
                _countIndex -= 1;
                if (_countIndex <= 0)
                {
                    _thickingBoard.Visibility = Visibility.Hidden;
                }

                // Chip i is paired with MainControlList entry i, and its Tag is set to that
                // entry's security. The pairing assumes the chips and the list share the same
                // order.
                _isFromBack = true;
                foreach (Inline inline in Paragraph.Inlines)
                {

                    if (inline is InlineUIContainer contai)
                    {
                        RemoveEventList.Add(contai);
                    }
                }
                // If the pairing fails partway, for example when there are more entries than
                // chips, the snapshot is rebuilt plainly so the comparison still has the current
                // chips.
                try
                {
                    int count = MainControlList.Count;
                    for (int i = 0; i < count; i++)
                    {
                        if (RemoveEventList[i].Child is TitleBoxSeachItem)
                        {
                            if (MainControlList[i].Securityzs != null)
                            {
                                if (RemoveEventList[i].Child is TitleBoxSeachItem)
                                {
                                    (RemoveEventList[i].Child as TitleBoxSeachItem).Tag = MainControlList[i].Securityzs;
                                }
                            }
                        }
                    }

                }
                catch (Exception)
                {
                    if (RemoveEventList.Count != 0)
                    {
                        RemoveEventList.Clear();
                    }
                    foreach (Inline inline in Paragraph.Inlines)
                    {

                        if (inline is InlineUIContainer contai)
                        {
                            RemoveEventList.Add(contai);
                        }
                    }

                }
                return;
            }
            // The key is suppressed while a run is too long or a conversion is pending, but
            // handling goes on so Return/Space still reset the state below.
            if (_isMax || _invokeOperation != null)
            {
                e.Handled = true;
            }
            List<TitleBoxSeachItem> titleBoxSeach = new List<TitleBoxSeachItem>();
            foreach (Inline inline in Paragraph.Inlines)
            {
                if (inline is InlineUIContainer)
                {
                    titleBoxSeach.Add((inline as InlineUIContainer).Child as TitleBoxSeachItem);
                }
            }
            int m = titleBoxSeach.Count;
            // Ends the current entry. _countIndex is reset and the key is marked handled, so Space
            // or Return never reaches the text.
            if (e.Key == Key.Return || e.Key == Key.Space)
            {
                if (!_isFromThickingDown)
                {
                    AddNewQueryItem();
                }
                _isFromThickingDown = false;
                titleBoxSeach.Clear();
                foreach (Inline inline in Paragraph.Inlines)
                {
                    if (inline is InlineUIContainer)
                    {
                        titleBoxSeach.Add((inline as InlineUIContainer).Child as TitleBoxSeachItem);
                    }
                }
                _countIndex = 0;
                e.Handled = true;

            }
        }
        /// <summary>
        /// False once the shared static list holds three or more items.
        /// </summary>
        private bool IsCanAddSecurityList()
        {
            if (SecurityInputboxList.Count >= 3)
            {
                return false;
            }
            return true;
        }
        public void InputBoxShowed()
        {
            _inputBox.Focus();
        }

        /// <summary>
        /// Shows the close glyph only on the chip under the mouse and hides it on the chip that had
        /// it before. Off text, GetPositionFromPoint with snapping off returns null, and the glyph
        /// is hidden.
        /// </summary>
        private void OnPreviewMouseOver(object o, MouseEventArgs e)
        {

            var position = _inputBox.GetPositionFromPoint(e.GetPosition(_inputBox), false);
            if (position == null)
            {
                if (_mouseOverZH != null)
                {
                    _mouseOverZH.close.Visibility = Visibility.Hidden;
                    _mouseOverZH = null;
                }
                return;
            }
            // The element next to the text position in its logical direction is the chip, if the
            // pointer is over an InlineUIContainer.
            var element = position.GetAdjacentElement(position.LogicalDirection) as UIElement;
            if (element is TitleBoxSeachItem)
            {
                var newzh = element as TitleBoxSeachItem;
                if (_mouseOverZH != null && newzh != _mouseOverZH)
                {
                    _mouseOverZH.close.Visibility = Visibility.Hidden;
                    _mouseOverZH = newzh;
                }

                _inputBox.Cursor = Cursors.Arrow;
                newzh.close.Visibility = Visibility.Visible;
                _mouseOverZH = newzh;
                return;
            }
            if (_mouseOverZH != null)
            {
                _mouseOverZH.close.Visibility = Visibility.Hidden;
                _mouseOverZH = null;
            }

        }

        /// <summary>
        /// Handles clicks in the input box. Clicks are ignored while the board is shown. The right
        /// button clears the context menu and is swallowed. A click in a chip's close area removes
        /// that chip and its MainControlList entry.
        /// </summary>
        private void OnPreviewInputMouseDown(object o, MouseButtonEventArgs e)
        {
            if (_thickingBoard.Visibility == Visibility.Visible)
            {
                e.Handled = true;
                return;
            }
            // ChangedButton is compared by its enum name.
            if (e.ChangedButton.ToString().Equals("Right"))
            {
                _inputBox.ContextMenu = null;
                e.Handled = true;
                return;
            }
            var position = _inputBox.GetPositionFromPoint(e.GetPosition(_inputBox), false);
            if (position == null)
            {
                return;
            }

            try
            {
                var element = position.GetAdjacentElement(position.LogicalDirection) as UIElement;
                if (element != null)
                {
                    if (element is TitleBoxSeachItem)
                    {
                        var usernameTitle = element as TitleBoxSeachItem;
                        var point = e.GetPosition(usernameTitle);
                        var width0 = usernameTitle.ActualWidth;
                        var height = usernameTitle.ActualHeight;
                        // The close area is the strip 10 units wide at the chip's right edge,
                        // excluding its bottom 10 units. For a chip 60 wide and 24 high, a click
                        // at X 55, Y 5 qualifies.
                        if (width0 - 10 < point.X && height - 10 > point.Y)
                        {
                            var container = (usernameTitle.Parent as InlineUIContainer);
                            var _titleBoxSerachItem = container.Child as TitleBoxSeachItem;
                            Security _name = (Security)_titleBoxSerachItem.Tag;
                            Paragraph.Inlines.Remove(container);
                            // Entries are matched by security equality with the chip's Tag. The
                            // first match is removed, and its Remove handler returns grid items.
                            var query0 = MainControlList.Where(item => item.Securityzs.Equals(_name));
                            List<TempItemInputBox> olist = query0.ToList();
                            try
                            {
                                if (olist.Count != 0)
                                {
                                    var top = olist[0];
                                    MainControlList.Remove(top);
                                }
                                else
                                {
                                    // Fallback when no entry matches the Tag. Entry names, with
                                    // ";" stripped, minus the names still shown as chips, leave
                                    // the removed one. For example, entries A, B, C with chips A
                                    // and C left give "B", and the entry named B is removed.
                                    List<string> strlist = new List<string>();
                                    List<string> strNameStrip = this.MainControlList.Select(it => it.Name).ToList();
                                    List<string> listmain = new List<string>();
                                    foreach (string item in strNameStrip)
                                    {
                                        if (item.Contains(";"))
                                        {
                                            string s = item.Replace(";", "");
                                            listmain.Add(s);
                                        }
                                        else
                                        {
                                            listmain.Add(item);
                                        }
                                    }
                                    foreach (Inline inline in Paragraph.Inlines)
                                    {
                                        if (inline is InlineUIContainer contai)
                                        {
                                            var zh = contai.Child as TitleBoxSeachItem;
                                            if (zh != null)
                                            {
                                                if (zh.Value != null)
                                                {
                                                    strlist.Add(zh.Value);
                                                }

                                            }

                                        }
                                    }
                                    if (strlist.Count != 0)
                                    {
                                        foreach (string item in strlist)
                                        {
                                            if (listmain.Contains(item))
                                            {
                                                listmain.Remove(item);
                                            }
                                        }
                                        if (listmain.Count != 0)
                                        {
                                            var query = MainControlList.Where(item => item.Name.Equals(listmain[0]));
                                            List<TempItemInputBox> rlist = query.ToList();
                                            if (rlist.Count != 0)
                                            {
                                                var rt = rlist[0];
                                                MainControlList.Remove(rt);

                                            }
                                        }
                                    }
                                    // With no chips left and one leftover name, the first entry is
                                    // removed.
                                    if (strlist.Count.Equals(0) & listmain.Count.Equals(1) & MainControlList.Count != 0)
                                    {
                                        MainControlList.RemoveAt(0);
                                    }
                                }
                            }
                            catch (Exception)
                            {
                                if (MainControlList.Count != 0)
                                {
                                    MainControlList.RemoveAt(0);
                                }
                            }
                            e.Handled = true;
                            return;
                        }


                    }

                    return;
                }
            }
            catch (Exception)
            {


            }


        }
        private void InputBoxOpen()
        {
            _inputBox.Focus();
        }
        /// <summary>
        /// Watches typed text. A run containing ",", ";", "，" or "；" causes a deferred chip
        /// conversion. Runs longer than _maxLength set _isMax. Otherwise, the run that ends at the
        /// caret is sent to the ThickingListBoard as a query, and the board is moved under it.
        /// </summary>
        public void OnInputTextChanged(object o, System.Windows.Controls.TextChangedEventArgs e)
        {

            if (!IsCanAddSecurityList())
            {
                return;
            }
            // Re-entry guard: changes made while chips are being built, or while a conversion is
            // queued, are not processed again.
            if (_isAdding || _invokeOperation != null)
            {
                return;
            }

            // The runs are copied to a list first, because the deferred work edits
            // Paragraph.Inlines.
            var runs = Paragraph.Inlines.Where(run => run is Run).ToList();
            foreach (Run r in runs)
            {
                var _length = (r as Run).Text.Length;
                if ((r as Run).Text.Contains(","))
                {
                    // The handler unhooks itself before queuing, so the edits made by the
                    // conversion cause no further conversions. InvokeAddNewQueryItem hooks it back
                    // at its end.
                    _inputBox.TextChanged -= OnInputTextChanged;
                    _invokeOperation = Dispatcher.BeginInvoke(new Action<char, Run>(InvokeAddNewQueryItem), ',', r);
                }
                else if ((r as Run).Text.Contains(";"))
                {
                    _inputBox.TextChanged -= OnInputTextChanged;
                    _invokeOperation = Dispatcher.BeginInvoke(new Action<char, Run>(InvokeAddNewQueryItem), ';', r);
                }
                else if ((r as Run).Text.Contains("，"))
                {
                    _inputBox.TextChanged -= OnInputTextChanged;
                    _invokeOperation = Dispatcher.BeginInvoke(new Action<char, Run>(InvokeAddNewQueryItem), '，', r);
                }
                else if ((r as Run).Text.Contains("；"))
                {
                    _inputBox.TextChanged -= OnInputTextChanged;
                    _invokeOperation = Dispatcher.BeginInvoke(new Action<char, Run>(InvokeAddNewQueryItem), '；', r);
                }
                // Runs are centred to line up with the chip containers, which also use
                // BaselineAlignment.Center.
                if (((Inline)r).BaselineAlignment != BaselineAlignment.Center)
                {
                    ((Inline)r).BaselineAlignment = BaselineAlignment.Center;
                }
                if (_length > _maxLength)
                {
                    _isMax = true;
                    break;
                }
                _isMax = false;

                // The board is only driven when no conversion has been queued for this change.
                if (_invokeOperation == null)
                {
                    try
                    {
                        if (r.ContentEnd.CompareTo(_inputBox.CaretPosition) == 0)
                        {
                            // The left edge of the run's first character gives the board's x
                            // offset. For example, x = 120 places the board at left 65 + 120 =
                            // 185, top 33.
                            var tp = r.ContentStart.GetCharacterRect(LogicalDirection.Forward);
                            double x = tp.Left;

                            if (string.IsNullOrEmpty(r.Text))
                            {
                                _thickingBoard.Visibility = Visibility.Hidden;
                                continue;
                            }
                            if (_thickingBoard.GetIwencaiQuery() != r.Text)
                            {
                                _thickingBoard.SetIwencaiQuery(r.Text);
                                _thickingBoard.Margin = new Thickness(_thickingDefaultMargin.Left + x, 33, 0, 0);
                                _thickingBoard.ReleatedRun = r;
                                _thickingBoard.Visibility = Visibility.Visible;

                            }
                        }
                    }
                    catch (Exception)
                    {
                    }
                }
            }
            // With no runs left, for example after all text became chips, there is nothing to
            // query.
            if (runs.Count == 0)
            {
                _thickingBoard.Visibility = Visibility.Hidden;
            }
        }
        /// <summary>
        /// Deferred conversion. The text of all runs is gathered and each run is emptied. The
        /// gathered text is split on the separator, and one chip is inserted for each non-empty
        /// part, either before the next existing chip or before the last inline. Flags are then
        /// cleared, surplus untagged chips are pruned, and the TextChanged handler is hooked back.
        /// </summary>
        public void InvokeAddNewQueryItem(char split, Run runwithSecurity)
        {
            _isAdding = true;
            var inlines = Paragraph.Inlines.ToList();
            String newText = string.Empty;
            Inline lastInline = null;
            List<Object> ITags = new List<object>();
            // Runs are emptied but left in place. Text that comes before an existing chip becomes
            // chips in front of that chip.
            foreach (var inline in inlines)
            {
                lastInline = inline;

                if (inline is Run)
                {
                    var run = inline as Run;
                    newText += run.Text;
                    ITags.Add(run.Tag);
                    run.Text = string.Empty;
                    run.BaselineAlignment = BaselineAlignment.Center;


                }
                else
                {
                    if (!string.IsNullOrEmpty(newText))
                    {
                        var texts = newText.Split(split);
                        foreach (var text in texts)
                        {
                            if (!string.IsNullOrEmpty(text))
                            {
                                var contai = new InlineUIContainer() { BaselineAlignment = BaselineAlignment.Center };
                                var title = new TitleBoxSeachItem { Height = _itemHeight, Value = text };
                                // In reset mode, each chip takes the tag at its position among the
                                // split parts. Without reset mode, every chip takes the tag of the
                                // run that triggered the conversion.
                                if (BeforeHand_ReSet && ITags.Count != 0)
                                {
                                    title.Tag = ITags[texts.ToList().IndexOf(text)];

                                }
                                else
                                {
                                    title.Tag = runwithSecurity.Tag;
                                }


                                contai.Child = title;
                                Paragraph.Inlines.InsertBefore(inline, contai);
                                SetPointerEnd();
                                newText = string.Empty;
                            }
                        }
                        BeforeHand_ReSet = false;
                    }
                }
            }
            // Text after the last chip. For example, runs "A;" (tag SA) and "B;" (tag SB) give
            // "A;B;", which splits into "A", "B" and "". In reset mode the chips get SA and SB by
            // their position among the non-empty parts.
            if (!string.IsNullOrEmpty(newText))
            {
                var texts = newText.Split(split).ToList();
                foreach (var text in texts)
                {
                    if (!string.IsNullOrEmpty(text))
                    {
                        var contai = new InlineUIContainer() { BaselineAlignment = BaselineAlignment.Center };
                        var title = new TitleBoxSeachItem { Height = _itemHeight, Value = text };
                        if (BeforeHand_ReSet)
                        {
                            List<string> ns = texts.Where(it => it != "").ToList();
                            title.Tag = ITags[ns.IndexOf(text)];
                        }
                        else
                        {
                            title.Tag = runwithSecurity.Tag;
                        }

                        contai.Child = title;
                        Paragraph.Inlines.InsertBefore(lastInline, contai);
                        SetPointerEnd();
                        newText = string.Empty;
                    }
                }
                BeforeHand_ReSet = false;
            }
            // Clearing _invokeOperation ends the pending-conversion state that blocks keys and new
            // conversions.
            _isAdding = false;
            _isMax = false;
            _invokeOperation = null;
            List<Run> runList = new List<Run>();
            List<TitleBoxSeachItem> TitleBoxList = new List<TitleBoxSeachItem>();


            foreach (Inline inline in Paragraph.Inlines)
            {
                if (inline is InlineUIContainer contai)
                {
                    if (contai.Child is TitleBoxSeachItem item)
                    {
                        TitleBoxList.Add(contai.Child as TitleBoxSeachItem);
                    }
                }
                else
                {
                    if (inline is Run runA)
                    {
                        runList.Add(runA);
                    }
                }
            }
            // There are more chips than entries, so one chip has no list entry. The first chip
            // whose Tag is null is dropped, and the paragraph is rebuilt from the remaining chip
            // containers only, which discards the empty runs.
            if (TitleBoxList.Count > MainControlList.Count)
            {
                var i = TitleBoxList.Last();
                if (TitleBoxList.Count != 0)
                {
                    TitleBoxList.Remove(i);

                    var query = (from item in Paragraph.Inlines where item is InlineUIContainer select item).ToList();
                    if (query.Count != 0)
                    {

                        var query1 = (from it in query
                                      where (it as InlineUIContainer).Child is
                                                  TitleBoxSeachItem && ((it as InlineUIContainer).Child as TitleBoxSeachItem).Tag == null
                                      select it).ToList();
                        if (query1.Count != 0)
                        {
                            var first = query1.FirstOrDefault();
                            query.Remove(first);
                            Paragraph.Inlines.Clear();
                            foreach (var item in query)
                            {
                                Paragraph.Inlines.Add(item);
                            }
                        }
                    }

                }
            }
            _thickingBoard.Visibility = Visibility.Hidden;
            // Hooks back the handler that OnInputTextChanged removed before queuing this call.
            _inputBox.TextChanged += OnInputTextChanged;
        }
        /// <summary>
        /// Turns all typed run text into a single chip that carries the last non-null run tag. The
        /// chip after the last inline is inserted only when the board's IsCanWriteInBox is set; the
        /// flag is cleared, and the collected Run goes to TxtInputList, which creates its
        /// txt-sourced entry. Returns whether any chip has a value.
        /// </summary>
        public bool AddNewQueryItem()
        {
            _isAdding = true;
            var inlines = Paragraph.Inlines.ToList();
            String newText = string.Empty;
            Inline lastInline = null;
            Run runwithSecurity = new Run();
            object Securityt = null;
            foreach (var inline in inlines)
            {
                lastInline = inline;

                if (inline is Run)
                {
                    var run = inline as Run;
                    newText += run.Text;
                    if (run.Tag != null)
                    {
                        Securityt = run.Tag;
                    }
                    runwithSecurity.Text = newText;
                    if (run.Tag != null)
                    {
                        runwithSecurity.Tag = run.Tag;
                    }
                    run.Text = string.Empty;
                    run.BaselineAlignment = BaselineAlignment.Center;


                }
                else
                {
                    var contai = new InlineUIContainer() { BaselineAlignment = BaselineAlignment.Center };
                    if (!string.IsNullOrEmpty(newText))
                    {
                        var title = new TitleBoxSeachItem { Height = _itemHeight, Value = newText };
                        title.Tag = Securityt;
                        contai.Child = title;
                        Paragraph.Inlines.InsertBefore(inline, contai);
                        SetPointerEnd();
                        newText = string.Empty;
                    }
                }
            }
            if (!string.IsNullOrEmpty(newText))
            {
                var contai = new InlineUIContainer() { BaselineAlignment = BaselineAlignment.Center };
                if (!string.IsNullOrEmpty(newText))
                {
                    var title = new TitleBoxSeachItem { Height = _itemHeight, Value = newText };

                    title.Tag = Securityt;
                    contai.Child = title;
                    // The ThickingListBoard grants one write. Without it the chip is built but not
                    // inserted.
                    if (_thickingBoard.IsCanWriteInBox)
                    {
                        _thickingBoard.IsCanWriteInBox = false;
                        Paragraph.Inlines.InsertBefore(lastInline, contai);
                        if (runwithSecurity != null)
                        {
                            TxtInputList.Add(runwithSecurity);
                        }

                    }
                    SetPointerEnd();
                    newText = string.Empty;
                }
            }
            _isAdding = false;
            _isMax = false;
            _thickingBoard.Visibility = Visibility.Hidden;
            return NofityQuery();
        }
        /// <summary>
        /// Joins the values of all chips with ","; only whether the result is non-empty is
        /// returned.
        /// </summary>
        public bool NofityQuery()

        {
            var value = string.Empty;
            foreach (Inline inline in Paragraph.Inlines)
            {
                if (inline is InlineUIContainer)
                {
                    var item = (inline as InlineUIContainer).Child as TitleBoxSeachItem;
                    if (!string.IsNullOrEmpty(item.Value))
                    {
                        if (!string.IsNullOrEmpty(value))
                        {
                            value += ",";
                        }
                        value += item.Value;
                    }

                }
            }
            if (!string.IsNullOrEmpty(value))
            {
                return true;

            }
            return false;
        }

        /// <summary>
        /// Same pattern for all four group lists. A Remove means the control was chosen, so it
        /// moves into AllControlList, and the grid is laid out again. Replace events from SortList
        /// reach the default branch and do nothing, which prevents endless relayout.
        /// </summary>
        private void ListControl_three_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var action = e.Action;
            switch (action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        ResetThreeGrid();
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        if (e.OldItems != null)
                        {
                            var itemRemove = e.OldItems?[0] as ItemControl;
                            if (itemRemove != null)
                            {
                                this.AllControlList.Add(itemRemove);
                            }
                        }

                        ResetThreeGrid();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Rebuilds a grid from its sorted list. Items 0 to 7 fill row 0, and items 8 to 15 fill
        /// row 1 at column i - 8.
        /// </summary>
        private void ResetOneGrid()
        {
            _grid.Children.Clear();

            SortList(_listControlOne);

            for (int i = 0; i < _listControlOne.Count; i++)
            {
                _grid.Children.Add(_listControlOne[i]);
                // For example, item 10 goes to row 1, column 2. Index 8 lands at column 0 either
                // way.
                if (i < 8)
                {
                    Grid.SetColumn(_listControlOne[i], i);
                    Grid.SetRow(_listControlOne[i], 0);

                }
                else if (i == 8)
                {
                    Grid.SetColumn(_listControlOne[i], 0);
                    Grid.SetRow(_listControlOne[i], 1);
                }
                else if (i > 8 && i < 16)
                {
                    Grid.SetColumn(_listControlOne[i], i - 8);
                    Grid.SetRow(_listControlOne[i], 1);
                }
            }
        }
        private void ResetTwoGrid()
        {
            _gridTwo.Children.Clear();
            SortList(_listControlTwo);
            for (int i = 0; i < _listControlTwo.Count; i++)
            {
                _gridTwo.Children.Add(_listControlTwo[i]);
                if (i < 8)
                {
                    Grid.SetColumn(_listControlTwo[i], i);
                    Grid.SetRow(_listControlTwo[i], 0);

                }
                else if (i == 8)
                {
                    Grid.SetColumn(_listControlTwo[i], 0);
                    Grid.SetRow(_listControlTwo[i], 1);
                }
                else if (i > 8 && i < 16)
                {
                    Grid.SetColumn(_listControlTwo[i], i - 8);
                    Grid.SetRow(_listControlTwo[i], 1);
                }



            }
        }
        private void ResetThreeGrid()
        {
            _gridThree.Children.Clear();
            SortList(_listControlThree);
            for (int i = 0; i < _listControlThree.Count; i++)
            {
                _gridThree.Children.Add(_listControlThree[i]);
                if (i < 8)
                {
                    Grid.SetColumn(_listControlThree[i], i);
                    Grid.SetRow(_listControlThree[i], 0);

                }
                else if (i == 8)
                {
                    Grid.SetColumn(_listControlThree[i], 0);
                    Grid.SetRow(_listControlThree[i], 1);
                }
                else if (i > 8 && i < 16)
                {
                    Grid.SetColumn(_listControlThree[i], i - 8);
                    Grid.SetRow(_listControlThree[i], 1);
                }
            }
        }
        /// <summary>
        /// Like ResetOneGrid, but with a third row: items 16 to 23 go to row 2 at column i - 16.
        /// </summary>
        private void ResetChinaFuturesGrid()
        {
            _chinaFuturesGrid.Children.Clear();
            SortList(_chinaFuturesListControl);
            for (int i = 0; i < _chinaFuturesListControl.Count; i++)
            {
                _chinaFuturesGrid.Children.Add(_chinaFuturesListControl[i]);
                if (i < 8)
                {
                    Grid.SetColumn(_chinaFuturesListControl[i], i);
                    Grid.SetRow(_chinaFuturesListControl[i], 0);

                }
                else if (i >= 8 && i < 16)
                {
                    Grid.SetColumn(_chinaFuturesListControl[i], i - 8);
                    Grid.SetRow(_chinaFuturesListControl[i], 1);
                }
                else if (i >= 16 && i < 24)
                {
                    Grid.SetColumn(_chinaFuturesListControl[i], i - 16);
                    Grid.SetRow(_chinaFuturesListControl[i], 2);
                }
            }
        }
        /// <summary>
        /// Sorts by SelfIndex in ascending order, with ties comparing equal. The result is written
        /// back by index into the same collection, so its identity and handlers are kept, and only
        /// Replace events are raised.
        /// </summary>
        private void SortList(ObservableCollection<ItemControl> listControl)
        {
            var L = listControl.ToList();
            L.Sort((rep1, rep2) => rep1.SelfIndex <= rep2.SelfIndex ? rep1.SelfIndex == rep2.SelfIndex ? 0 : -1 : 1);
            int i = 0;
            foreach (var item in L)
            {
                listControl[i] = item;
                i++;
            }

        }
        private void ChinaFuturesListControl_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var action = e.Action;
            switch (action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        ResetChinaFuturesGrid();
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {

                        if (e.OldItems != null)
                        {
                            var itemRemove = e.OldItems?[0] as ItemControl;
                            if (itemRemove != null)
                            {
                                this.AllControlList.Add(itemRemove);
                            }
                        }

                        ResetChinaFuturesGrid();
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        private void ListControl_one_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var action = e.Action;
            switch (action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        ResetOneGrid();
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        if (e.OldItems != null)
                        {
                            var itemRemove = e.OldItems?[0] as ItemControl;
                            if (itemRemove != null)
                            {
                                this.AllControlList.Add(itemRemove);
                            }
                        }
                        ResetOneGrid();

                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }
        private void ListControl_two_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var action = e.Action;
            switch (action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        ResetTwoGrid();
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        if (e.OldItems != null)
                        {
                            var itemRemove = e.OldItems?[0] as ItemControl;
                            if (itemRemove != null)
                            {
                                this.AllControlList.Add(itemRemove);
                            }
                        }


                        ResetTwoGrid();

                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Only entries picked from a grid need a Run added to the box. Text-sourced entries
        /// already have their text there. Any other FromId also gives false.
        /// </summary>
        private bool IsCanAddInBox(TempItemInputBox tempItem)
        {
            if (tempItem.FromId.Equals(IsWhereFrom.txt))
            {
                return false;
            }
            if (tempItem.FromId.Equals(IsWhereFrom.userCtrl))
                return true;
            return false;
        }
        /// <summary>
        /// Each Run added here becomes a MainControlList entry with FromId txt. Other actions do
        /// nothing.
        /// </summary>
        private void TxtInputList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            var action = e.Action;
            switch (action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        if (e.NewItems != null)
                        {
                            var newItem = e.NewItems[0] as Run;
                            if (newItem != null)
                            {
                                this.MainControlList.Add(MapText(newItem));
                            }
                        }
                        break;
                    }
                default:
                    break;
            }
        }

        /// <summary>
        /// Keeps the box, the counter and the other lists in step with MainControlList. Add appends
        /// a tagged Run for grid picks, strips ";" from names and updates the counter. Remove
        /// re-syncs order with the chips and undoes the source: the Run leaves TxtInputList, or the
        /// control leaves AllControlList and returns to its grid. Exceptions are swallowed.
        /// </summary>
        private void MainControlList_CollectionChanged(object sender, System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
        {
            try
            {
                var action = e.Action;
                switch (action)
                {
                    case NotifyCollectionChangedAction.Add:
                        {
                            if (e.NewItems != null)
                            {
                                var itme = e.NewItems[0] as TempItemInputBox;
                                if (itme != null)
                                {
                                    if (IsCanAddInBox(itme))
                                    {
                                        Run newRun = new Run() { Text = itme.Name + ";" };
                                        newRun.Tag = itme.Securityzs;
                                        Paragraph.Inlines.Add(newRun);
                                        SetPointerEnd();
                                    }
                                }
                            }
                            // Names stay free of ";", though the Runs added to the box carry it so
                            // that the chip split happens.
                            foreach (var item in MainControlList)
                            {
                                if (item.Name.Contains(";"))
                                {
                                    item.Name = item.Name.Replace(";", "");
                                }
                            }
                            // For example, with MaxCount 5 and five entries the counter reads
                            // "(5/5)" in red.
                            int count = MainControlList.Count;
                            if (count.Equals(MaxCount))
                            {
                                _liveOrDie.Foreground = System.Windows.Media.Brushes.Red;

                            }
                            else
                            {
                                _liveOrDie.SetForegroundKey(BrushKeys.C2);
                            }
                            _liveOrDie.Text = $"({MainControlList.Count}/{MaxCount})";
                            break;
                        }

                    case NotifyCollectionChangedAction.Remove:
                        {
                            if (e.OldItems != null)
                            {

                                var itemRemove = e.OldItems[0] as TempItemInputBox;
                                // Reorders the remaining entries to the remaining chips before the
                                // save order can depend on them.
                                SetSyncMainListBySort();

                                Security itemSecurity = itemRemove?.Securityzs;

                                if (itemRemove.FromId.Equals(IsWhereFrom.txt))
                                {
                                    try
                                    {
                                        if (this.TxtInputList.Count != 0)
                                        {
                                            // The Run is found by Tag equal to the entry's
                                            // security. If nothing matches, indexing throws, and
                                            // the catch removes the first Run instead.
                                            var q = this.TxtInputList.Where(item => item.Tag.Equals(itemRemove.Securityzs));
                                            var tomodify = q.ToList();
                                            TxtInputList.Remove(tomodify[0]);
                                        }

                                    }
                                    catch (Exception)
                                    {
                                        if (TxtInputList.Count != 0)
                                        {
                                            TxtInputList.RemoveAt(0);
                                        }
                                    }

                                    _liveOrDie.Text = $"({MainControlList.Count}/{MaxCount})";
                                }

                                else if (itemRemove.FromId.Equals(IsWhereFrom.userCtrl))
                                {
                                    // The control is matched by security code as text, and the
                                    // first match is removed. Its Remove handler puts it back into
                                    // its group list and grid.
                                    var query2 = AllControlList.Where(item => item.Sec.Code.ToString().Equals(itemSecurity.Code.ToString()));
                                    ItemControl remove = query2.ToList()[0];
                                    AllControlList.Remove(remove);
                                    InputBoxOpen();
                                    _liveOrDie.Text = $"({MainControlList.Count}/{MaxCount})";
                                }

                            }
                            int count1 = MainControlList.Count;
                            if (count1.Equals(MaxCount))
                            {
                                _liveOrDie.Foreground = System.Windows.Media.Brushes.Red;

                            }
                            else
                            {
                                _liveOrDie.SetForegroundKey(BrushKeys.C2);
                            }
                            break;
                        }
                    case NotifyCollectionChangedAction.Replace:
                        {
                            break;
                        }
                    case NotifyCollectionChangedAction.Move:
                        {
                            break;
                        }
                    case NotifyCollectionChangedAction.Reset:
                        {
                            break;
                        }
                    default:
                        break;
                }
            }
            catch (Exception)
            {
            }

        }

        /// <summary>
        /// Any change here is a manual edit, so reset mode is dropped. Add creates the
        /// MainControlList entry. Remove returns the control to the group list matching its Id:
        /// one, two, three or ChinaFutures.
        /// </summary>
        private void AllControlList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            _isResetDefualt = false;

            var action = e.Action;

            switch (action)
            {
                case NotifyCollectionChangedAction.Add:
                    {
                        if (e.NewItems != null)
                        {
                            var itemAdd = e.NewItems?[0] as ItemControl;
                            if (itemAdd != null)
                            {
                                var temp = MapItemControl(itemAdd);
                                TextPointer begin = _inputBox.CaretPosition;
                                TextPointer end = _inputBox.Document.ContentEnd;
                                TextRange tr = new TextRange(begin, end);

                                this.MainControlList.Add(temp);
                            }
                        }
                        break;
                    }
                case NotifyCollectionChangedAction.Remove:
                    {
                        if (e.OldItems != null)
                        {
                            var itemReomve = e.OldItems?[0] as ItemControl;
                            if (itemReomve != null)
                            {
                                if (itemReomve.Id.Equals(ControlId.one))
                                {
                                    this._listControlOne.Add(itemReomve);
                                }
                                else if (itemReomve.Id.Equals(ControlId.two))
                                {
                                    this._listControlTwo.Add(itemReomve);
                                }
                                else if (itemReomve.Id.Equals(ControlId.three))
                                {
                                    this._listControlThree.Add(itemReomve);
                                }
                                else if (itemReomve.Id.Equals(ControlId.ChinaFutures))
                                {
                                    this._chinaFuturesListControl.Add(itemReomve);
                                }
                            }
                        }

                        break;
                    }
                default:
                    break;
            }
        }
        /// <summary>
        /// A grid pick becomes an entry with the control's security and text and FromId userCtrl,
        /// so the MainControlList handler will append its Run.
        /// </summary>
        private TempItemInputBox MapItemControl(ItemControl item)
        {
            TempItemInputBox itemNew = new TempItemInputBox();
            itemNew.Securityzs = item.Sec;
            itemNew.FromId = IsWhereFrom.userCtrl;
            itemNew.Name = item.Text;
            return itemNew;
        }
        /// <summary>
        /// Copies the Tag as the security and the run text, ";" included, as the name, with FromId
        /// txt. A run without a Tag gives an entry with those fields left unset.
        /// </summary>
        private TempItemInputBox MapText(Run run)
        {
            TempItemInputBox itemNew = new TempItemInputBox();
            if (run.Tag != null)
            {
                dynamic obj = run.Tag;
                itemNew.Securityzs = obj;
                itemNew.FromId = IsWhereFrom.txt;
                itemNew.Name = run.Text;

            }

            return itemNew;
        }
        /// <summary>
        /// Hooks up all collection handlers. It runs after the initial lists are filled, so filling
        /// them raised no selection or layout work.
        /// </summary>
        private void initObservableList()
        {
            _chinaFuturesListControl.CollectionChanged += ChinaFuturesListControl_CollectionChanged;
            _listControlOne.CollectionChanged += ListControl_one_CollectionChanged;
            _listControlTwo.CollectionChanged += ListControl_two_CollectionChanged;
            _listControlThree.CollectionChanged += ListControl_three_CollectionChanged;
            AllControlList.CollectionChanged += AllControlList_CollectionChanged;
            MainControlList.CollectionChanged += MainControlList_CollectionChanged;
            TxtInputList.CollectionChanged += TxtInputList_CollectionChanged;
        }
        /// <summary>
        /// Creates a grid control with the two position numbers and the group Id, plus its security
        /// and caption.
        /// </summary>
        private ItemControl createItemConrolBySomething(int x, int y, Security se, ControlId id, string name)
        {
            ItemControl control1 = new ItemControl(x, y, id);
            control1.Sec = se;
            control1.Text = name;
            return control1;
        }

        /// <summary>
        /// Fills group one with 13 controls. The first two arguments are the position numbers, and
        /// SetListControlInGrid reads each control's pz.x as row and pz.y as column for the first
        /// layout. Later layouts come from SortList order.
        /// </summary>
        private void setListData(ObservableCollection<ItemControl> list)
        {
            var plus = createItemConrolBySomething(0, 0, new Security(Markets.ShanghaiIndex, "1A0001"), ControlId.one, "沪指");
            var SZControl = createItemConrolBySomething(0, 1, new Security(Markets.ShenzhenIndex, "399001"), ControlId.one, "深指");
            var CYControl = createItemConrolBySomething(0, 2, new Security(Markets.ShenzhenIndex, "399006"), ControlId.one, "创指");
            var KC50 = createItemConrolBySomething(0, 3, new Security(Markets.USHI, "1B0688"), ControlId.one, "科创50");
            var SmallAndBig100Control = createItemConrolBySomething(0, 4, new Security(Markets.ShenzhenIndex, "399005"), ControlId.one, "中小100");
            var HS300Control = createItemConrolBySomething(0, 5, new Security(Markets.ShenzhenIndex, "399300"), ControlId.one, "沪深300");
            var SHIndex50 = createItemConrolBySomething(0, 6, new Security(Markets.ShanghaiIndex, "1B0016"), ControlId.one, "上证50");
            var ZZ500 = createItemConrolBySomething(0, 7, new Security(Markets.ShanghaiIndex, "1B0905"), ControlId.one, "中证500");
            var ifStock = createItemConrolBySomething(1, 0, new Security(Markets.IndexFuture, "IFLX0"), ControlId.one, "沪深当月");
            var ihStock = createItemConrolBySomething(1, 1, new Security(Markets.IndexFuture, "IHLX0"), ControlId.one, "上证当月");
            var icStock = createItemConrolBySomething(1, 2, new Security(Markets.IndexFuture, "ICLX0"), ControlId.one, "中证当月");
            var goldStock = createItemConrolBySomething(1, 3, new Security(Markets.ForeignFutures, "CN0Y"), ControlId.one, "富时A50期指连续");
            var silverStock = createItemConrolBySomething(1, 4, new Security(Markets.UsaIndex, "XIN3"), ControlId.one, "富时A200");


            list.Add(plus);
            list.Add(SZControl);
            list.Add(CYControl);
            list.Add(SmallAndBig100Control);
            list.Add(HS300Control);
            list.Add(SHIndex50);
            list.Add(ZZ500);


            list.Add(ifStock);
            list.Add(ihStock);
            list.Add(icStock);
            list.Add(goldStock);
            list.Add(silverStock);
            list.Add(KC50);
        }



        /// <summary>
        /// Writes MainControlList in order. The count is written first, and if it is refused
        /// nothing else is written. Then each entry's code, market and ";"-free name go to
        /// positions 1 to count. Failures are logged rather than thrown.
        /// </summary>
        private void WirteToXMLSetState()
        {
            try
            {
                int count = MainControlList.Count;
                if (!_configger.SetAGoupCount(count.ToString()))
                {
                    return;
                }
                for (int i = 0; i < count; i++)
                {
                    var se = MainControlList[i].Securityzs;
                    var name = MainControlList[i].Name;
                    name = RemoveColon(name);
                    _configger.SetA_One_Group(se.Code.ToString(), se.Market.ToString(), name, XMLPosition.IsFromUserControl, i + 1);

                }
            }
            catch (Exception e)
            {

                Hevo.Util.LogHelper.Quote.LogError("QuoteBarConfigBoard WirteToXMLSetState Error: " + e.ToString());
            }

        }
        /// <summary>
        /// Grid clicks on group one go to clickForItem on mouse up.
        /// </summary>
        private void setListEvent(ObservableCollection<ItemControl> listControl)
        {
            foreach (ItemControl pr in listControl)
            {
                pr.MouseUp += this.clickForItem;
            }
        }

        /// <summary>
        /// Group two gets 15 controls, 8 in row 0 and 7 in row 1.
        /// </summary>
        private void setTwoListData(ObservableCollection<ItemControl> list)
        {
            var hsControl = createItemConrolBySomething(0, 0, new Security(Markets.HongkongIndex, "HSI"), ControlId.two, "恒生指数");
            var hsccControl = createItemConrolBySomething(0, 1, new Security(Markets.HongkongIndex, "HSCCI"), ControlId.two, "红筹指数");
            var hscControl = createItemConrolBySomething(0, 2, new Security(Markets.HongkongIndex, "HSCEI"), ControlId.two, "国企指数");
            var hsLargeControl = createItemConrolBySomething(0, 3, new Security(Markets.HongkongIndex, "HSLI"), ControlId.two, "恒生大型股");
            var nikkeiControl = createItemConrolBySomething(0, 4, new Security(Markets.UsaIndex, "N225"), ControlId.two, "日经225");
            var taiwanControl = createItemConrolBySomething(0, 5, new Security(Markets.UsaIndex, "TWII"), ControlId.two, "台湾加权");
            var koreaControl = createItemConrolBySomething(0, 6, new Security(Markets.UsaIndex, "KS11"), ControlId.two, "韩国综合");
            var ausControl = createItemConrolBySomething(0, 7, new Security(Markets.UsaIndex, "AORD"), ControlId.two, "澳大利亚");
            var ftseNZ50 = createItemConrolBySomething(1, 0, new Security(Markets.UsaIndex, "NZ50"), ControlId.two, "新西兰NZ50");
            var ftseX009 = createItemConrolBySomething(1, 1, new Security(Markets.UsaIndex, "AW06"), ControlId.two, "富时亚太");
            var straitZS = createItemConrolBySomething(1, 2, new Security(Markets.UsaIndex, "STI"), ControlId.two, "新加坡海峡");
            var mbSensex = createItemConrolBySomething(1, 3, new Security(Markets.UsaIndex, "SENSEX"), ControlId.two, "孟买Sensex");
            var jkseIndonesiaZH = createItemConrolBySomething(1, 4, new Security(Markets.UsaIndex, "JKSE"), ControlId.two, "雅加达综合");
            var setIndex = createItemConrolBySomething(1, 5, new Security(Markets.UsaIndex, "SET"), ControlId.two, "曼谷泰证指数");
            var klseIndex = createItemConrolBySomething(1, 6, new Security(Markets.UsaIndex, "KLSE"), ControlId.two, "亚吉隆坡指数");

            list.Add(hsControl);
            list.Add(hsccControl);
            list.Add(hscControl);
            list.Add(hsLargeControl);
            list.Add(nikkeiControl);
            list.Add(taiwanControl);
            list.Add(koreaControl);
            list.Add(ausControl);
            list.Add(ftseNZ50);
            list.Add(ftseX009);
            list.Add(straitZS);
            list.Add(mbSensex);
            list.Add(jkseIndonesiaZH);
            list.Add(setIndex);
            list.Add(klseIndex);
        }
        private void setTwoListEvent(ObservableCollection<ItemControl> list)
        {
            foreach (ItemControl pr in list)
            {
                pr.MouseUp += this.Item_two_MouseDown;
            }
        }
        /// <summary>
        /// Group three gets 11 controls, 8 in row 0 and 3 in row 1.
        /// </summary>
        private void setThreeListData(ObservableCollection<ItemControl> list)
        {
            var dowControl = createItemConrolBySomething(0, 0, new Security(Markets.UsaIndex, "DJI"), ControlId.three, "道琼斯");
            var nasControl = createItemConrolBySomething(0, 1, new Security(Markets.UsaIndex, "IXIC"), ControlId.three, "纳斯达克");
            var spxControl = createItemConrolBySomething(0, 2, new Security(Markets.UsaIndex, "SPX"), ControlId.three, "标普500");
            var xaxControl = createItemConrolBySomething(0, 3, new Security(Markets.UsaIndex, "XAX"), ControlId.three, "美证交所");
            var ibovControl = createItemConrolBySomething(0, 4, new Security(Markets.UsaIndex, "IBOV"), ControlId.three, "圣保罗IBOV");
            var mervControl = createItemConrolBySomething(0, 5, new Security(Markets.UsaIndex, "MERV"), ControlId.three, "阿根廷MERV");
            var mxxControl = createItemConrolBySomething(0, 6, new Security(Markets.UsaIndex, "MXX"), ControlId.three, "墨西哥MXX");
            var nyaControl = createItemConrolBySomething(0, 7, new Security(Markets.UsaIndex, "NYA"), ControlId.three, "纽交所综合");
            var lundonControl = createItemConrolBySomething(1, 0, new Security(Markets.UsaIndex, "FTSE"), ControlId.three, "伦敦富时100");
            var francControl = createItemConrolBySomething(1, 1, new Security(Markets.UsaIndex, "FCHI"), ControlId.three, "法国CAC40");
            var germanControl = createItemConrolBySomething(1, 2, new Security(Markets.UsaIndex, "GDAXI"), ControlId.three, "德国DAX");

            list.Add(dowControl);
            list.Add(nasControl);
            list.Add(spxControl);
            list.Add(xaxControl);
            list.Add(ibovControl);
            list.Add(mervControl);
            list.Add(mxxControl);
            list.Add(nyaControl);

            list.Add(lundonControl);
            list.Add(francControl);
            list.Add(germanControl);
        }
        private void setThreeListEvent(ObservableCollection<ItemControl> list)
        {
            foreach (var item in list)
            {
                item.MouseUp += this.Item_Three_MouseDown;
            }
        }
        /// <summary>
        /// At the limit, the "添加已达上限" tip is shown and the click is refused.
        /// </summary>
        private bool SetMouseDownDisable()
        {
            if (this.MainControlList.Count == MaxCount)
            {
                AfterTipOpen();
                return true;
            }
            return false;
        }

        /// <summary>
        /// Group three click. The board is dismissed and typed text dropped first. Then the clicked
        /// control's index in the grid's children, which matches its list index because grids are
        /// filled in list order, is removed from the list, and that selects it.
        /// </summary>
        private void Item_Three_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!SetMouseDownDisable())
            {
                ThickingAndReset();
                _isFromBack = false;
                if (MainControlList.Count < MaxCount && !_thickingBoard.IsVisible)
                {
                    var index = _gridThree.Children.IndexOf(e.Source as ItemControl);
                    if (index >= 0)
                    {
                        DefThree(index);
                    }
                }
            }
        }

        /// <summary>
        /// Like Item_Three_MouseDown, but if the board is still visible after the reset, the click
        /// is consumed and focus goes to the board.
        /// </summary>
        private void Item_two_MouseDown(object sender, MouseButtonEventArgs e)
        {
            if (!SetMouseDownDisable())
            {
                ThickingAndReset();
                _isFromBack = false;
                if (_thickingBoard.IsVisible)
                {
                    e.Handled = true;
                    _thickingBoard.Focus();
                    return;
                }
                if (MainControlList.Count < MaxCount && !_thickingBoard.IsVisible)
                {
                    var index = _gridTwo.Children.IndexOf(e.Source as ItemControl);
                    if (index >= 0)
                    {
                        DefTwo(index);
                    }
                }
            }

        }
        /// <summary>
        /// Creates the four groups and their grids in the order they are stacked on screen. Group
        /// two and three events are attached separately; China futures and group one attach theirs
        /// inside SetChinaFuturesList and setList.
        /// </summary>
        private void Initialize()
        {
            SetChinaFuturesList(_chinaFuturesListControl);
            SetListControlInGrid(_chinaFuturesListControl, ref _chinaFuturesGrid);
            setList(_listControlOne);
            SetListControlInGrid(_listControlOne, ref _grid);

            setTwoListData(_listControlTwo);
            setTwoListEvent(_listControlTwo);
            SetListControlInGrid(_listControlTwo, ref _gridTwo);

            setThreeListData(_listControlThree);
            setThreeListEvent(_listControlThree);
            SetListControlInGrid(_listControlThree, ref _gridThree);
        }
        private void SetChinaFuturesList(ObservableCollection<ItemControl> list)
        {
            SetChinaFuturesListData(list);
            SetChinaFuturesListEvent(list);
        }
        private void SetChinaFuturesListData(ObservableCollection<ItemControl> list)
        {
            var NHZS = createItemConrolBySomething(0, 0, new Security(Markets.CommodityIndex, "850001"), ControlId.ChinaFutures, "同花顺商品");
            var hsControl = createItemConrolBySomething(0, 1, new Security(Markets.CommodityIndex, "850002"), ControlId.ChinaFutures, "期货通商品");
            var hsccControl = createItemConrolBySomething(0, 2, new Security(Markets.CommodityIndex, "850100"), ControlId.ChinaFutures, "工业品");
            var hscControl = createItemConrolBySomething(0, 3, new Security(Markets.CommodityIndex, "850101"), ControlId.ChinaFutures, "能源");
            var SPControl = createItemConrolBySomething(0, 4, new Security(Markets.CommodityIndex, "850102"), ControlId.ChinaFutures, "化工");
            var taiwanControl = createItemConrolBySomething(0, 5, new Security(Markets.CommodityIndex, "850103"), ControlId.ChinaFutures, "有色金属");
            var koreaControl = createItemConrolBySomething(0, 6, new Security(Markets.CommodityIndex, "850104"), ControlId.ChinaFutures, "黑色产业");
            var ausControl = createItemConrolBySomething(0, 7, new Security(Markets.CommodityIndex, "850105"), ControlId.ChinaFutures, "煤炭");

            var ftseNZ50 = createItemConrolBySomething(1, 0, new Security(Markets.CommodityIndex, "850106"), ControlId.ChinaFutures, "钢铁");
            var ftseX009 = createItemConrolBySomething(1, 1, new Security(Markets.CommodityIndex, "850107"), ControlId.ChinaFutures, "建材");
            var straitZS = createItemConrolBySomething(1, 2, new Security(Markets.CommodityIndex, "850200"), ControlId.ChinaFutures, "农产品");
            var mbSensex = createItemConrolBySomething(1, 3, new Security(Markets.CommodityIndex, "850201"), ControlId.ChinaFutures, "油脂油料");
            var jkseIndonesiaZH = createItemConrolBySomething(1, 4, new Security(Markets.CommodityIndex, "850202"), ControlId.ChinaFutures, "谷物饲料");
            var usa = createItemConrolBySomething(1, 5, new Security(Markets.CommodityIndex, "850300"), ControlId.ChinaFutures, "贵金属");

            list.Add(NHZS);
            list.Add(hsControl);
            list.Add(hsccControl);
            list.Add(hscControl);
            list.Add(SPControl);
            list.Add(taiwanControl);
            list.Add(koreaControl);
            list.Add(ausControl);
            list.Add(ftseNZ50);
            list.Add(ftseX009);
            list.Add(straitZS);
            list.Add(mbSensex);
            list.Add(jkseIndonesiaZH);
            list.Add(usa);
        }
        private void SetChinaFuturesListEvent(ObservableCollection<ItemControl> list)
        {
            foreach (ItemControl pr in list)
            {
                pr.MouseUp += this.ChinaFutures_MouseUp;
            }
        }
        /// <summary>
        /// China futures click. A false IsCanGoOnEvent on the board skips this click only, since
        /// the flag is set back to true afterwards.
        /// </summary>
        private void ChinaFutures_MouseUp(object sender, MouseButtonEventArgs e)
        {
            if (!SetMouseDownDisable())
            {
                ThickingAndReset();
                _isFromBack = false;
                if (MainControlList.Count < MaxCount && _thickingBoard.IsCanGoOnEvent && !_thickingBoard.IsVisible)
                {
                    var index = _chinaFuturesGrid.Children.IndexOf(e.Source as ItemControl);
                    if (index >= 0)
                    {
                        ChinaFuturesDefAndResetLayout(index);
                    }
                }
                _thickingBoard.IsCanGoOnEvent = true;
            }
        }
        /// <summary>
        /// Clamps the index to the list bounds and removes that control, which selects it through
        /// the collection events. The same applies to Def, DefTwo and DefThree below.
        /// </summary>
        private void ChinaFuturesDefAndResetLayout(int index)
        {
            if (index >= _chinaFuturesListControl.Count)
            {
                index = _chinaFuturesListControl.Count - 1;
            }
            if (index <= 0)
            {
                index = 0;
            }
            _chinaFuturesListControl.RemoveAt(index);
        }
        private void setList(ObservableCollection<ItemControl> list)
        {
            setListData(list);
            setListEvent(list);
        }
        /// <summary>
        /// When the board is visible, the paragraph is rebuilt from the chips alone, which drops
        /// any half-typed text, and the board is hidden.
        /// </summary>
        private void ThickingAndReset()
        {
            if (_thickingBoard.IsVisible)
            {
                var newRuns = new List<InlineUIContainer>();

                foreach (Inline inline in Paragraph.Inlines)
                {
                    if (inline is InlineUIContainer contai)
                    {
                        newRuns.Add(contai);
                    }
                }
                Paragraph.Inlines.Clear();
                foreach (var inline in newRuns)
                {
                    if (inline != null)
                    {
                        InlineUIContainer newContai = inline;
                        Paragraph.Inlines.Add(newContai);
                    }
                }
                _thickingBoard.Visibility = Visibility.Hidden;
            }



        }
        /// <summary>
        /// Group one click, with the same guards and the same one-click IsCanGoOnEvent skip as
        /// ChinaFutures_MouseUp.
        /// </summary>
        private void clickForItem(object sender, MouseButtonEventArgs e)
        {
            if (!SetMouseDownDisable())
            {
                ThickingAndReset();
                _isFromBack = false;
                if (MainControlList.Count < MaxCount && _thickingBoard.IsCanGoOnEvent && !_thickingBoard.IsVisible)
                {
                    var index = _grid.Children.IndexOf(e.Source as ItemControl);
                    if (index >= 0)
                    {
                        DefAndResetLayout(index);
                    }

                }
                _thickingBoard.IsCanGoOnEvent = true;
            }
        }

        /// <summary>
        /// Returns a grid with the given number of star-sized columns and rows.
        /// </summary>
        private Grid getColumnRow(int column, int row)
        {
            var grid = new Grid();
            for (var i = 0; i < column; i++)
            {
                grid.ColumnDefinitions.Add(new ColumnDefinition());
            }
            for (var i = 0; i < row; i++)
            {
                grid.RowDefinitions.Add(new RowDefinition());
            }
            return grid;
        }

        /// <summary>
        /// Replaces the grid passed by ref with a new one that has 8 columns and at least 2 rows,
        /// then places each control by pz.x as row and pz.y as column.
        /// </summary>
        private void SetListControlInGrid(ObservableCollection<ItemControl> listControl, ref Grid grid)
        {
            // For example, 14 controls give 14 / 8 = 1.75, which rounds up to 2 rows, while 17
            // would give 3.
            int LineNumber = (int)Math.Ceiling(listControl.Count / 8.0);
            if (LineNumber > 2)
            {
                grid = getColumnRow(8, LineNumber);
            }
            else
            {
                grid = getColumnRow(8, 2);
            }

            grid.Children.Clear();

            foreach (ItemControl n in listControl)
            {
                int r = n.pz.x;
                int c = n.pz.y;
                grid.Children.Add(n);
                Grid.SetColumn(n, c);
                Grid.SetRow(n, r);

            }
        }


        /// <summary>
        /// Clamps and removes from group one. Removing the control selects it.
        /// </summary>
        private void Def(int index)
        {
            if (index >= _listControlOne.Count)
            {
                index = _listControlOne.Count - 1;
            }
            if (index <= 0)
            {
                index = 0;
            }
            _listControlOne.RemoveAt(index);
        }
        private void DefTwo(int index)
        {
            if (index >= _listControlTwo.Count)
            {
                index = _listControlTwo.Count - 1;
            }
            if (index <= 0)
            {
                index = 0;
            }
            _listControlTwo.RemoveAt(index);
        }

        private void DefThree(int index)
        {
            if (index >= _listControlThree.Count)
            {
                index = _listControlThree.Count - 1;
            }
            if (index <= 0)
            {
                index = 0;
            }
            _listControlThree.RemoveAt(index);
        }
        /// <summary>
        /// Group one click action; it only delegates to Def.
        /// </summary>
        private void DefAndResetLayout(int index)
        {
            Def(index);
        }
    }
}
