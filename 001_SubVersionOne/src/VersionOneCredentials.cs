/*
 * Holds login details for a VersionOne server as a bindable view model. Each setter stores the
 * value and raises a change notification with the property's name, so bound views refresh. Setters
 * don't compare old and new values, so assigning the same value still notifies.
 */
using System;
using GalaSoft.MvvmLight;

namespace SubVersionOne
{
    [Serializable]
    public class VersionOneCredentials : ViewModelBase
    {
        private String uname;
        private String pwd;
        private bool auth;
        /// <summary>
        /// This default server address is used until ApplicationUrl is set.
        /// </summary>
        private String url = "https://www9.v1host.com/";

        public VersionOneCredentials()
        {
            // This goes through the setter, so the user name starts empty rather than null and a
            // change is raised; Password starts null.
            UserName = String.Empty;
        }

        public String ApplicationUrl
        {
            get
            {
                return url;
            }
            set
            {
                url = value;
                RaisePropertyChanged("ApplicationUrl");
            }
        }

        public String UserName
        {
            get
            {
                return uname;
            }
            set
            {
                uname = value;
                RaisePropertyChanged( "UserName" );
            }
        }

        public String Password
        {
            get
            {
                return pwd;
            }
            set
            {
                pwd = value;
                RaisePropertyChanged( "Password" );
            }
        }

        public bool WindowsAuth
        {
            get
            {
                return auth;
            }
            set
            {
                auth = value;
                RaisePropertyChanged( "WindowsAuth" );
            }
        }
    }
}
