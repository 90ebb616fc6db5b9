// Platform types that the files of different versions of this module import from different
// namespaces of the platform: each lives in one namespace of the stand-in, and every file
// reaches it by its plain name through these aliases.
global using HotkeyEnum = Flight.Base.HotkeyEnum;
global using Block = Hevo.Core.Block;
global using CbasControl = Ths.Sdk.CbasControl;
global using CommonHelpers = Hevo.Common.CommonHelpers;
global using PageNames = Ths.Sdk.PageNames;
