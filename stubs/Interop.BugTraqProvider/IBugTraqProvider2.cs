// Stand-in for the Subversion client's COM interface, which no registry serves: the members
// that the client calls on a bug-tracking provider in its commit dialog.
using System;

namespace Interop.BugTraqProvider
{
    public interface IBugTraqProvider2
    {
        bool ValidateParameters(IntPtr hParentWnd, string parameters);

        string GetLinkText(IntPtr hParentWnd, string parameters);

        string GetCommitMessage(IntPtr hParentWnd, string parameters, string commonRoot, string[] pathList, string originalMessage);

        string GetCommitMessage2(IntPtr hParentWnd, string parameters, string commonUrl, string commonRoot, string[] pathList, string originalMessage, string bugId, out string bugIdOut, out string[] revPropNames, out string[] revPropValues);

        string CheckCommit(IntPtr hParentWnd, string parameters, string commonUrl, string commonRoot, string[] pathList, string commitMessage);

        string OnCommitFinished(IntPtr hParentWnd, string commonRoot, string[] pathList, string logMessage, int revision);

        bool HasOptions();

        string ShowOptionsDialog(IntPtr hParentWnd, string parameters);
    }
}
