/*
 * Holds the application name and the file names used for the log, local storage, the saved
 * password and the configuration.
 */
namespace SubVersionOne
{
    public static class Constants
    {
        public const string AppName = "SubVersionOne";
        public const string LogName = "SubVersionOne.log";
        public const string LocalStorage = "data.sto";
        public const string PasswordFile = "D8A06355-2CC2-4188-8783-3308361FF8C0.cph";
        public const string ConfigFile = "SubVersionOne.xml";
    }
}
