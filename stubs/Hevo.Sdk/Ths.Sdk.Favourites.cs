// Stand-in for the platform SDK (namespace Ths.Sdk): the page names, the watch list's members, the
// window-closed event, the change-notifying base of view models, the DIY menu item's interface
// and the realtime request of a security's name. Not the platform's code: only the members the
// module calls. Nothing reaches a server: a realtime request is answered with an empty reply.
using System.ComponentModel;
using System.Linq.Expressions;
using Hevo.Core;
using Hevo.Core.Protocols;
using Hevo.Sdk;

namespace Ths.Sdk
{
    /// <summary>The names of the product's pages; each is its member's name.</summary>
    public partial class PageNames
    {

        private static readonly List<string> _indexes = new List<string>();

        /// <summary>The page's number in this process's settings, given in order of first use.</summary>
        public static int GetPageIndex(string pageName)
        {
            lock (_indexes)
            {
                if (!_indexes.Contains(pageName))
                    _indexes.Add(pageName);
                return _indexes.IndexOf(pageName);
            }
        }
    }

    public partial interface ISelfStockFun
    {
    }

    public static partial class ConsoleEvents
    {
        /// <summary>Raised with the id of a layout window that closed.</summary>
        public static event Action<string> LayoutWindowClosed;

        public static void InvokeLayoutWindowClosed(string windowId) => LayoutWindowClosed?.Invoke(windowId);
    }

    /// <summary>The base of view models: a set that changes the value raises PropertyChanged with the property's name.</summary>
    public partial class NotifyPropertyChanged : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected void OnPropertyChanged<T>(T value, ref T field, Expression<Func<T>> property)
        {
            if (EqualityComparer<T>.Default.Equals(field, value))
                return;
            field = value;
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs((property.Body as MemberExpression)?.Member.Name));
        }
    }

    /// <summary>A menu item of a DIY page's layout tabs.</summary>
    public partial interface IDiyMenuItem
    {
    }

    public static partial class DataCenterWrap
    {
        /// <summary>The security's realtime values of the fields. The stand-in has no quote server: the reply is empty.</summary>
        public static Task<DataResponseV2> RequestRealtimeV2(Security security, List<QuoteField> fields) => Task.FromResult(new DataResponseV2 { Json = string.Empty });
    }
}

namespace Hevo.Core.Protocols
{
    public partial class DataResponseV2
    {
        /// <summary>Lets go of the reply's data once it has been read.</summary>
        public void Reset() => Json = null;
    }
}
