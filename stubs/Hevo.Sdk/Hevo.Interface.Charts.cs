// Stand-in for the platform SDK (namespace Hevo.Interface): the cast groups that link widgets
// (a security chosen in one widget goes to the widgets of its group). Not the platform's code:
// only the members the module calls.
namespace Hevo.Interface
{
    /// <summary>A cast group, known by its number.</summary>
    public partial class WidgetGroup
    {
        public WidgetGroup(int id)
        {
            Id = id;
        }

        public int Id { get; }
    }

    /// <summary>The platform's fixed cast groups.</summary>
    public partial class WidgetGroups
    {
        public static readonly WidgetGroup NoGroup = new WidgetGroup(-1);
        public static readonly WidgetGroup Standalone = new WidgetGroup(0);
        public static readonly WidgetGroup InLayout = new WidgetGroup(1);
        public static readonly WidgetGroup Number01 = new WidgetGroup(2);
    }
}
