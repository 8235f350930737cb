/*
 * Runs the main window and whole nights end to end against the classes and scripts in stubs/. Each
 * test calls open, which makes a fresh program folder, points tune.ini at the stubs folders and at
 * free ports, starts the guiding script, shows the form and pumps window messages until the night
 * object and its target list exist. The tests then click buttons and pump until expected lines
 * appear in the log file. Dispose closes the window, clears the shared Globals and kills the
 * script, so the next test starts from nothing.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Text.RegularExpressions;
using System.Threading;
using System.Windows.Forms;
using Xunit;

namespace astroGodzilla.Tests
{
    /// <summary>
    /// The window and the night run, as the program starts them, on the stand-ins of stubs/.
    /// </summary>
    public class NightTests : IDisposable
    {
        /// <summary>
        /// Worked out once per class by walking up from the test binaries' folder until a folder
        /// holds the solution file.
        /// </summary>
        private static readonly string repo = findRepo();
        private string dir;
        private Process phd2;
        private MainForm form;

        private static string findRepo()
        {
            string d = AppDomain.CurrentDomain.BaseDirectory;
            while (!File.Exists(Path.Combine(d, "astroGodzilla.sln"))) d = Path.GetDirectoryName(d.TrimEnd(Path.DirectorySeparatorChar));
            return d;
        }

        /// <summary>
        /// Binding to port 0 makes the system pick a free port. The listener is stopped at once, so
        /// the number is free but not held.
        /// </summary>
        private static int freePort()
        {
            TcpListener listener = new TcpListener(IPAddress.Loopback, 0);
            listener.Start();
            int port = ((IPEndPoint)listener.LocalEndpoint).Port;
            listener.Stop();
            return port;
        }

        /// <summary>
        /// Opens the window on a fresh program folder holding the given target list.
        /// </summary>
        private void open(string targets, bool withPhd = true)
        {
            dir = TestEnv.Init();
            int port = freePort();
            string ini = File.ReadAllText(dir + "tune.ini");
            // (?m) makes ^ and $ match at each line, so every key = value line is replaced whole.
            // A key that is missing from tune.ini is not added. Settle values of 1 keep the
            // guiding settle short.
            foreach (var setting in new[] {
                new[] { "cygwin", Path.Combine(repo, "stubs", "cygwin") + "/" }, new[] { "path", dir + "ASTRO/" },
                new[] { "port", port.ToString() }, new[] { "prefix", "http://localhost:" + freePort() + "/" },
                new[] { "settle", "1" }, new[] { "settleTime", "1" } })
                ini = Regex.Replace(ini, "(?m)^" + setting[0] + " *=.*$", setting[0] + " = " + setting[1]);
            File.WriteAllText(dir + "tune.ini", ini);
            File.WriteAllText(dir + "targets.txt", targets);
            Directory.CreateDirectory(dir + "ASTRO");
            Directory.CreateDirectory(Path.Combine(repo, "stubs", "cygwin", "tmp"));
            // Puts stubs/bin ahead of everything else on PATH, using the Unix colon separator.
            Environment.SetEnvironmentVariable("PATH", Path.Combine(repo, "stubs", "bin") + ":" + Environment.GetEnvironmentVariable("PATH"));
            Environment.SetEnvironmentVariable("TEMP", dir.TrimEnd('/'));
            if (withPhd)
            {
                // Waits for the script's first line of output before the window is created and
                // connects to the port.
                phd2 = Process.Start(new ProcessStartInfo("python3", Path.Combine(repo, "stubs", "phd2.py") + " --port " + port) { UseShellExecute = false, RedirectStandardOutput = true });
                phd2.StandardOutput.ReadLine();
            }
            form = new MainForm();
            // Program code reaches the window through Globals.form, so it must be set before Show.
            Globals.form = form;
            form.Show();
            // Nothing runs a message loop on the test thread, so pump drives the form until the
            // night and its target list are built, for at most 20 s.
            pump(() => Globals.god != null && Globals.god.cartes != null, 20);
        }

        /// <summary>
        /// Application.DoEvents handles pending window messages and timers between 20 ms sleeps.
        /// When the deadline passes it simply returns, and the assertion that follows reports the
        /// failure.
        /// </summary>
        private static void pump(Func<bool> until, int seconds)
        {
            DateTime deadline = DateTime.Now.AddSeconds(seconds);
            while (!until() && DateTime.Now < deadline)
            {
                Application.DoEvents();
                Thread.Sleep(20);
            }
        }

        private Button button(string text)
        {
            // First throws if no button, at any depth, has exactly this text.
            return allControls(form).OfType<Button>().First(b => b.Text == text);
        }

        /// <summary>
        /// Walks depth first, yielding each control before its children, so buttons inside panels
        /// are found too.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<Control> allControls(Control parent)
        {
            foreach (Control c in parent.Controls)
            {
                yield return c;
                foreach (Control child in allControls(c)) yield return child;
            }
        }

        private string log()
        {
            return File.ReadAllText(dir + "astroGodzilla.log");
        }

        private bool logged(string text)
        {
            // The log file may not exist during the first polls, so the existence check makes
            // those polls return false instead of throwing.
            return File.Exists(dir + "astroGodzilla.log") && log().Contains(text);
        }

        public void Dispose()
        {
            form?.Close();
            // Threads of this night still log; a closed window must not take their lines.
            Globals.form = null;
            Globals.god = null;
            if (phd2 != null && !phd2.HasExited) phd2.Kill();
        }

        [Fact]
        public void WindowOpensLoadsCatalogueAndConnectsEveryDevice()
        {
            // One target whose single task is one 2-second L frame at bin 2.
            open("M 31                            10.6847   41.269    Andromeda                       1x2L2\n");
            foreach (string device in new[] { "Cartes", "Telescope", "Maxim", "PHD2", "FocusMax" })
                Assert.Contains("Start - подключено: " + device, log());
            Assert.Contains("добавил звёзд: 150", log());
            // The camera class in stubs/ has seven wheel slots, L, R, G, B, H, O and S.
            Assert.Equal(7, Globals.god.filters.Count);
        }

        [Fact]
        public void NightRunsTasksSkipsMissingFilterAndParks()
        {
            // The second target asks for filter I, which no slot holds.
            open("M 31                            10.6847   41.269    Andromeda                       1x2L2\n"
               + "M 42                            83.8221   -5.3911   Orion Nebula                    1x2I2\n");
            button("Старт").PerformClick();
            pump(() => logged("Stop - Успешная парковка"), 240);

            Assert.Contains("Run - Фокусировка успешно окончена", log());
            Assert.Contains("Run - В колесе нет фильтра: I", log());
            Assert.Contains("Stop - Съёмка закончена, целей нет", log());
            string[] list = File.ReadAllLines(dir + "targets.txt");
            // The night marks both tasks done, including the one skipped for its missing filter.
            Assert.EndsWith("-1x2L2", list[0]);
            Assert.EndsWith("-1x2I2", list[1]);
            // Single fails unless exactly one frame was saved in the target's filter folder.
            string frame = Directory.GetFiles(dir + "ASTRO/M 31/L", "*.fit").Single();
            // SimCam comes from the frame's TELESCOP key, and the rest of the name comes from the
            // time, object, filter, binning and exposure.
            Assert.Matches(@"_SimCam-\d{4}-\d\d-\d\d-\d\d_\d\d_\d\d-M 31-L-bin2-2s\.fit$", frame);
            // The Info.txt file beside the frame may appear later, so the test pumps for it for up
            // to 10 s before asserting.
            pump(() => File.Exists(frame.Substring(0, frame.Length - 3) + "Info.txt"), 10);
            Assert.True(File.Exists(frame.Substring(0, frame.Length - 3) + "Info.txt"));
            Assert.False(Directory.Exists(dir + "ASTRO/M 42"));
        }

        [Fact]
        public void StopEndsARunningNight()
        {
            // Five frames keep the night running long enough to be stopped.
            open("M 31                            10.6847   41.269    Andromeda                       5x2L2\n");
            button("Старт").PerformClick();
            // This relies on stage numbers growing as the night moves on, so >= means the slew to
            // the focus star has begun.
            pump(() => Globals.god.stage >= Godzilla.STAGE_FOCUS_SLEW_WAIT, 20);
            button("Стоп").PerformClick();
            pump(() => logged("Stop - Успешная парковка"), 20);

            Assert.Contains("Stop - Успешная парковка", log());
            Assert.EndsWith("5x2L2", File.ReadAllLines(dir + "targets.txt")[0]);
            Assert.True(button("Старт").Enabled);
        }

        [Fact]
        public void StartWithoutPhd2IsRefused()
        {
            open("M 31                            10.6847   41.269    Andromeda                       1x2L2\n", withPhd: false);
            button("Старт").PerformClick();

            Assert.Contains("Start - Error - PHD2", log());
            // The refused start leaves the night at its first stage, and Start stays usable.
            Assert.Equal(Godzilla.STAGE_START, Globals.god.stage);
            Assert.True(button("Старт").Enabled);
        }

        [Fact]
        public void TimedOutStageRaisesAlarmThenFinishes()
        {
            open("M 31                            10.6847   41.269    Andromeda                       1x2L2\n");
            button("Старт").PerformClick();
            pump(() => Globals.god.stage == Godzilla.STAGE_FOCUS_SLEW_WAIT, 20);
            // The slew started ten minutes ago as far as the night knows: past its timeout.
            typeof(Godzilla).GetField("stageStarted", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(Globals.god, DateTime.Now.AddMinutes(-10));
            System.Windows.Forms.Timer closer = new System.Windows.Forms.Timer { Interval = 500 };
            // Every 500 ms, while pump handles messages, closes any form other than the main
            // window. OpenForms is copied with ToList first because closing a form changes the
            // collection.
            closer.Tick += (s, e) => { foreach (Form f in Application.OpenForms.Cast<Form>().Where(f => f != form).ToList()) f.Close(); };
            closer.Start();
            pump(() => logged("Stop - Успешная парковка"), 30);
            closer.Stop();

            // The alarm line names the stage that timed out.
            Assert.Contains("Alarm - Съёмка закончена по тревоге: Переход к фокус-звезде", log());
            Assert.Contains("Stop - Успешная парковка", log());
        }
    }
}
