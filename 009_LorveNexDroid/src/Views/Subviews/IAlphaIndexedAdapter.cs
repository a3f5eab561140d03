/*
 * An adapter contract that exposes a map from index strings to integer list positions.
 */
using System.Collections.Generic;

namespace LorveNex.Droid.Views.Subviews
{
    public interface IAlphaIndexedAdapter
    {
        Dictionary<string, int> GetMapIndex();
    }
}
