using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Threading;
using System.Data.SQLite;

namespace astroGodzilla
{
    /// <summary>
    /// Keeps the fit table in step with the .fit and .fits files under the fitFolder setting,
    /// subfolders too: the whole folder is read on a worker thread (Globals.filesInRefresh true
    /// meanwhile), and a FileSystemWatcher, started before that read, carries every later change.
    /// DATE-OBS is UTC in the header and is stored as local time, since FitRepository counts
    /// "today" from local noon without a time-zone change.
    /// </summary>
    class Watcher
    {
        private const int BLOCK = 2880;
        private const int CARD = 80;

        // Guards the table writes and fsw; the watcher in fsw marks the folder that is current, so
        // a read or an event of a folder left since writes nothing.
        private readonly object sync = new object();
        private readonly Repo.FitRepository repo = new Repo.FitRepository();
        private FileSystemWatcher fsw;

        public Watcher()
        {
            changeFolder();
        }

        /// <summary>
        /// Forgets the rows of the old folder and reads the folder now in the fitFolder setting.
        /// With an empty setting, or a folder that is not there, the table stays empty.
        /// </summary>
        public void changeFolder()
        {
            object value;
            string folder = Convert.ToString(Globals.config.TryGetValue("fitFolder", out value) ? value : null);
            lock (sync)
            {
                if (fsw != null) fsw.Dispose();
                fsw = null;
                repo.truncate();
                Globals.filesInRefresh = false;
                if (folder == "") return;
                FileSystemWatcher watcher;
                try
                {
                    watcher = new FileSystemWatcher(Path.GetFullPath(folder)) { IncludeSubdirectories = true };
                }
                catch (Exception e) when (e is ArgumentException || e is IOException || e is NotSupportedException)
                {
                    Globals.log(Globals.LOG_INFO, "Watcher - Error - папка " + folder + ": " + e.Message);
                    return;
                }
                watcher.Created += (s, e) => created(watcher, e.FullPath);
                watcher.Changed += (s, e) => store(watcher, e.FullPath, true);
                watcher.Deleted += (s, e) => remove(watcher, e.FullPath);
                watcher.Renamed += (s, e) => { remove(watcher, e.OldFullPath); store(watcher, e.FullPath, false); };
                watcher.EnableRaisingEvents = true;
                fsw = watcher;
                Globals.filesInRefresh = true;
                new Thread(() => readAll(watcher)) { IsBackground = true }.Start();
            }
        }

        private void readAll(FileSystemWatcher watcher)
        {
            try
            {
                foreach (string file in Directory.GetFiles(watcher.Path, "*", SearchOption.AllDirectories))
                {
                    if (watcher != fsw) return;
                    store(watcher, file, false);
                }
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Globals.log(Globals.LOG_INFO, "Watcher - Error - " + e.Message);
            }
            lock (sync)
            {
                if (watcher == fsw) Globals.filesInRefresh = false;
            }
            Globals.log(Globals.LOG_DEBUG, "Watcher - прочитана папка " + watcher.Path);
        }

        /// <summary>
        /// A new folder's files are stored as well: its watch may start only after they were
        /// written (inotify under Mono).
        /// </summary>
        private void created(FileSystemWatcher watcher, string path)
        {
            if (!Directory.Exists(path))
            {
                store(watcher, path, false);
                return;
            }
            try
            {
                foreach (string file in Directory.GetFiles(path, "*", SearchOption.AllDirectories)) store(watcher, file, false);
            }
            catch (Exception e) when (e is IOException || e is UnauthorizedAccessException)
            {
                Globals.log(Globals.LOG_DEBUG, "Watcher - Error - " + e.Message);
            }
        }

        /// <summary>
        /// A changed file updates its row; otherwise its row is written anew (removed first, as the
        /// read of the folder and the watcher's events may both bring the same new file). A filter
        /// value not yet in the alias table is added there with an empty name.
        /// </summary>
        private void store(FileSystemWatcher watcher, string file, bool changed)
        {
            if (!isFits(file)) return;
            file = Path.GetFullPath(file);
            Entity.fit fit = read(file);
            if (fit == null) return;
            lock (sync)
            {
                if (watcher != fsw) return;
                if (changed)
                {
                    repo.update(fit);
                }
                else
                {
                    repo.remove(file);
                    repo.create(fit);
                }
                if (string.IsNullOrEmpty(fit.filter)) return;
                try
                {
                    if (new Repo.alias().create(fit.filter)) Globals.refresh["alias"] = DateTime.Now;
                }
                catch (SQLiteException e)
                {
                    Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
                }
            }
        }

        private void remove(FileSystemWatcher watcher, string file)
        {
            if (!isFits(file)) return;
            lock (sync)
            {
                if (watcher == fsw) repo.remove(Path.GetFullPath(file));
            }
        }

