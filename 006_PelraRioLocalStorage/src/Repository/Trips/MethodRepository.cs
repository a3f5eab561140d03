/*
 * Reads Method rows through the base Query helper, returning either every row or only the rows
 * whose MethodId appears in a supplied id list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using PelraRio.LocalStorage.Models;
using LoggingStopwatch = PelraRio.LoggingStopwatch;

namespace PelraRio.LocalStorage.Repository.Trips
{
    public class MethodRepository : RepositoryBase<Method>
    {
        
        public ServiceResult<Method[]> GetMethods(IEnumerable<int> methodIds)
        {
            // An empty id list returns an empty successful result without opening a query.
            if (!methodIds.SafeToArray().Any())
            {
                return ServiceResult<Method[]>.IsSuccess(new Method[]{});
            }
            var methodIdsList = methodIds.ToList();
            return Query(db => db.Table<Method>().Where(t => methodIdsList.Contains(t.MethodId)).ToArray());
        }
        
        public ServiceResult<Method[]> GetMethods()
        {
            return Query(db => db.Table<Method>().ToArray());
        }
    }
}
