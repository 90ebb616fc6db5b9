// Stand-in for the platform SDK (namespace Hevo.CompositeControl): the confirm dialog that
// answers Yes or No. Plain WPF; not the platform's code: only the members the module calls.
using System.Windows;
using Hevo.UI.StandardWindows;

namespace Hevo.CompositeControl
{
    public partial class DialogWindowShow
    {
        /// <summary>
        /// Asks <paramref name="text"/> with two buttons; with <paramref name="isYesNo"/> the first
        /// answers Yes and the second No, otherwise OK and Cancel. The owner, image and
        /// "don't ask again" box are not drawn by the stand-in.
        /// </summary>
        public static StandardDialogResult Show(string text, string title, string okText, string cancelText, Window owner, string imageKey, bool isYesNo, bool showNoTip)
        {
            var result = Show(text, title, okText, cancelText);
            if (!isYesNo)
                return result;
            return result == StandardDialogResult.OK ? StandardDialogResult.Yes : result == StandardDialogResult.Cancel ? StandardDialogResult.No : result;
        }
    }
}
