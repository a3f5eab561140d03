/*
 * Public fields for a device's name, IP, model and MFDService entries.
 */
namespace PelraRio.Common.Services.Ralvitor
{
  public class MFD
  {
    public string Name;
    public string IP;
    public string Model;
    public MFDService[] Services;

    public MFD()
    {
    }
  }
}
