using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using System.Windows.Media;
using Hevo.CompositeControl;
using Hevo.Core;
using Hevo.Interface;
using Hevo.Sdk;
using Hevo.Sdk.ModuleModel;
using Hevo.Util;
using Newtonsoft.Json;

namespace Product.FuturePro
{
    /// <summary>
    /// One layout tab of the DIY page. A new tab first shows the templates to start from (a blank
    /// layout, the system templates and the user's own); once one is chosen, the tab shows its
    /// layout: widget containers placed on the main panel by their margins.
    /// </summary>
    public class DiyHeadTabItem : DragTabItem
    {
        private const int SystemTemplate = 0;
        private const int MyTemplate = 1;

        private readonly LayoutWindow _ownerWindow;
        private readonly Grid _root = new Grid();
        private readonly Grid _mainPanel = new Grid();
        private readonly ScrollViewer _mainView;
        private readonly WrapPanel _templatePanel = new WrapPanel { Margin = new Thickness(20) };
        private readonly ScrollViewer _templateView;
        private List<DiyTemplateItem> _systemTemplates = new List<DiyTemplateItem>();
        private List<DiyTemplateItem> _myTemplates = new List<DiyTemplateItem>();
        private Border _toolsWindow;
        private bool _isTemplateSelectItem;
        private bool _lockStatus;

        public DiyHeadTabItem(LayoutWindow ownerWindow)
        {
            _ownerWindow = ownerWindow;
            Header = "新建布局";
            _mainView = new ScrollViewer { Content = _mainPanel, HorizontalScrollBarVisibility = ScrollBarVisibility.Auto };
            _templateView = new ScrollViewer { Content = _templatePanel };
            _root.Children.Add(_mainView);
            _root.Children.Add(_templateView);
            Content = _root;
            LoadTemplates();
            IsTempalteSelectItem = true;
            // Presses in the tab's content reach the tab too, as it is the content's logical parent;
            // only one on the header, which lies in the tab's own visuals, arms the tab control's drag.
            PreviewMouseLeftButtonDown += (sender, e) =>
            {
                if (e.OriginalSource is Visual source && IsAncestorOf(source))
                    OwnerControl?.DiyHeadTabItemClick(sender, e);
            };
        }

        /// <summary>Whether the layout was started from a system template.</summary>
        public bool IsSystemTemplateLayout { get; private set; }

        /// <summary>Whether the layout has been built, from saved data or by the user.</summary>
        public bool Inited { get; private set; }

        /// <summary>The tab's place among the page's tabs.</summary>
        public int CurrentIndex => OwnerControl?.Items.IndexOf(this) ?? 0;

        /// <summary>True while the tab shows the templates instead of a layout.</summary>
        public bool IsTempalteSelectItem
        {
            get { return _isTemplateSelectItem; }
            set
            {
                _isTemplateSelectItem = value;
                _templateView.Visibility = value ? Visibility.Visible : Visibility.Collapsed;
                _mainView.Visibility = value ? Visibility.Collapsed : Visibility.Visible;
            }
        }

        /// <summary>A locked layout takes no new widgets; the page's lock icon follows the selected tab.</summary>
        public bool LockStatus
        {
            get { return _lockStatus; }
            set
            {
                _lockStatus = value;
                var control = OwnerControl;
                if (control != null && control.SelectedItem == this)
                    control.LockStatus = value;
            }
        }

        private DiyHeadTabControl OwnerControl => ItemsControl.ItemsControlFromItemContainer(this) as DiyHeadTabControl;

        public Panel GetMainPanel()
        {
            return _mainPanel;
        }

        public LayoutWindow GetOwnerWindow()
        {
            return _ownerWindow;
        }

        /// <summary>A panel can be cleared unless it is missing; no container here holds it back.</summary>
        public static bool IsCanClearContainers(Panel panel)
        {
            return panel != null;
        }