        private static bool isFits(string file)
        {
            string extension = Path.GetExtension(file).ToLowerInvariant();
            return extension == ".fit" || extension == ".fits";
        }

        /// <summary>
        /// The file's header as a fit, or null when it is no FITS or cannot be read. A file cut short
        /// (still being written when its event came) is tried again for about three seconds.
        /// </summary>
        private static Entity.fit read(string file)
        {
            for (int attempt = 1; ; attempt++)
            {
                try
                {
                    Dictionary<string, string> keys = readHeader(file);
                    return keys == null ? null : toFit(file, keys);
                }
                catch (FileNotFoundException)
                {
                    return null;
                }
                catch (DirectoryNotFoundException)
                {
                    return null;
                }
                catch (UnauthorizedAccessException e)
                {
                    Globals.log(Globals.LOG_DEBUG, "Watcher - Error - " + e.Message);
                    return null;
                }
                catch (IOException e)
                {
                    if (attempt == 10)
                    {
                        Globals.log(Globals.LOG_DEBUG, "Watcher - Error - " + file + ": " + e.Message);
                        return null;
                    }
                }
                Thread.Sleep(300);
            }
        }

        /// <summary>
        /// The header's keyword values up to END, the first of each keyword kept; null when the
        /// first card is not SIMPLE. A header without END throws EndOfStreamException.
        /// </summary>
        private static Dictionary<string, string> readHeader(string file)
        {
            Dictionary<string, string> keys = new Dictionary<string, string>();
            byte[] block = new byte[BLOCK];
            using (FileStream stream = new FileStream(file, FileMode.Open, FileAccess.Read, FileShare.ReadWrite | FileShare.Delete))
            {
                for (bool first = true; ; first = false)
                {
                    int length = 0;
                    for (int n = 1; n > 0 && length < BLOCK; length += n)
                        n = stream.Read(block, length, BLOCK - length);
                    if (first && length >= 9 && Encoding.ASCII.GetString(block, 0, 9) != "SIMPLE  =") return null;
                    if (length < BLOCK) throw new EndOfStreamException("FITS header without END");
                    for (int i = 0; i < BLOCK; i += CARD)
                    {
                        string card = Encoding.ASCII.GetString(block, i, CARD);
                        string key = card.Substring(0, 8).TrimEnd();
                        if (key == "END") return keys;
                        if (card.Substring(8, 2) == "= " && !keys.ContainsKey(key)) keys[key] = cardValue(card.Substring(10));
                    }
                }
            }
        }

        /// <summary>
        /// A string value is taken between its quotes, '' standing for one quote, without trailing
        /// spaces; any other value is the text before a comment's slash, trimmed.
        /// </summary>
        private static string cardValue(string text)
        {
            text = text.TrimStart();
            if (!text.StartsWith("'"))
            {
                int slash = text.IndexOf('/');
                return (slash < 0 ? text : text.Substring(0, slash)).Trim();
            }
            StringBuilder value = new StringBuilder();
            for (int i = 1; i < text.Length; i++)
            {
                if (text[i] == '\'')
                {
                    if (i + 1 < text.Length && text[i + 1] == '\'') i++;
                    else break;
                }
                value.Append(text[i]);
            }
            return value.ToString().TrimEnd();
        }

        /// <summary>
        /// A missing text key stays null; EXPTIME is rounded to whole seconds (0 when missing),
        /// XBINNING defaults to 1, and a file without a readable DATE-OBS takes its last write time.
        /// </summary>
        private static Entity.fit toFit(string file, Dictionary<string, string> keys)
        {
            Func<string, string> get = key => keys.TryGetValue(key, out string value) ? value : null;
            Entity.fit fit = new Entity.fit();
            fit.filename = file;
            fit.type = get("IMAGETYP");
            fit.obj = get("OBJECT");
            fit.ra = get("OBJCTRA");
            fit.dec = get("OBJCTDEC");
            fit.observer = get("OBSERVER");
            fit.telescope = get("TELESCOP");
            fit.filter = get("FILTER");
            fit.bin = int.TryParse(get("XBINNING"), NumberStyles.Integer, CultureInfo.InvariantCulture, out int bin) ? bin : 1;
            fit.exposure = double.TryParse((get("EXPTIME") ?? "").Replace('D', 'E'), NumberStyles.Float, CultureInfo.InvariantCulture, out double exposure) ? (int)Math.Round(exposure) : 0;
            fit.date = DateTime.TryParseExact(get("DATE-OBS"), new[] { "yyyy-MM-ddTHH:mm:ss.FFFFFFF", "yyyy-MM-dd" }, CultureInfo.InvariantCulture, DateTimeStyles.AssumeUniversal | DateTimeStyles.AdjustToUniversal, out DateTime date)
                ? date.ToLocalTime()
                : File.GetLastWriteTime(file);
            return fit;
        }
    }
}
