/*
 * Finds every .svn folder at any depth under two fixed roots and prints registry-file text that,
 * for each folder's parent working copy, writes Provider, WorkingCopy and Parameters values under
 * a TortoiseSVN BugTraq Associations key named after that folder. It then runs the NUnit tests in
 * this assembly by reflection, calling each [Test] method of each [TestFixture] type on a fresh
 * instance. [TestFixtureSetUp] methods are not called by this loop, and an exception from a test
 * stops the run.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace SubversionOne.Tests
{
    class Program
    {
        static void Main( string[] args )
        {
            var paths = new[] { @"C:\SampleWork", @"D:\SampleWork" };

            var svndirs = new List<DirectoryInfo>();

            // A root that does not exist is skipped, so neither drive has to be present.
            foreach (var path in paths) {
                var dir = new DirectoryInfo( path );
                if (dir.Exists)
                {
                    var dirs = dir.GetDirectories( ".svn", SearchOption.AllDirectories ).ToList();
                    if (dirs.Any()) {
                        svndirs.AddRange(dirs);
                    }
                }
            }

            var buf = new System.Text.StringBuilder();
            // All is used as a loop here: the lambda always returns true, so every folder is
            // visited.
            svndirs.All(x =>{
                // The key is named after the working copy's folder name only, so two working
                // copies in folders of the same name produce the same key.
                buf.AppendLine( "[HKEY_CURRENT_USER\\Software\\TortoiseSVN\\BugTraq Associations\\" + x.Parent.Name + "]" );
                buf.AppendLine(@"""Provider""=""{E0803C52-C543-49A1-BBD8-195F87CB97C9}""");
                // A registry file doubles each backslash in a string value.
                buf.AppendLine( "\"WorkingCopy\"=\"" + x.Parent.FullName.Replace( "\\", "\\\\" ) + "\"" );
                buf.AppendLine( "\"Parameters\"=\"\"" );
                buf.AppendLine();
                return true;
            });

            Console.WriteLine(buf.ToString());
            

            // execute the tests
            // NUnit's asserts need the execution context that a test runner would set up.
            new NUnit.Framework.Internal.TestExecutionContext().EstablishExecutionEnvironment();
            var asm = typeof( Program ).Assembly;
            foreach (var testFixture in asm.DefinedTypes.Where( x => Attribute.GetCustomAttribute( x, typeof( NUnit.Framework.TestFixtureAttribute ) ) != null ))
            {
                foreach (var method in testFixture.GetMethods().Where( x => Attribute.GetCustomAttribute( x, typeof( NUnit.Framework.TestAttribute ) ) != null ))
                {
                    Console.WriteLine( "Invoking TestFixture {0} test method {1}", testFixture.Name, method.Name );
                    var fixture = Activator.CreateInstance( testFixture );
                    // For a static test method the fixture instance is ignored. An exception
                    // thrown by the test arrives wrapped in a TargetInvocationException.
                    method.Invoke( fixture, null );
                }
            }
            // Mono's own shutdown, after Main returns, at times aborts on a thread-pool thread.
            Environment.Exit( 0 );
        }
    }
}