        /// <summary>
        /// Builds the layout from its saved data. A template tab keeps showing the templates. The
        /// security, when given, goes to every container instead of the saved one.
        /// </summary>
        public void InitLayout(FuturesDiyLayoutJson layout, Security security, bool isTemplate)
        {
            IsTempalteSelectItem = isTemplate;
            if (isTemplate)
                return;
            _mainPanel.Children.Clear();
            foreach (var data in layout?.data?.Containers ?? new List<FuturesDiyContainerJsonData>())
            {
                AddContainer(data, security);
            }
            LockStatus = layout?.data?.LockStatus == bool.TrueString;
            Inited = true;
        }

        /// <summary>
        /// Places one container: position from Left and Top, size from Width and ContentHeight,
        /// security from "Code|Market", and the widgets by the names they were saved under, each
        /// given the settings it saved.
        /// </summary>
        private void AddContainer(FuturesDiyContainerJsonData data, Security security)
        {
            var parts = (data.Security ?? string.Empty).Split('|');
            var container = new DiyWidgetContainer
            {
                NeedSearch = data.NeedSearch == bool.TrueString,
                Group = data.Group,
                SelectedSecurity = security ?? (parts.Length == 2 ? new Security(parts[1], parts[0]) : Security.BadSecurity),
                Width = ToDouble(data.Width),
                ContentHeight = ToDouble(data.ContentHeight),
                Margin = new Thickness(ToDouble(data.Left, 0), ToDouble(data.Top, 0), 0, 0),
                HorizontalAlignment = HorizontalAlignment.Left,
                VerticalAlignment = VerticalAlignment.Top
            };
            foreach (var widgetData in data.WidgetList ?? new List<FuturesDiyWidgetJsonData>())
            {
                var widget = CreateWidget(widgetData.Name);
                if (widget == null)
                    continue;
                (widget as IDiyConfig)?.SetConfig(widgetData.Config);
                container.AddItem(widget);
            }
            Panel.SetZIndex(container, _mainPanel.Children.Count);
            _mainPanel.Children.Add(container);
        }

        private static double ToDouble(string text, double empty = double.NaN)
        {
            return double.TryParse(text, out var value) ? value : empty;
        }

        /// <summary>
        /// Trade and strategy widgets come from the trade module, the others from the module host;
        /// each is named by its key, the name the layout saves.
        /// </summary>
        private static FrameworkElement CreateWidget(string key)
        {
            bool isTrade = FuturesToolsClass.TradeItemsCollection.Concat(FuturesToolsClass.StrategyItemsCollection).Any(r => r.WidgetKeys == key);
            var widget = (isTrade ? ModuleHost.CreatTradeWidget(key) : ModuleHost.CreateWidget(key)) as FrameworkElement;
            if (widget != null)
                widget.Name = key;
            return widget;
        }

        /// <summary>Shows the toolbox over the layout; a click on a tool adds its widget.</summary>
        public void OpenToolsWindow()
        {
            if (_toolsWindow == null)
            {
                _toolsWindow = new FuturesToolsClass().GetToolsWindow();
                _toolsWindow.PreviewMouseLeftButtonUp += OnToolClick;
                _root.Children.Add(_toolsWindow);
            }
            _toolsWindow.Visibility = Visibility.Visible;
        }

        private void OnToolClick(object sender, MouseButtonEventArgs e)
        {
            var tool = (e.OriginalSource as FrameworkElement)?.DataContext as DiyToolWidgetItem;
            if (tool == null)
                return;
            if (LockStatus)
            {
                OwnerControl?.ShowLockTip();
                return;
            }
            // Each new container starts a little below and right of the one before.
            string offset = (20 * (_mainPanel.Children.Count % 10)).ToString();
            AddContainer(new FuturesDiyContainerJsonData
            {
                WidgetList = new List<FuturesDiyWidgetJsonData> { new FuturesDiyWidgetJsonData { Name = tool.WidgetKeys } },
                NeedSearch = tool.NeedSearchContact.ToString(),
                Width = tool.Width.ToString(),
                ContentHeight = tool.Height.ToString(),
                Left = offset,
                Top = offset
            }, null);
            Inited = true;
        }

