// Stand-in for the platform SDK, namespace Hevo.Sdk.Internals. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespace Hevo.Sdk): the layout window and its manager, the
//   console's events, hot keys, the futures helper and the start's loaders. Not the platform's
//   code: only the members the module calls.
//   Stand-in for the platform SDK (namespaces Ths.Sdk, Ths.Sdk.StockNameQuery, Flight.Base,
//   Drawing.Abstraction.Interface, Hevo.Common, Hevo.Util, Hevo.Sdk.Internals, Hevo.Core.Protocols):
//   page names, link kinds, the console's chart events, the user's layout settings, contract
//   names, trading hours and the realtime request as the chart pages call them. Not the
//   platform's code: only the members the module calls. Nothing reaches a server: a request is
//   answered with an empty response, and no URL is known.
using System.Diagnostics;
using System.Windows;
using System.Windows.Input;
using Hevo.Core;
using Hevo.Interface;
using Hevo.UI.Controls;
using Flight.Base;
using Hevo.Core.Protocols;
using Hevo.Sdk;

namespace Hevo.Sdk.Internals
{
    /// <summary>The folder of the signed-in user's files, under users/ beside the program.</summary>
    public partial class UsersDirectoryManager
    {
        public static UsersDirectoryManager instance { get; } = new UsersDirectoryManager();

        public string UsersDirectory => Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "users");
    }

    public partial class UsersDirectoryManager
    {
        /// <summary>The user files to upload for backup, as the module appends them.</summary>
        public string uploadfiles { get; set; } = string.Empty;
    }
}
