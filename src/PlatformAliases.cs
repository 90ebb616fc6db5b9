// Platform types that the files of different versions of this module import from different
// namespaces of the platform: each lives in one namespace of the stand-in, and every file
// reaches it by its plain name through these aliases (the last line: extension methods that
// files call without importing their namespace).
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
global using HevoCbas = Hevo.Cbas.HevoCbas;
global using CbasBurying = Hevo.Cbas.CbasBurying;
global using Block = Hevo.Core.Block;
global using ISecuritySettable = Hevo.Interface.ISecuritySettable;
global using TabItemHelp = Hevo.BusinessModule.TabItemHelp;
global using Level2OnlinePaymentService = Hevo.BusinessModule.Level2OnlinePaymentService;
global using BusinessModule = Hevo.BusinessModule;
global using CompositeControl = Hevo.CompositeControl;
global using ModuleModel = Hevo.Sdk.ModuleModel;
global using StockNameQuery = Ths.Sdk.StockNameQuery;
global using CommonHelpers = Hevo.Common.CommonHelpers;
global using NewProtocol = Ths.Sdk.NewProtocol;
global using ModuleGroupContentControl = Hevo.CompositeControl.ModuleGroupContentControl;
global using Security = Hevo.Core.Security;
global using static Hevo.Core.Extension.EnumDescriptionExtension;
