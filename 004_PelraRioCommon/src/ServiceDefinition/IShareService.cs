/*
 * Shares text with a subject, or shares a link to Facebook when CanShareFacebook allows it.
 */
using System.Threading.Tasks;

namespace PelraRio.Common.ServiceDefinition
{
    public interface IShareService
    {
        bool CanShareFacebook { get; }
        Task ShareText(string subject, string text);

        void ShareFacebook(string linkUrl);
    }
}
