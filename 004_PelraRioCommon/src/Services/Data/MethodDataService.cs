/*
 * Reads fishing methods from the local MethodRepository and projects each stored row into a domain
 * Method that holds only its Id and Name. Repository failures are passed through as failure
 * results.
 */
using System.Linq;
using PelraRio.Common.ServiceDefinition;
using PelraRio.Domain;
using PelraRio.LocalStorage.Repository.Trips;
using Method = PelraRio.Domain.Method;
using MvvmCross;

namespace PelraRio.Common.Services.Data
{
    public class MethodDataService
    {
        private readonly MethodRepository _methodRepository = Mvx.IoCProvider.Resolve<MethodRepository>();

        /// <summary>
        /// Runs synchronously. A failure keeps only the repository's message, and a success returns
        /// a new array in repository order.
        /// </summary>
        public ServiceResult<Method[]> GetMethods ()
        {
            var dataMethods = _methodRepository.GetMethods();
            if (dataMethods.Failure)
                return ServiceResult<Method[]>.IsFailure(dataMethods.FailureMessage, null);

            return ServiceResult<Method[]>.IsSuccess(dataMethods.Payload.Select(p => new Method
                                                                                     {
                                                                                         Id = p.MethodId,
                                                                                         Name = p.MethodName
                                                                                     }).ToArray());
        }
    }
}
