// Stand-in for the platform SDK, namespace Hevo.UI.StandardWindows. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform SDK (namespace Hevo.UI.StandardWindows): dialog results. Not the
//   platform's code: only the members the module calls.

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
