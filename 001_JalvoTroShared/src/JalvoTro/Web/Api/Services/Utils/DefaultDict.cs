/*
 * A dictionary whose indexer get adds and returns a default value for a missing key instead of
 * throwing.
 */
using System;
using System.Collections.Generic;

namespace JalvoTro.Web.Api.Services.Utils
{
    public class DefaultDict<TKey, TValue> : Dictionary<TKey, TValue> where TValue: new()
    {
        private readonly Func<TValue> _default;
        public DefaultDict(Func<TValue> getDefaultValue = null)
        {
            // With no factory given, each missing key gets its own new TValue().
            _default = getDefaultValue ?? (() => new TValue());
        }

        /// <summary>
        /// Hides the base indexer only through a DefaultDict reference.
        /// </summary>
        public new TValue this[TKey key]
        {
            get
            {
                TValue val;
                if(!TryGetValue(key, out val))
                {
                    val = _default();
                    Add(key, val);
                }
                return val;
            }
            set { base[key] = value; }
        }
    }
}
