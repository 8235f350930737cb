/*
 * Runs a command-line stacking tool on one image file in the background and logs what it reports.
 * The constructor stores the file name and starts a new thread at once, so the caller does not
 * wait. The worker writes a one-entry list file, runs the tool on that list, relays each output
 * line to the debug log, and then logs the tool's info file if one exists. Any exception is caught
 * and logged instead of raised.
 */
using ASCOM.DeviceInterface;
using System;
using System.Diagnostics;
using System.IO;
using System.Windows.Forms;

namespace astroGodzilla.Quality
{
    class DeepSkyStackerRunner
    {
        private string fitFilename;
        private System.Threading.Thread thread;

        public DeepSkyStackerRunner(string _filename)
        {
            fitFilename = _filename;
            thread = new System.Threading.Thread(worker);
            thread.Start();
        }

        private void worker()
        {
            try
            {
                // Fixes this thread to en-US formatting, so numbers and text do not change with
                // the machine's regional settings.
                System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("en-US");
                Globals.log(Globals.LOG_INFO, "DSS - Старт: " + fitFilename);
                // Each run writes its own list file in TEMP, named after its thread, so runs that
                // overlap keep their lists apart.
                string ListName = System.Environment.GetEnvironmentVariable("TEMP") + @"\godzilla.dss." + System.Threading.Thread.CurrentThread.ManagedThreadId + ".txt";
                StreamWriter sw = new StreamWriter(ListName);
                // Tab-separated list with a title line, a column header and one checked row
                // marking the file as a light frame.
                sw.WriteLine("DSS file list");
                sw.WriteLine("CHECKED\tTYPE\tFILE");
                sw.WriteLine("1\tlight\t" + fitFilename);
                sw.Close();

                using Process p = new System.Diagnostics.Process();
                p.StartInfo.FileName = "DeepSkyStackerCl.exe";
                // The list path is quoted so a TEMP path with spaces stays one argument.
                p.StartInfo.Arguments = "/r \"" + ListName + "\"";
                // Redirecting output requires UseShellExecute to be false.
                p.StartInfo.RedirectStandardOutput = true;
                p.StartInfo.UseShellExecute = false;
                p.StartInfo.WindowStyle = ProcessWindowStyle.Hidden;
                p.StartInfo.CreateNoWindow = true;
                p.Start();

                // Priority can only be set once the process is running.
                p.PriorityClass = ProcessPriorityClass.Idle;
                String line;

                // Reading until the stream ends keeps the worker here until the tool closes its
                // output.
                while (!p.StandardOutput.EndOfStream)
                {
                    line = p.StandardOutput.ReadLine();
                    Globals.log(Globals.LOG_DEBUG, "DSS: " + line);
                }

                Globals.log(Globals.LOG_INFO, "DSS - Завершение: " + fitFilename);

                // Drops the last three characters, for example "image.fit" becomes
                // "image.Info.txt".
                string fileInfo = fitFilename.Substring(0, fitFilename.Length - 3) + "Info.txt";

                if (File.Exists(fileInfo))
                {
                    StreamReader file = new StreamReader(fileInfo);

                    while (file.Peek() >= 0)
                    {
                        Globals.log(Globals.LOG_DEBUG, "DSS - Info: " + file.ReadLine());
                    }

                    file.Close();
                }
            }
            catch (Exception exc)
            {
                Globals.log(Globals.LOG_DEBUG, "DSS - Error: " + exc.Message);
            }
        }
    }
}
