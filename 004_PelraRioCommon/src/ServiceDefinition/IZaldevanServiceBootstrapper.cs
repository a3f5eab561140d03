/*
 * Starts the app's services and reports through IsStarted whether that has happened.
 */
namespace PelraRio.Common.ServiceDefinition
{
    public interface IZaldevanServiceBootstrapper
    {
        bool IsStarted { get; }
        void StartServices();
    }
}