        #region 模板
        private void LoadTemplates()
        {
            _systemTemplates = ReadTemplates(FuturesDiyTemplateManager.GetInstance().GetSystemTemplateJson(), SystemTemplate);
            ReadMyTemplates();
            ShowTemplates();
        }

        /// <summary>
        /// Takes the user's templates from the file as it stands, which other tabs write too; each
        /// change starts from it, so no tab writes over what another saved.
        /// </summary>
        private void ReadMyTemplates()
        {
            _myTemplates = ReadTemplates(FuturesDiyTemplateManager.GetInstance().ReadJson(), MyTemplate);
        }

        /// <summary>A template file that is empty or not valid JSON gives no templates.</summary>
        private static List<DiyTemplateItem> ReadTemplates(string json, int templateType)
        {
            try
            {
                var data = string.IsNullOrWhiteSpace(json) ? null : JsonConvert.DeserializeObject<FuturesDiyTemplateJson>(json)?.data;
                return (data ?? new List<FuturesDiyTemplateJsonData>()).Select(r => new DiyTemplateItem(r.LayoutID, r.Name, templateType, r.Url)).ToList();
            }
            catch (JsonException ex)
            {
                LogHelper.Quote.LogError(ex.ToString());
                return new List<DiyTemplateItem>();
            }
        }

        private void ShowTemplates()
        {
            _templatePanel.Children.Clear();
            _templatePanel.Children.Add(MakeTemplateButton("空白布局", () => ApplyTemplate(null)));
            foreach (var template in _systemTemplates.Concat(_myTemplates))
            {
                var button = MakeTemplateButton(template.Name, () => ApplyTemplate(template));
                if (template.TemplateType == MyTemplate)
                    button.ContextMenu = MakeTemplateMenu(template);
                _templatePanel.Children.Add(button);
            }
        }

        private static Button MakeTemplateButton(string text, Action onClick)
        {
            var button = new Button { Content = text, Width = 160, Height = 100, Margin = new Thickness(10) };
            button.Click += (sender, e) => onClick();
            return button;
        }

        private ContextMenu MakeTemplateMenu(DiyTemplateItem template)
        {
            var rename = new MenuItem { Header = "重命名" };
            rename.Click += (sender, e) => RenameTemplate(template);
            var delete = new MenuItem { Header = "删除" };
            delete.Click += (sender, e) => DeleteTemplate(template);
            return new ContextMenu { Items = { rename, delete } };
        }

        /// <summary>
        /// Starts the layout from the template (null for a blank one); a template whose layout file
        /// is missing or not valid JSON starts blank.
        /// </summary>
        private void ApplyTemplate(DiyTemplateItem template)
        {
            var manager = FuturesDiyLayoutManager.GetInstance();
            string json = template == null ? null : template.TemplateType == SystemTemplate ? manager.ReadSystemLayoutJson(template.TemplateID) : manager.ReadJson(template.TemplateID);
            FuturesDiyLayoutJson layout = null;
            try
            {
                if (!string.IsNullOrWhiteSpace(json))
                    layout = JsonConvert.DeserializeObject<FuturesDiyLayoutJson>(json);
            }
            catch (JsonException ex)
            {
                LogHelper.Quote.LogError(ex.ToString());
            }
            IsSystemTemplateLayout = template?.TemplateType == SystemTemplate;
            Header = OwnerControl?.GetUniqueHeader(template?.Name ?? "自定义布局", IsSystemTemplateLayout) ?? Header;
            InitLayout(layout, null, false);
        }

