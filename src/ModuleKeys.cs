/*
 * Defines string keys for three modules, plus one shared, lazily created object whose dictionary
 * maps QuotationSubPage values to names.
 */
using System.Collections.Generic;

namespace Product.FuturePro
{
    internal sealed class ModuleKeys
    {
        public static readonly string TapeToolbar = "TapeToolbar";
        public static readonly string BidAskBoard = "BidAskBoard";
        public static readonly string StatusBoard = "StatusBoard";
    }

    internal class QuotationSubPageInstance
    {
        public static QuotationSubPageInstance instance = null;
        /// <summary>
        /// Builds the object on the first call and returns that same object afterward, unless the
        /// public field has been reassigned.
        /// </summary>
        public static QuotationSubPageInstance get_instance()
        {
            if (instance == null)
            {
                instance = new QuotationSubPageInstance();
            }
            return instance;
        }
        /// <summary>
        /// Starts empty, so indexer lookups throw until entries are added.
        /// </summary>
        public Dictionary<QuotationSubPage, string> DicPageName = new Dictionary<QuotationSubPage, string>();
    }
}
