// Stand-in for the platform SDK, namespace Product.Base. Not the platform's code: only the members the
// module calls. What the parts of this file stand in for:
//   Stand-in for the platform's product layer (namespace Product.Base): the interface of the
//   functions a DIY layout page takes. Not the platform's code: only what the module names.

namespace Product.Base
{
    /// <summary>A function that a DIY layout page is given through RegisterFunction.</summary>
    public partial interface IDiyFunction
    {
    }
}
