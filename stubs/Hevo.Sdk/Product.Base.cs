// Stand-in for the platform SDK, namespace Product.Base: the product layer's interface of a DIY
// page's functions. Not the platform's code: only the members the module calls, under the names it
// calls.

namespace Product.Base
{
    /// <summary>A function that a DIY layout page is given through RegisterFunction.</summary>
    public partial interface IDiyFunction
    {
    }
}
