/*
 * Facebook sign-in that returns the logged-in user's data and can be cancelled with a token.
 */
using System.Threading;
using System.Threading.Tasks;
using PelraRio.OldModels;

namespace PelraRio.Common.Providers
{
    public interface IFacebook
    {
        Task<FacebookUserObject> LoginAsync(CancellationToken cancelToken = default);
    }
}
