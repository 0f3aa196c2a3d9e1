using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Interop.BugTraqProvider;

namespace SubVersionOne
{
    // This is the actual COM object
    [Guid( "E0803C52-C543-49a1-BBD8-195F87CB97C9" ),
    ClassInterface( ClassInterfaceType.None ),
    ComVisible( true )]
    public class SubVersionOnePlugin : IBugTraqProvider2
    {
        /// <summary>
        /// Returning null raises no objection to the commit.
        /// </summary>
        public string CheckCommit( IntPtr hParentWnd, string parameters, string commonUrl, string commonRoot, string[] pathList, string commitMessage )
        {
            return null;
        }

        public string GetCommitMessage( IntPtr hParentWnd, string parameters, string commonRoot, string[] pathList, string originalMessage )
        {
            // The older interface has no common URL, so an empty one is passed on.
            return GetCommitMessage2( hParentWnd, parameters, "", commonRoot, pathList, originalMessage );
        }

        public string GetCommitMessage2( IntPtr hParentWnd, string parameters, string commonUrl, string commonRoot, string[] pathList, string originalMessage )
        {
            // Logging is set up on every call, because the dialog can be opened more than once per
            // session.
            EventLogger.Init();
            // Cancelling keeps the message typed so far; OK adds the ticked items after it.
            string returnString= originalMessage;
            //calls Host
            EventLogger.Info( "Init Host" );
            FormHost host = new FormHost();
            DialogResult result = host.ShowDialog();
            if( result == DialogResult.OK )
            {
                returnString = string.IsNullOrEmpty( originalMessage ) ? host.Message : originalMessage + Environment.NewLine + host.Message;
            }
            host.Dispose();

            return returnString;
        }

        // Called by the subversion client when committing.
        public string GetCommitMessage2( IntPtr hParentWnd, string parameters, string commonUrl, string commonRoot, string[] pathList, string originalMessage, string bugId, out string bugIdOut, out string[] revPropNames, out string[] revPropValues )
        {
            // Out parameters must be assigned, so no bug ID and no revision properties are
            // reported.
            bugIdOut = string.Empty;
            revPropNames = new string[ 0 ];
            revPropValues = new string[ 0 ];
            return GetCommitMessage2( hParentWnd, parameters, commonUrl, commonRoot, pathList, originalMessage );
        }

        public string GetLinkText( IntPtr hParentWnd, string parameters )
        {
            return "Choose Work Items";
        }

        public bool HasOptions()
        {
            // False, so the client offers no options for this provider.
            return false;
        }

        // Called by the subversion client after a succesfully committing.
        public string OnCommitFinished( IntPtr hParentWnd, string commonRoot, string[] pathList, string logMessage, int revision )
        {
            return string.Empty;
        }

        // Called by the subversion client when requesting custom options.
        public string ShowOptionsDialog( IntPtr hParentWnd, string parameters )
        {
            return string.Empty;
        }

        // Called by the subversion client when validating the options.
        public bool ValidateParameters( IntPtr hParentWnd, string parameters )
        {
            // Any parameter string is accepted.
            return true;
        }
    }
}
