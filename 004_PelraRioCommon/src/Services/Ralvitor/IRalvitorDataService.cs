
namespace PelraRio.Common.Services.Ralvitor
{
    /// <summary>
    /// Saves and loads the remembered Ralvitor device between sessions.
    /// </summary>
    public interface IRalvitorDataService
    {
        RalvitorDeviceDetails LoadRalvitor();

        void SaveRalvitor(RalvitorDeviceDetails details);
        void ClearRalvitor();
    }
}
