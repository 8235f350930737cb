/*
 * Checks the watcher that scans a FITS folder into the database and follows later changes to it.
 * Each test gets a fresh program folder and a new Watcher, and writes its FITS files as bare
 * headers without data. The folder is set by posting fitFolder to the config handler, and then the
 * test polls Globals.filesInRefresh until the scan is done. Results are read by calling the
 * handlers' answerGet directly, without HTTP, or from FitRepository. Changes made after the scan
 * are awaited with waitFor, which polls every 100 ms and fails after 20 s.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using astroGodzilla;
using Newtonsoft.Json.Linq;
using Xunit;

namespace astroGodzilla.Tests
{
    /// <summary>
    /// The FITS folder watcher, started as the program starts it, with its folder set and its
    /// counts read through the REST handlers the server routes to.
    /// </summary>
    public class WatcherTests
    {
        /// <summary>
        /// The temporary folder from TestEnv.Init; it ends in a directory separator, so names can
        /// be appended.
        /// </summary>
        private readonly string dir;

        public WatcherTests()
        {
            dir = TestEnv.Init();
            Globals.watcher = new Watcher();
        }

        /// <summary>
        /// The mandatory first card, with its logical value T right-justified to column 30 as FITS
        /// fixed format places it.
        /// </summary>
        private const string SIMPLE = "SIMPLE  =                    T";

        /// <summary>
        /// A FITS file of the given header cards and END, padded to whole 2880-byte blocks, without
        /// data.
        /// </summary>
        private static void writeFits(string file, params string[] cards)
        {
            // Each card is padded to 80 characters, and the whole header to a multiple of 2880.
            // For example, 8 cards with END give 640 characters, padded to 2880.
            StringBuilder header = new StringBuilder();
            foreach (string card in cards.Concat(new[] { "END" })) header.Append(card.PadRight(80));
            while (header.Length % 2880 != 0) header.Append(' ');
            Directory.CreateDirectory(Path.GetDirectoryName(file));
            File.WriteAllText(file, header.ToString(), Encoding.ASCII);
        }

        /// <summary>
        /// The exposure is written as, for example, 300.0, and DATE-OBS as UTC to whole seconds.
        /// </summary>
        private static void frame(string file, string obj, string filter, int exposure, DateTime utc)
        {
            writeFits(file, SIMPLE, "IMAGETYP= 'Light Frame'", "OBJECT  = '" + obj + "'", "FILTER  = '" + filter + "'", "XBINNING=                    1",
                "EXPTIME =                " + exposure + ".0", "DATE-OBS= '" + utc.ToString("yyyy-MM-ddTHH:mm:ss") + "'");
        }

        private static JToken get(REST.REST handler, params string[] url)
        {
            // The segments start with an empty one, as a path beginning with '/' gives. A single
            // empty string stands for the query.
            return JToken.Parse(Encoding.UTF8.GetString(handler.answerGet(url, new[] { "" })));
        }

        private static void setFolder(string folder)
        {
            // The folder goes as the raw body, as the config update route takes it. Then the test
            // waits for the scan that the update starts to finish.
            new REST.config().answerPost(new[] { "", "config", "fitFolder", "update" }, folder);
            waitFor(() => !Globals.filesInRefresh);
        }

        private static JToken status()
        {
            return get(new REST.status(), "", "status")["files"];
        }

        private static void waitFor(Func<bool> done)
        {
            // Polls every 100 ms and fails the test with "timed out" after 20 s.
            Stopwatch watch = Stopwatch.StartNew();
            while (!done())
            {
                Assert.True(watch.Elapsed.TotalSeconds < 20, "timed out");
                Thread.Sleep(100);
            }
        }

        [Fact]
        public void FolderSetThroughConfigShowsItsFramesInStatusTodayAndInTotal()
        {
            // The fresh database starts with no frames.
            Assert.Equal(0, (int)status()["total"]["files"]);

            // A frame as the night run saves it, from the camera the program makes by ProgID here
            // (the MaxIm stand-in), with OBJECT set.
            string folder = dir + "ASTRO" + Path.DirectorySeparatorChar;
            MaxIm.CCDCamera camera = new Stubs.MaxImCamera();
            camera.LinkEnabled = true;
            camera.Expose(1, 1, 0);
            // The stub exposes asynchronously, so the test waits until the image is ready before
            // setting keys and saving.
            waitFor(() => camera.ImageReady);
            camera.Document.SetFITSKey("OBJECT", "M 31");
            Directory.CreateDirectory(folder + "M 31" + Path.DirectorySeparatorChar + "L");
            // The saved frame sits two folders deep, so the scan must descend into subfolders.
            camera.SaveImage(folder + "M 31" + Path.DirectorySeparatorChar + "L" + Path.DirectorySeparatorChar + "night.fit");

            // Two 300 s frames from today add 10 minutes. The 2020 frame, with its .fits name,
            // adds 10 more only to the total.
            frame(folder + "a.fit", "M 42", "Lum", 300, DateTime.UtcNow.AddMinutes(-10));
            frame(folder + "b.fit", "M 42", "Lum", 300, DateTime.UtcNow.AddMinutes(-20));
            frame(folder + "old" + Path.DirectorySeparatorChar + "c.fits", "M 42", "Lum", 600, new DateTime(2020, 1, 1, 22, 0, 0));

            // Set to the earliest time so the later check proves that the scan stamped it.
            Globals.refresh["alias"] = DateTime.MinValue;
            setFolder(folder);

            JToken files = status();
            Assert.False((bool)files["refresh"]);
            Assert.Equal(JToken.Parse("{\"files\":3,\"objects\":2,\"minutes\":10}"), files["today"]);
            Assert.Equal(JToken.Parse("{\"files\":4,\"objects\":2,\"minutes\":20}"), files["total"]);
            // The new filter values wait in /alias, unmapped, for a name.
            Assert.Equal(JToken.Parse("[{\"aliasName\":\"L\",\"name\":\"\"},{\"aliasName\":\"Lum\",\"name\":\"\"}]"), get(new REST.alias(), "", "alias"));
            Assert.True(Globals.refresh["alias"] > DateTime.Now.AddMinutes(-1));

            // Another folder forgets this one's frames.
            Directory.CreateDirectory(dir + "empty");
            // Switching to an empty folder drops every frame from the old one.
            setFolder(dir + "empty");
            Assert.Equal(0, (int)status()["total"]["files"]);
        }

        [Fact]
        public void MappedFilterAliasesGiveTheMatchingTaskItsDoneHours()
        {
            Entity.how how = new Entity.how { name = "L", filters = { new Entity.filter { name = "L", exposure = 5, bin = 1 } } };
            how.id = new Repo.HowRepository().create(how);
            // A task for M 31 using the L method, with the task's other fields left at their
            // defaults.
            new Repo.task().create(new Entity.task { obj = "M 31", how = { how } });
            DateTime night = new DateTime(2024, 10, 1, 22, 0, 0);
            // Three Luminance frames of 300 s, six minutes apart.
            for (int i = 0; i < 3; i++) frame(dir + "fits" + Path.DirectorySeparatorChar + "l" + i + ".fit", "M 31", "Luminance", 300, night.AddMinutes(6 * i));
            // Red is never mapped, so this frame stays out of the count.
            frame(dir + "fits" + Path.DirectorySeparatorChar + "r.fit", "M 31", "Red", 300, night.AddHours(1));
            setFolder(dir + "fits");

            // Unmapped aliases count for nothing.
            Assert.Equal(-1f, (float)get(new REST.task(), "", "task")[0]["done"]);

            new REST.alias().answerPost(new[] { "", "alias" }, "{\"Luminance\":\"L\"}");
            // 3 × 300 s makes 900 s, which is 0.25 hours, once Luminance maps to L.
            Assert.Equal(0.25f, (float)get(new REST.task(), "", "task")[0]["done"]);
        }

        [Fact]
        public void FilesAddedChangedRenamedAndDeletedInTheFolderFollowInStatus()
        {
            string folder = dir + "fits" + Path.DirectorySeparatorChar;
            // 300 s, so the folder starts at 5 minutes.
            frame(folder + "a.fit", "M 42", "L", 300, DateTime.UtcNow.AddMinutes(-30));
            setFolder(folder);
            Func<int> files = () => (int)status()["total"]["files"];
            Func<int> minutes = () => (int)status()["total"]["minutes"];
            Func<string[]> names = () => new Repo.FitRepository().list().Select(f => Path.GetFileName(f.filename)).OrderBy(n => n).ToArray();

            frame(folder + "new" + Path.DirectorySeparatorChar + "b.fit", "M 81", "L", 120, DateTime.UtcNow);
            // A new subfolder's 120 s frame brings the total to 2 files and 7 minutes.
            waitFor(() => files() == 2 && minutes() == 7);

            // Rewriting a.fit with 600 s replaces its row instead of adding one, so the total is
            // 12.
            frame(folder + "a.fit", "M 42", "L", 600, DateTime.UtcNow.AddMinutes(-30));
            waitFor(() => minutes() == 12);

            File.Move(folder + "a.fit", folder + "c.fit");
            // A rename leaves one row under the new name.
            waitFor(() => names().SequenceEqual(new[] { "b.fit", "c.fit" }));

            File.Delete(folder + "new" + Path.DirectorySeparatorChar + "b.fit");
            waitFor(() => files() == 1);
            // Only c.fit is left, and its 600 s give 10 minutes.
            Assert.Equal(JToken.Parse("{\"files\":1,\"objects\":1,\"minutes\":10}"), status()["total"]);
        }

        [Fact]
        public void HeaderCardsBecomeTheStoredFit()
        {
            // Quotes doubled inside strings, comments, a float exposure, a fractional DATE-OBS and
            // FILTER in the second block of a long header.
            List<string> cards = new List<string> {
                SIMPLE,
                "IMAGETYP= 'Light Frame'        / frame type",
                "OBJECT  = 'Barnard''s Loop'    / object name",
                "OBJCTRA = '05 56 00'",
                "OBJCTDEC= '+01 30 00'",
                "OBSERVER= 'Obs  '",
                "TELESCOP= 'Cam'",
                "XBINNING=                    2 / binning",
                "EXPTIME =                299.6 / seconds",
                "DATE-OBS= '2024-10-01T22:15:30.250'",
            };
            // With 10 cards before, 36 filler cards push FILTER past the 36 cards that fit in one
            // 2880-byte block.
            for (int i = 0; i < 36; i++) cards.Add("HISTORY filler " + i);
            cards.Add("FILTER  = 'Ha 7nm'");
            string file = dir + "fits" + Path.DirectorySeparatorChar + "sub" + Path.DirectorySeparatorChar + "x.fits";
            writeFits(file, cards.ToArray());
            setFolder(dir + "fits");

            // The file in the sub folder is the only frame stored.
            Entity.fit fit = Assert.Single(new Repo.FitRepository().list());
            // Doubled quotes are undone, trailing spaces are trimmed, and 299.6 s is stored as
            // 300.
            Assert.Equal(
                new object[] { file, "Light Frame", "Barnard's Loop", "05 56 00", "+01 30 00", "Obs", "Cam", "Ha 7nm", 2, 300 },
                new object[] { fit.filename, fit.type, fit.obj, fit.ra, fit.dec, fit.observer, fit.telescope, fit.filter, fit.bin, fit.exposure });
            // The UTC time of DATE-OBS is stored as local time, to whole seconds.
            Assert.Equal(new DateTime(2024, 10, 1, 22, 15, 30, DateTimeKind.Utc).ToLocalTime().Ticks, fit.date.Ticks);
        }

        [Fact]
        public void FilesThatAreNoFitsAreSkipped()
        {
            string folder = dir + "fits" + Path.DirectorySeparatorChar;
            // Only good.fit should be kept. header.txt has the wrong extension, notes.fit has no
            // header, and image.fits starts with XTENSION instead of SIMPLE.
            frame(folder + "good.fit", "M 42", "L", 300, DateTime.UtcNow);
            frame(folder + "header.txt", "M 42", "L", 300, DateTime.UtcNow);
            File.WriteAllText(folder + "notes.fit", "no FITS at all");
            writeFits(folder + "image.fits", "XTENSION= 'IMAGE   '", "OBJECT  = 'M 1'");
            // A header that stops before END.
            File.WriteAllText(folder + "cut.fit", SIMPLE.PadRight(80) + "OBJECT  = 'M 2'".PadRight(80));
            setFolder(folder);

            Assert.Equal(new[] { "good.fit" }, new Repo.FitRepository().list().Select(f => Path.GetFileName(f.filename)));
        }
    }
}
