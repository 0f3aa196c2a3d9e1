// Kept out of the build: these tests call repository members that this version lacks
// (GetStories by a list of numbers, GetTasks and UpdateItems).
using System;
using System.Collections.Generic;
using System.Linq;
using NUnit.Framework;
using SubVersionOne.Repository;

namespace SubversionOne.Tests
{
    public partial class RepositoryTests
    {
        /// <summary>
        /// Fetches three stories by number in one call and checks only that one story comes back
        /// for each number, not their order.
        /// </summary>
        [Test]
        public static void BatchStoryRetrieve()
        {
            // The list's Count is the expected result count, so adding a number here raises what
            // the assertion demands.
            var numbers = new List<string>()
            {
                "B-09055",
                "B-09056",
                "B-09057"
            };

            var repository = new VersionOneRepository();
            var stories = repository.GetStories( settings, numbers );
            Assert.AreEqual( numbers.Count, stories.Count() );
            Console.WriteLine("Found {0} stories", stories.Count());
        }

        [Test]
        public static void BatchTaskRetrieve()
        {
            var numbers = new List<string>()
            {
                "TK-15034",
                "TK-15032",
                "TK-15033"
            };

            // The same check for tasks, by their TK numbers.
            var repository = new VersionOneRepository();
            var tasks = repository.GetTasks(settings, numbers);
            Assert.AreEqual(numbers.Count, tasks.Count());

            Console.WriteLine("Found {0} tasks", tasks.Count());
        }

        [Test]
        public static void BatchUpdate()
        {
            var snumbers = new List<string>()
            {
                "B-09055",
                "B-09056",
                "B-09057"
            };

            var tnumbers = new List<string>()
            {
                "TK-15034",
                "TK-15032",
                "TK-15033"
            };

            // Reads the same three stories and three tasks, then writes them all back unchanged in
            // a single UpdateItems call.
            var repository = new VersionOneRepository();
            var stories = repository.GetStories( settings, snumbers );
            var tasks = repository.GetTasks(settings, tnumbers);

            // Nothing is asserted here, so the test passes unless one of the calls throws.
            repository.UpdateItems( settings, stories, tasks );
        }
    }
}
