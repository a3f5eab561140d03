/*
 * Keyed string lookup: Add stores a value under a key, and Retrieve returns values for a query.
 */
using System.Collections.Generic;

namespace PelraRio.Common.Models.DataStructures
{
    public interface ITrie<TValue>
    {
        IEnumerable<TValue> Retrieve(string query);
        void Add(string key, TValue value);
    }
}
