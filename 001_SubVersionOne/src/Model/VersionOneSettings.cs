/*
 * Endpoint, username and password as plain settable properties behind IVersionOneSettings.
 */
namespace SubVersionOne.Model
{
    public class VersionOneSettings : IVersionOneSettings
    {
        public string Endpoint { get; set; }

        public string Username { get; set; }

        public string Password { get; set; }
    }
}
