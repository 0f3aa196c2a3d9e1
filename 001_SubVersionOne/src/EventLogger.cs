/*
 * Appends text lines to a log file in the user's local application data folder under
 * SubVersionOne. Init creates the folder and file and sets the path, so it must run before Error
 * or Info. Both of those build a string and pass it to Write, which uses one lock so that writes
 * from different threads don't interleave.
 */
using System;
using System.IO;
using System.Linq;

namespace SubVersionOne
{
    public static class EventLogger
    {

        private static object synch = new object();
        private static string _path;
        public static void Init()
        {
            _path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "SubVersionOne");
            if (!Directory.Exists(_path))
            {
                Directory.CreateDirectory(_path);
            }

            _path = Path.Combine(_path, "SubVersionOne.log");
            if (!File.Exists(_path))
            {
                File.Create(_path).Close();
            }
        }

        public static void Error(Exception ex)
        {
            Write(string.Format("{0}\n{1}", ex.Message, ex.StackTrace));
        }

        public static void Info(string message, params object[] parameters)
        {
            var s = message;
            // With no parameters the message is written as given, so braces in it are not read as
            // format items.
            if (parameters != null && parameters.Any())
                s = string.Format(message, parameters);
            Write(s);
        }

        private static void Write(string message)
        {
            var fi = new FileInfo(_path);

            var append = false;
            // Appends while the file is under 512 * 1024 * 1024 = 536,870,912 bytes. At or past
            // that size, or when the file is missing, the writer starts the file over.
            if (fi.Exists && fi.Length < 512 * (1024 * 1024)) append = true;

            lock (synch)
            {
                using (var sw = new StreamWriter(fi.FullName, append))
                {
                    sw.WriteLine(message);
                    sw.Flush();
                    sw.Close();
                }
            }
        }
    }
}
