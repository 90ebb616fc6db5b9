// Platform types that the files of different versions of this module import from different
// namespaces of the platform: each lives in one namespace of the stand-in, and every file
// reaches it by its plain name through these aliases.
global using HotkeyEnum = Flight.Base.HotkeyEnum;
global using Widget = Hevo.Sdk.ModuleModel.Widget;
global using WidgetKeys = Hevo.Sdk.ModuleModel.WidgetKeys;
global using WidgetGroup = Hevo.Interface.WidgetGroup;
global using WidgetGroups = Hevo.Interface.WidgetGroups;
global using ChartGroupBusType = Flight.Base.ChartGroupBusType;
global using ComponentType = Drawing.Abstraction.Interface.ComponentType;
global using Markets = Hevo.Core.Markets;
global using PageNames = Ths.Sdk.PageNames;
global using UrlType = Ths.Sdk.UrlType;
global using CbasControl = Ths.Sdk.CbasControl;
global using ISecuritySettable = Hevo.Interface.ISecuritySettable;
global using NewProtocol = Ths.Sdk.NewProtocol;
global using ModuleGroupContentControl = Hevo.CompositeControl.ModuleGroupContentControl;
global using Block = Hevo.Core.Block;