        private FuturesTemplateCtrl MakeNameCtrl(string defaultName, IEnumerable<string> usedNames)
        {
            return new FuturesTemplateCtrl
            {
                DefaultName = defaultName,
                TipMessageKey = "FuturesDiy.TemplateName",
                RepeatTextList = usedNames.ToList(),
                SystemTemplateNameList = _systemTemplates.Select(r => r.Name).ToList()
            };
        }

        /// <summary>
        /// Saves the layout as one of the user's templates; a name in use is overwritten once the
        /// user agrees.
        /// </summary>
        public void SaveAsTemplate()
        {
            ReadMyTemplates();
            var ctrl = MakeNameCtrl(Header?.ToString(), _myTemplates.Select(r => r.Name));
            ctrl.Mode = FuturesTemplateCtrlType.NormalAdd;
            if (ctrl.MakeNotifyWindow(ctrl, 360, 180, WindowStartupLocation.CenterOwner, _ownerWindow, "FuturesDiy.SaveAsTemplate").ShowDialog() != true)
                return;
            string name = ctrl.InputTextBox.Text;
            var template = _myTemplates.FirstOrDefault(r => r.Name == name);
            if (template == null)
            {
                template = new DiyTemplateItem(Guid.NewGuid().ToString("N"), name, MyTemplate, string.Empty);
                _myTemplates.Add(template);
            }
            FuturesDiyLayoutManager.GetInstance().WriteJson(JsonConvert.SerializeObject(new FuturesDiyLayoutJson(this)), template.TemplateID);
            SaveMyTemplates();
            // Every tab of the page offers the new template.
            foreach (var tab in OwnerControl?.Items.OfType<DiyHeadTabItem>() ?? new[] { this })
                tab.LoadTemplates();
            OwnerControl?.ShowSaveTip();
        }

        private void RenameTemplate(DiyTemplateItem template)
        {
            ReadMyTemplates();
            // A name in use by another template is refused, not overwritten.
            var ctrl = MakeNameCtrl(template.Name, _myTemplates.Where(r => r.TemplateID != template.TemplateID).Select(r => r.Name));
            ctrl.IsTemplateSave = false;
            ctrl.Mode = FuturesTemplateCtrlType.Rename;
            if (ctrl.MakeNotifyWindow(ctrl, 360, 180, WindowStartupLocation.CenterOwner, _ownerWindow, "FuturesDiy.RenameTemplate").ShowDialog() != true)
                return;
            OwnerControl?.RenameDiyTemplate(template.TemplateID, ctrl.InputTextBox.Text);
            SaveMyTemplates();
        }

        private void DeleteTemplate(DiyTemplateItem template)
        {
            ReadMyTemplates();
            var ctrl = new FuturesTemplateCtrl();
            ctrl.MessageText.Text = "确定删除模板\"" + template.Name + "\"吗?";
            ctrl.Mode = FuturesTemplateCtrlType.Delete;
            if (ctrl.MakeNotifyWindow(ctrl, 310, 140, WindowStartupLocation.CenterOwner, _ownerWindow, "Common.Tip").ShowDialog() != true)
                return;
            FuturesDiyLayoutManager.GetInstance().DeleteLayoutFile(template.TemplateID);
            OwnerControl?.RemoveDiyTemplate(template.TemplateID);
            SaveMyTemplates();
        }

        private void SaveMyTemplates()
        {
            FuturesDiyTemplateManager.GetInstance().WriteJson(JsonConvert.SerializeObject(new FuturesDiyTemplateJson(_myTemplates)));
        }

        /// <summary>Drops a template of the user's from this tab's choices.</summary>
        public void RemoveDiyTemplateItem(string templateID)
        {
            _myTemplates.RemoveAll(r => r.TemplateID == templateID);
            ShowTemplates();
        }

        public void RenameDiyTemplateItem(string templateID, string name)
        {
            foreach (var template in _myTemplates.Where(r => r.TemplateID == templateID))
            {
                template.Name = name;
            }
            ShowTemplates();
        }
        #endregion
    }
}
