using System;
using Hevo.Core;

namespace Product.FuturePro
{
    /// <summary>
    /// What a favourites bar reports: the command and, for a block change, the block chosen.
    /// </summary>
    public class FavoriteEventArgs : EventArgs
    {
        public FavoriteCommand type;
        public Block block;
    }
}
