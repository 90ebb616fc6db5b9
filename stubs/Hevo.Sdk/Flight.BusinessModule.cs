// Stand-in for the platform SDK, namespace Flight.BusinessModule: where a product-class change
// came from. Not the platform's code: only the members the module calls, under the names it calls.
namespace Flight.BusinessModule
{
    /// <summary>Who changed the product class the trade side shows.</summary>
    public enum ProductClassChangeSource
    {
        Program,
        User,
    }
}
