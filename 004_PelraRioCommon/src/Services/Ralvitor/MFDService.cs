/*
 * One service entry: name, version and port, set by the constructor but publicly writable.
 */
namespace PelraRio.Common.Services.Ralvitor
{
  public class MFDService
  {
    public MFDService(string service, string version, uint port)
    {
      Service = service;
      Version = version;
      Port = port;
    }

    public string Service;
    public string Version;
    public uint Port;
  }
}
