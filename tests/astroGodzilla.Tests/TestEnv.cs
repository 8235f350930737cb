using System;
using System.IO;
using astroGodzilla;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace astroGodzilla.Tests
{
    /// <summary>
    /// A fresh program folder for a test: the shipped data copied into a temporary folder that
    /// becomes Globals.path, with the settings and a new database opened the way the program does.
    /// </summary>
    static class TestEnv
    {
        public static string Init()
        {
            string shipped = AppDomain.CurrentDomain.BaseDirectory;
            string dir = Path.Combine(Path.GetTempPath(), "godzilla-test-" + Guid.NewGuid().ToString("N")) + Path.DirectorySeparatorChar;
            Directory.CreateDirectory(dir);
            foreach (string name in new[] { "schema.sql", "tune.ini", "bsc5.dat", "targets.txt" })
                File.Copy(Path.Combine(shipped, name), dir + name);
            Globals.path = dir;
            Globals.tune = new Tune();
            Globals.db = new Db();
            Globals.config = new Repo.config().list();
            return dir;
        }
    }
}
