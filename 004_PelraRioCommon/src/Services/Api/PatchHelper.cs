/*
 * Uses reflection to copy the values of selected properties of any object into a dictionary keyed
 * by property name.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Nito.AsyncEx;

namespace PelraRio.Common.Services.Api {
    public static class PatchHelper {
        public static Dictionary<string, object> ToDictionary(this object obj, IEnumerable<string> propertiesToInclude) {
            propertiesToInclude = propertiesToInclude.SafeToArray();

            var t = obj.GetType();
            var props = t.GetRuntimeProperties();

            var d = new Dictionary<string, object>();
            foreach (var prop in props) {
                // Listed names that match no property are silently ignored, and properties whose
                // names are not listed are skipped.
                if (!propertiesToInclude.Contains(prop.Name)) {
                    continue;
                }

                // Assigning through the indexer means a repeated property name overwrites the
                // earlier value instead of throwing.
                d[prop.Name] = prop.GetValue(obj);
            }

            return d;
        }
    }
}
