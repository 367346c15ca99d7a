/*
 * User name and password for basic authentication.
 */
namespace Module.Rk7XmlInterface.Client
{
    public class Rk7XmlInterfaceCredentials
    {
        public string Username { get; set; }

        public string Password { get; set; }
    }
}
