// Stand-in for the platform SDK, namespace Hevo.Common: notifications and small helpers. Not the
// platform's code: only the members the module calls, under the names it calls.
using System.Windows;
using Hevo.Core;
using Hevo.Sdk;

namespace Hevo.Common
{
    public enum NotificationTypes
    {
        FutureCompanyNotice,
    }

    /// <summary>One notification: its type, texts and links.</summary>
    public class NotifyData
    {
        public NotifyData(NotificationTypes type, string title, string content, string url, string time, string icon,
            string extra1, string extra2, string extra3, string extra4, bool isRead)
        {
            Type = type;
            Title = title;
            Content = content;
            Url = url;
            Time = time;
            Icon = icon;
            Extras = new[] { extra1, extra2, extra3, extra4 };
            IsRead = isRead;
        }

        public NotificationTypes Type { get; }
        public string Title { get; }
        public string Content { get; }
        public string Url { get; }
        public string Time { get; }
        public string Icon { get; }
        public string[] Extras { get; }
        public bool IsRead { get; set; }
    }

    public class NotifyIncomeArgs : EventArgs
    {
        public NotifyData data { get; set; }
        public bool IsPopu { get; set; }
    }

    /// <summary>The notification centre: whoever shows notifications listens to <see cref="NotifyIncomeFirst"/>.</summary>
    public static class NotificationManager
    {
        public static EventHandler<NotifyIncomeArgs> NotifyIncomeFirst;
    }

    public static class ArrayExtension
    {
        /// <summary>The <paramref name="count"/> items from <paramref name="start"/>.</summary>
        public static T[] sub<T>(this T[] array, int start, int count)
        {
            var result = new T[count];
            Array.Copy(array, start, result, 0, count);
            return result;
        }
    }

    public partial class CommonHelpers
    {
        /// <summary>Opens the window that adds securities to the block of the target list; the stand-in has none to open.</summary>
        public static void ShowBlockStockAddSecuritesWindow(string titleKey, Window owner, IBlockStockChangeSetable target, Block block) { }
    }

    public partial class CommonHelpers
    {
        /// <summary>Whether the text is the name of a chart period.</summary>
        public static bool is_contans_period(string text) => Hevo.Sdk.Helpers.GetAllPeiods(true, true).Any(p => p.name == text);
    }
}
