// Platform types that the files of different versions of this module import from different
// namespaces of the platform: each lives in one namespace of the stand-in, and every file
// reaches it by its plain name through these aliases.
global using HotkeyEnum = Flight.Base.HotkeyEnum;
global using Widget = Hevo.Sdk.ModuleModel.Widget;
global using WidgetKeys = Hevo.Sdk.ModuleModel.WidgetKeys;
global using WidgetGroup = Hevo.Interface.WidgetGroup;
global using WidgetGroups = Hevo.Interface.WidgetGroups;
