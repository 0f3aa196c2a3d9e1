/*
 * Drives the commit dialog's view model, the work-item proxy, the on-disk stores, the logger and
 * the plug-in entry points directly, with no window shown. Tests that reach the server first put a
 * login in place, either saved through PasswordManager or set on MainStatic.Credentials, and then
 * read work items through VersionOneProxy.GetWorkItems. ViewModelLocator.MainStatic is one shared
 * instance, so its Items, Settings and handlers carry over from one test to the next. For that
 * reason each test sets the flags it relies on and removes any OnClose handler it adds.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;
using System.Linq;
using Interop.BugTraqProvider;
using Newtonsoft.Json;
using NUnit.Framework;
using SubVersionOne;
using SubVersionOne.ViewModel;
using ViewModelLocator = SubVersionOne.ViewModelLocator;

namespace SubversionOne.Tests
{
    /// <summary>
    /// The commit dialog's jobs through the plug-in's own classes, against the VersionOne server
    /// at VERSIONONE_URL. The harness makes a new instance for each test, so the constructor starts
    /// each one as the plug-in does, with no stored login, cache or settings.
    /// </summary>
    [TestFixture]
    public class PluginTests
    {
        /// <summary>
        /// Set VERSIONONE_URL to point the tests at another server; Login and the stored-login
        /// check both use this value.
        /// </summary>
        private static readonly string Endpoint = Environment.GetEnvironmentVariable( "VERSIONONE_URL" ) ?? "https://v1.example/SampleInstance";

        public PluginTests()
        {
            EventLogger.Init();
            PasswordManager.Clear();
            LocalStorageProvider.Clear();
            // LocalStorageProvider.Clear removes the cached list, as the cache test confirms, so
            // the settings file is deleted here as well; File.Delete does nothing when the file is
            // missing.
            File.Delete( LocalStorageProvider.ConfigurationFile );
        }

        /// <summary>
        /// Returns a new object on each call, so a test can change its copy without touching
        /// another test's.
        /// </summary>
        private static VersionOneCredentials Login()
        {
            return new VersionOneCredentials { ApplicationUrl = Endpoint, UserName = "sampleuser", Password = "<password>" };
        }

        // The commit message and the selection rules

        [Test]
        public void OkSendsTickedStoriesAndTasks()
        {
            var main = ViewModelLocator.MainStatic;
            // Status is set only on B-1, so the IncludeStatus run below writes it as "B-1:Done".
            var story = new SelectableItemViewModel { ID = "B-1", Name = "Story one", Status = "Done" };
            story.Children.Add( new SelectableItemViewModel { ID = "TK-1", Name = "Task one", ParentID = "B-1" } );
            story.Children.Add( new SelectableItemViewModel { ID = "TK-2", Name = "Task two", ParentID = "B-1" } );
            // A task ticked under an unticked story, as a cache from before ParentID was set holds.
            var other = new SelectableItemViewModel { ID = "B-2", Name = "Story two" };
            other.Children.Add( new SelectableItemViewModel { ID = "TK-3", Name = "Task three", Selected = true } );
            main.Items = new ObservableCollection<SelectableItemViewModel> { story, other };
            // Ticked after Items is assigned, so B-1 becomes ticked along with it; TK-1 stays
            // unticked and is left out of the message.
            story.Children[1].Selected = true;

            string sent = null;
            // Carriage returns are stripped, so the expected text depends only on the "\n" breaks;
            // each ticked item gives an ID line and then a name line.
            EventHandler<string> close = ( s, message ) => sent = message.Replace( "\r", "" );
            // MainStatic is shared, so this handler is removed again before the test ends.
            main.OnClose += close;
            main.Settings.IncludeStatus = true;
            // CloseDialog hands the composed message to the OnClose handlers, which is how
            // FormHost receives it.
            main.CloseDialog();
            Assert.AreEqual( "B-1:Done\nStory one\nTK-2\nTask two\nTK-3\nTask three\n", sent );
            // With IncludeStatus off, the same selection yields a bare "B-1" in place of
            // "B-1:Done".
            main.Settings.IncludeStatus = false;
            main.CloseDialog();
            main.OnClose -= close;
            Assert.AreEqual( "B-1\nStory one\nTK-2\nTask two\nTK-3\nTask three\n", sent );
        }

        [Test]
        public void TickingTaskTicksItsStoryAndUntickingStoryUnticksItsTasks()
        {
            // GetWorkItems reads the login saved here; the constructor has already removed any
            // earlier one.
            PasswordManager.Save( Login() );
            var main = ViewModelLocator.MainStatic;
            // Tasks must be loaded under each story for the ticking rules below to be tested.
            main.Settings.IncludeChildren = true;
            main.Items = new ObservableCollection<SelectableItemViewModel>( VersionOneProxy.GetWorkItems().Result );
            // First throws if the server returns no story B-09101, which fails the test before any
            // assertion runs.
            var story = main.Items.First( x => x.ID == "B-09101" );

            // Ticking any task ticks its story, and unticking one of two ticked tasks leaves the
            // story ticked.
            story.Children[0].Selected = true;
            story.Children[1].Selected = true;
            Assert.IsTrue( story.Selected );
            story.Children[0].Selected = false;
            Assert.IsTrue( story.Selected );
            // Unticking the story clears every one of its tasks, but ticking it again ticks none
            // of them back.
            story.Selected = false;
            Assert.IsFalse( story.Children.Any( x => x.Selected ) );
            story.Selected = true;
            Assert.IsFalse( story.Children.Any( x => x.Selected ) );
        }

        // The work items from the server

        [Test]
        public void WorkItemsAreTheUsersActiveStoriesWithTheirTasks()
        {
            PasswordManager.Save( Login() );
            // The flag on MainStatic decides whether GetWorkItems fetches tasks; the next test
            // shows the result with it off.
            ViewModelLocator.MainStatic.Settings.IncludeChildren = true;
            var items = VersionOneProxy.GetWorkItems().Result;

            // Stories are matched against the user that Mono reports, root; B-08800 is closed.
            CollectionAssert.AreEqual( new[] { "B-09101", "B-09102" }, items.Select( x => x.ID ) );
            Assert.AreEqual( "Done", items[0].Status );
            Assert.AreEqual( "SubVersionOne", items[0].Description );
            // The task with no number is dropped.
            CollectionAssert.AreEqual( new[] { "TK-15101", "TK-15102" }, items[0].Children.Select( x => x.ID ) );
            // A story with no tasks is expected to have an empty Children list.
            Assert.IsEmpty( items[1].Children );
        }

        [Test]
        public void TypedLoginFetchesStoriesWithoutTasks()
        {
            // Credentials set on MainStatic take the place of a stored login, which the
            // constructor removed, and return the same two stories.
            ViewModelLocator.MainStatic.Credentials = Login();
            ViewModelLocator.MainStatic.Settings.IncludeChildren = false;
            var items = VersionOneProxy.GetWorkItems().Result;

            CollectionAssert.AreEqual( new[] { "B-09101", "B-09102" }, items.Select( x => x.ID ) );
            // With IncludeChildren off, no story may carry a task.
            Assert.IsFalse( items.Any( x => x.Children.Any() ) );
        }

        // What the plug-in keeps on disk

        [Test]
        public void CachedListComesBackCorruptOneIsEmptyAndClearRemovesIt()
        {
            // Selected and the task's ParentID are set so the round trip can show that both
            // survive.
            var story = new SelectableItemViewModel { ID = "B-1", Name = "Story one", Selected = true };
            story.Children.Add( new SelectableItemViewModel { ID = "TK-1", Name = "Task one", ParentID = "B-1" } );
            LocalStorageProvider.Save( new List<SelectableItemViewModel> { story } );
            // A new MainViewModel loads its Items from the cached file when it is built.
            var items = new MainViewModel().Items;
            Assert.AreEqual( "B-1", items.Single().ID );
            Assert.IsTrue( items[0].Selected );
            Assert.AreEqual( "B-1", items[0].Children.Single().ParentID );

            // Unreadable cache text gives an empty list rather than an exception.
            File.WriteAllText( LocalStorageProvider.LocalStorageFile, "[{ not json" );
            Assert.IsEmpty( new MainViewModel().Items );

            LocalStorageProvider.Clear();
            Assert.IsFalse( File.Exists( LocalStorageProvider.LocalStorageFile ) );
        }

        [Test]
        public void SettingsAreSavedAndMalformedOnesThrow()
        {
            // Both flags are set false before saving, so reading them back checks what
            // SaveSettings wrote.
            ViewModelLocator.MainStatic.Settings.IncludeChildren = false;
            ViewModelLocator.MainStatic.Settings.IncludeStatus = false;
            LocalStorageProvider.SaveSettings();
            var loaded = LocalStorageProvider.LoadSettings();
            Assert.IsFalse( loaded.IncludeChildren );
            Assert.IsFalse( loaded.IncludeStatus );

            // Unlike the cache, malformed settings are not absorbed: LoadSettings is expected to
            // throw a JsonException.
            File.WriteAllText( LocalStorageProvider.ConfigurationFile, "{ not json" );
            Assert.Catch<JsonException>( () => LocalStorageProvider.LoadSettings() );
        }

        [Test]
        public void StoredLoginIsReadBackTamperedIsNullAndClearRemovesIt()
        {
            PasswordManager.Save( Login() );
            // The saved file must not hold the password as plain text.
            StringAssert.DoesNotContain( "<password>", File.ReadAllText( LocalStorageProvider.PasswordStorageFile ) );
            var read = PasswordManager.GetPassword();
            Assert.AreEqual( Endpoint, read.ApplicationUrl );
            Assert.AreEqual( "sampleuser", read.UserName );
            Assert.AreEqual( "<password>", read.Password );

            // Prefixing four characters spoils the stored data, and GetPassword is then expected
            // to return null instead of a partial login.
            File.WriteAllText( LocalStorageProvider.PasswordStorageFile, "AAAA" + File.ReadAllText( LocalStorageProvider.PasswordStorageFile ) );
            Assert.IsNull( PasswordManager.GetPassword() );

            // After Clear, PasswordExists and GetPassword both report that no login is stored.
            PasswordManager.Clear();
            Assert.IsFalse( PasswordManager.PasswordExists() );
            Assert.IsNull( PasswordManager.GetPassword() );
        }

        [Test]
        public void LoggerWritesInfoAndErrorLines()
        {
            // Info formats its arguments in the manner of string.Format, so "Found {0} stories."
            // with 3 is logged as "Found 3 stories.".
            EventLogger.Info( "Found {0} stories.", 3 );
            // The exception's message text is expected to appear in the log file.
            EventLogger.Error( new InvalidOperationException( "No server" ) );
            var log = File.ReadAllText( LocalStorageProvider.LogFile );
            StringAssert.Contains( "Found 3 stories.", log );
            StringAssert.Contains( "No server", log );
        }

        // The rest

        [Test]
        public void UpnTakesBothForms()
        {
            var windows = new Upn( @"CORP\jdoe" );
            Assert.AreEqual( "jdoe", windows.Username );
            Assert.AreEqual( "CORP", windows.DomainName );
            var principal = new Upn( "jdoe@corp.example" );
            Assert.AreEqual( "jdoe", principal.Username );
            Assert.AreEqual( "corp.example", principal.DomainName );
        }

        [Test]
        public void PluginAnswersThatNeedNoDialog()
        {
            // Calls go through the interface, as the client makes them, with no window handle and
            // empty parameters.
            IBugTraqProvider2 plugin = new SubVersionOnePlugin();
            var paths = new[] { "/wc/trunk" };
            // Empty parameters are accepted, there is no options dialog, a null from CheckCommit
            // means no objection, and OnCommitFinished returns an empty string.
            Assert.IsTrue( plugin.ValidateParameters( IntPtr.Zero, "" ) );
            Assert.AreEqual( "Choose Work Items", plugin.GetLinkText( IntPtr.Zero, "" ) );
            Assert.IsFalse( plugin.HasOptions() );
            Assert.IsNull( plugin.CheckCommit( IntPtr.Zero, "", "", "/wc", paths, "B-1" ) );
            Assert.AreEqual( "", plugin.OnCommitFinished( IntPtr.Zero, "/wc", paths, "B-1", 7 ) );
        }
    }
}
