/*
 * Holds the default connection string on one shared, lazily created object, and DefaultConnection
 * stays null until assigned.
 */
namespace JalvoTro.Shared
{
    public class ConnectionStrings
    {
        private static ConnectionStrings _instance;

        public static ConnectionStrings Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ConnectionStrings();
                }
                return _instance;
            }
        }
        public string DefaultConnection { get; set; }
    }
}
