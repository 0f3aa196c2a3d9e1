/*
 * Integration tests that call the VersionOne repository against a live server, looking up the
 * current Windows user's member record, stories, tasks, statuses and states. Some tests change
 * server data: found stories and tasks get a fixed status, and the last test sends an XML update
 * for one story. All tests share static settings, whose endpoint can be overridden through an
 * environment variable.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Linq;
using System.Security.Principal;
using SubVersionOne;
using SubVersionOne.Model;
using SubVersionOne.Repository;
using NUnit.Framework;
using Task = SubVersionOne.Model.Task;
using TaskStatus = SubVersionOne.Model.TaskStatus;

namespace SubversionOne.Tests
{
    [TestFixture]
    public class RepositoryTests
    {
        /// <summary>
        /// These are static because the reflection runner in Program creates a new fixture instance
        /// for each test method.
        /// </summary>
        private static IVersionOneRepository repo = new VersionOneRepository();
        private static Upn upn = new Upn( WindowsIdentity.GetCurrent().Name );
        private static VersionOneSettings settings = new VersionOneSettings {
                // VERSIONONE_URL points the tests at another server, such as the stand-in.
                Endpoint = Environment.GetEnvironmentVariable( "VERSIONONE_URL" ) ?? "https://v1.example/SampleInstance",
                Username = "sampleuser",
                Password = "<password>"
        };

        /// <summary>
        /// Sets the story's LastVersion attribute to a fixed value; only the stuff test sends it.
        /// </summary>
        public const string UpdateLastVersionXML = "<Asset><Attribute name=\"LastVersion\" act=\"set\">2014.1.26.121</Attribute></Asset>";

        [TestFixtureSetUp]
        public void Setup()
        {
        }

        [Test]
        public void GetCurrentMember()
        {
            var mbr = repo.GetMember( settings, upn.Username );
            Assert.IsNotNull( mbr );
            Console.WriteLine( mbr.Email );
        }

        [Test]
        public void GetCurrentUsersStories()
        {
            var stories = repo.GetStories( settings, new StoryFilter
            {
                Status = "ACTV", 
                Owner = upn.Username
            } );
            // Passes only if the current user owns at least one story whose status is ACTV.
            Assert.Greater( stories.Count(), 0 );

            Console.WriteLine( string.Join(Environment.NewLine, stories.Select(x => x.Name)) );
        }

        [Test]
        public void GetStories()
        {
            var nubmers = new[] {"B-09055", "B-1111111"};

            // A number that is not found returns null and is skipped, so the loop goes on to the
            // next number.
            nubmers.All( x =>
            {
                var story = repo.GetStory( settings, new Story { Number = x} );
                if (story != null) {
                    // This writes to the server, moving each story that is found to the given
                    // status.
                    repo.UpdateStoryStatus( settings, new StoryStatus{ _oid = "StoryStatus:134" }, story );
                }
                return true;
            } );
        }

        [Test]
        public void GetTasks()
        {
            var nubmers = new[] { "TK-15032", "TK-1509243424" };

            nubmers.All( x =>
            {
                var task = repo.GetTask( settings, new Task { Number = x } );
                if (task != null) {
                    Console.WriteLine("Task:{0}-{1}", task.Number, task.Name);
                    // This writes to the server, moving each task that is found to the given
                    // status.
                    repo.UpdateTaskStatus( settings, new TaskStatus { _oid = "TaskStatus:123" }, task );
                }
                return true;
            } );
        }

        [Test]
        public void GetStatus() {
            var statuses = repo.GetStoryStatus( settings );
            Console.WriteLine(string.Join(Environment.NewLine, statuses.Select(x => x.Name)));
            Assert.Greater( statuses.Count(), 0 );
            var taskstatus = repo.GetTaskStatus( settings );
            Console.WriteLine(string.Join(Environment.NewLine, taskstatus.Select(x => x.Name)));
            Assert.Greater( taskstatus.Count(), 0 );
        }

        [Test]
        public void GetStates()
        {
            var states = repo.GetStates( settings );
            Assert.Greater( states.Count(), 0 );
            Console.WriteLine( string.Join( Environment.NewLine, states.Select( x => x.AssetType + " " + x.Code ) ) );
        }

        [Test]
        public void GetStatuses() {
            var statuses = repo.GetStoryStatus( settings ).ToList();
            Assert.Greater( statuses.Count(), 0 );
        }

        [Test]
        public static void SearchStories()
        {
            var numbers = new List<string>()
            {
                "B-09055",
                "B-09056",
                "B-09057"
            };

            var repository = new VersionOneRepository();
            // Unlike the other tests, the owner is a fixed user name rather than the current
            // account.
            var stories = repository.GetStories(settings, new StoryFilter{ Status = "ACTV", Owner = "sampleuser" });
            // Only the list's count is compared, so the test needs exactly three active stories
            // for that owner.
            Assert.AreEqual(numbers.Count, stories.Count());

            Console.WriteLine("Found {0} stories", stories.Count());
        }

        [Test]
        public void WrongPasswordIsRefused()
        {
            var wrong = new VersionOneSettings { Endpoint = settings.Endpoint, Username = settings.Username, Password = "wrong" };
            // Assert.Throws needs exactly WebException, not a subclass. The response is then cast
            // to HttpWebResponse to check for a 401 status.
            var ex = Assert.Throws<System.Net.WebException>( () => repo.GetMember( wrong, upn.Username ) );
            Assert.AreEqual( System.Net.HttpStatusCode.Unauthorized, ( (System.Net.HttpWebResponse)ex.Response ).StatusCode );
        }

        [Test]
        public void stuff()
        {
            // The client URL is the endpoint plus a REST data path for one story asset, and the
            // using block disposes the client after the update.
            using (var v1 = new V1Client(settings.Endpoint + "/rest-1.v1/Data/Story/95001", settings.Username, settings.Password))
            {
                // This changes that story's LastVersion on the server.
                v1.Update( UpdateLastVersionXML );
            }
        }
    }
}
