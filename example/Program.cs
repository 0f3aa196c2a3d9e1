// Plays the Subversion client, which no registry serves: it takes the plug-in as an
// IBugTraqProvider2 and calls it in the order of a commit, printing each answer.
using System;
using Interop.BugTraqProvider;

namespace SubVersionOne.Example
{
    class Program
    {
        static void Main(string[] args)
        {
            IBugTraqProvider2 provider = new SubVersionOnePlugin();
            var window = IntPtr.Zero;
            var parameters = "";
            var root = Environment.CurrentDirectory;
            var paths = new[] { root };

            Console.WriteLine("ValidateParameters: {0}", provider.ValidateParameters(window, parameters));
            Console.WriteLine("GetLinkText: {0}", provider.GetLinkText(window, parameters));

            var message = "";
            try
            {
                string bugId;
                string[] names;
                string[] values;
                message = provider.GetCommitMessage2(window, parameters, "", root, paths, message, "", out bugId, out names, out values);
                Console.WriteLine("GetCommitMessage2: {0}", message);
            }
            catch (Exception ex)
            {
                // Mono has no WPF, so the dialog cannot open there.
                Console.WriteLine("GetCommitMessage2: the dialog cannot open here: {0}", ex.GetBaseException().Message);
            }

            Console.WriteLine("CheckCommit: {0}", provider.CheckCommit(window, parameters, "", root, paths, message) ?? "(no objection)");
            Console.WriteLine("OnCommitFinished: {0}", provider.OnCommitFinished(window, root, paths, message, 1));
        }
    }
}
