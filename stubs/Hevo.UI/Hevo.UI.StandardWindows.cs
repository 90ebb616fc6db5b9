// Stand-in for the platform SDK, namespace Hevo.UI.StandardWindows: dialog results. Not the
// platform's code: only the members the module calls, under the names it calls.

namespace Hevo.UI.StandardWindows
{
    public enum StandardDialogResult
    {
        None,
        OK,
        Cancel,
        Yes,
        No,
        Right,
        LeftMinButton,
    }
}
