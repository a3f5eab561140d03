/*
 * Reports that a user was created, returning the outcome as a ServiceResult.
 */
namespace PelraRio.Common.Services.Adjust
{
    public interface IAdjustService
    {
        ServiceResult LogUserCreated(string username);
    }
}
