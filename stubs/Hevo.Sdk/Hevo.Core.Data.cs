// Stand-in for the platform SDK, namespace Hevo.Core.Data: data-model constants. Not the
// platform's code: only the members the module calls, under the names it calls.
namespace Hevo.Core.Data
{
    /// <summary>The quote fields known by number.</summary>
    public partial class DataModelConstants
    {
        private static readonly Dictionary<int, QuoteField> _fields = new Dictionary<int, QuoteField>();

        /// <summary>The field of the number; the same number gives the same field.</summary>
        public static QuoteField GetQuoteField(int id)
        {
            lock (_fields)
            {
                if (!_fields.TryGetValue(id, out var field))
                    _fields[id] = field = new QuoteField(id.ToString());
                return field;
            }
        }
    }
}
