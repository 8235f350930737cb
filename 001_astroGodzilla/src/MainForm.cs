/*
 * Builds the observatory window in code and, once it is shown, creates the shared objects in
 * Globals and connects each device in turn. A failed connection is logged and skipped, and start
 * goes on to the next device. The Start and Stop buttons hand off to Globals.god. Log lines from
 * other threads are passed to the UI thread. A one-second timer refreshes the read-outs from
 * Status and from Godzilla's CCD getters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace astroGodzilla
{
    /// <summary>
    /// The observatory's window: the log, the night's targets, Start and Stop, the stage, the
    /// progress of the exposure and of the task, and the devices' read-outs refreshed each second.
    /// </summary>
    public class MainForm : Form
    {
        private ListBox logList = new ListBox { Dock = DockStyle.Fill, HorizontalScrollbar = true };
        private ListBox targetList = new ListBox { Dock = DockStyle.Bottom, Height = 120, HorizontalScrollbar = true };
        private CheckBox focusCheck = new CheckBox { Text = "Фокусировка", Checked = true, Left = 10, Top = 10, Width = 200 };
        private Button startButton = new Button { Text = "Старт", Left = 10, Top = 40, Width = 95 };
        private Button stopButton = new Button { Text = "Стоп", Left = 115, Top = 40, Width = 95, Enabled = false };
        private Label stageLabel = new Label { Left = 10, Top = 75, Width = 260, Height = 20 };
        private ProgressBar exposureBar = new ProgressBar { Left = 10, Top = 100, Width = 260, Height = 14 };
        private ProgressBar framesBar = new ProgressBar { Left = 10, Top = 120, Width = 260, Height = 14 };
        private PictureBox guideBox = new PictureBox { Left = 10, Top = 400, Width = 120, Height = 120, BackColor = Color.LightGray };
        /// <summary>
        /// Each second this point and guideBox are handed to Status.guidePosition.
        /// </summary>
        private RadioButton guidePoint = new RadioButton { Width = 14, Height = 14, Checked = true, Visible = false };
        /// <summary>
        /// A Windows Forms timer ticks on the UI thread, so refreshReadOuts can set the labels
        /// directly.
        /// </summary>
        private Timer refreshTimer = new Timer { Interval = 1000 };
        private Dictionary<string, Label> readOuts = new Dictionary<string, Label>();
        /// <summary>
        /// Keeps the last non-empty stage text, so buttonStatus can change only the stage number.
        /// </summary>
        private string stageText = "";

        public MainForm()
        {
            Text = "astroGodzilla 0.7b";
            Width = 900;
            Height = 600;
            Panel side = new Panel { Dock = DockStyle.Right, Width = 280 };
            side.Controls.AddRange(new Control[] { focusCheck, startButton, stopButton, stageLabel, exposureBar, framesBar, guidePoint, guideBox });
            // The rows start just below framesBar, which ends at 134, and are 22 pixels apart. The
            // eleven rows put the last one at 145 + 10 × 22 = 365, above guideBox at 400.
            int top = 145;
            foreach (string name in new[] { "Монтировка", "Alt", "Az", "Пирс", "Меридиан", "CCD", "CCD °C", "CCD мощность", "Гид", "Гид отклонение", "Гид RMS" })
            {
                side.Controls.Add(new Label { Text = name, Left = 10, Top = top, Width = 110 });
                // Keyed by the caption string; refreshReadOuts looks the labels up by the same
                // strings, so renaming a caption means changing both places.
                readOuts[name] = new Label { Text = "N/A", Left = 120, Top = top, Width = 150 };
                side.Controls.Add(readOuts[name]);
                top += 22;
            }
            // logList is added first so that, with the bottom and right docked controls added
            // after it, it fills the space they leave.
            Controls.Add(logList);
            Controls.Add(targetList);
            Controls.Add(side);
            startButton.Click += (s, e) => startNight();
            stopButton.Click += (s, e) => Stop(false);
            // Ticking the box after start connects FocusMax at once. The null check on Globals.god
            // skips this before start has run.
            focusCheck.CheckedChanged += (s, e) => { if (focusCheck.Checked && Globals.god != null) connectFocus(); };
            refreshTimer.Tick += (s, e) => refreshReadOuts();
            // start runs only after the window has first been displayed.
            Shown += (s, e) => start();
        }

        /// <summary>
        /// Settings, database, catalogue, REST API, planner and watcher, then the devices; a device
        /// that fails stays null and the log says why.
        /// </summary>
        private void start()
        {
            // The order matters: Tune is read by nearly every later step, and the config rows need
            // the open Db.
            Globals.tune = new Tune();
            // Leaves exactly one trailing backslash, so "C:\cygwin" and "C:\cygwin\" both become
            // "C:\cygwin\".
            Globals.pathCygwin = Globals.tune.get("astrometry", "cygwin", @"C:\cygwin\").TrimEnd('/', '\\') + @"\";
            Globals.db = new Db();
            Globals.config = new Repo.config().list();
            // Marks the task, alias and plan data as refreshed now.
            foreach (string key in new[] { "task", "alias", "plan" }) Globals.refresh[key] = DateTime.Now;
            Globals.god = new Godzilla();
            Globals.god.Catalog = new Repo.BrightStarRepository();
            Globals.planner = new Planner();
            Globals.watcher = new Watcher();
            new REST.Server(Globals.tune.get("rest", "prefix", "http://localhost:8080/")).Start();

            // Path.Combine returns the tune value unchanged when it is already a rooted path;
            // otherwise the file is looked for in the program folder.
            connect("Cartes", () => Globals.god.cartes = new Cartes(Path.Combine(Globals.path, Globals.tune.get("cartes", "list", "targets.txt"))));
            connect("Telescope", () =>
            {
                Globals.god.telescope = new ASCOM.DriverAccess.Telescope(Globals.tune.get("telescope", "driver"));
                Globals.god.telescope.Connected = true;
            });
            connect("Maxim", () =>
            {
                MaxIm.CCDCamera camera = (MaxIm.CCDCamera)Microsoft.VisualBasic.Interaction.CreateObject("MaxIm.CCDCamera");
                camera.LinkEnabled = true;
                Dictionary<string, int> filters = new Dictionary<string, int>();
                // Each name gets its position in the wheel: before the insert, Count equals the
                // index, so L, R, G map to 0, 1, 2.
                foreach (object name in (IEnumerable)camera.FilterNames) filters[name.ToString()] = filters.Count;
                Globals.god.filters = filters;
                // maxim is assigned last, so if reading the filter names throws, it stays unset.
                Globals.god.maxim = camera;
            });
            connect("PHD2", () => Globals.god.phd = new Phd(Globals.tune.get("phd", "host", "localhost"), Globals.tune.getInt32("phd", "port", 4400)));
            if (focusCheck.Checked) connectFocus();
            // With no Cartes list loaded, this just leaves the target list empty.
            actualizeList();
            refreshTimer.Start();
        }

        private void connectFocus()
        {
            if (Globals.god.focus == null) connect("FocusMax", () => Globals.god.focus = new FocusMax.FocusControl());
        }

        /// <summary>
        /// Catches every exception from the action, so one failing device never stops the rest of
        /// start.
        /// </summary>
        private void connect(string device, Action action)
        {
            try
            {
                action();
                Globals.log(Globals.LOG_INFO, "Start - подключено: " + device);
            }
            catch (Exception e)
            {
                Globals.log(Globals.LOG_INFO, "Start - Error - " + device + ": " + e.Message);
            }
        }

        private void startNight()
        {
            // The buttons switch only when Godzilla accepts the start.
            if (Globals.god.Start())
            {
                startButton.Enabled = false;
                stopButton.Enabled = true;
            }
        }

        /// <summary>
        /// Stops the night and, when asked, parks the mount; false when that failed.
        /// </summary>
        public bool Stop(bool park)
        {
            try
            {
                Globals.god.Stop(park);
                // Only a park re-enables Start; Stop(false) from the button leaves both buttons as
                // they are.
                if (park)
                {
                    // With no telescope connected, this throws, and the method returns false.
                    Globals.god.telescope.Park();
                    startButton.Enabled = true;
                    stopButton.Enabled = false;
                }
                return true;
            }
            catch (Exception e)
            {
                Globals.log(Globals.LOG_INFO, "Stop - Error - " + e.Message);
                return false;
            }
        }

        public void log(int level, string line)
        {
            if (InvokeRequired)
            {
                // BeginInvoke posts the call to the UI thread and returns without waiting for it.
                BeginInvoke(new Action(() => log(level, line)));
                return;
            }
            logList.Items.Add(DateTime.Now.ToString("HH:mm:ss ") + line);
            // Scrolls so the newest line is visible.
            logList.TopIndex = logList.Items.Count - 1;
        }

        public void buttonStatus(int stage, string text)
        {
            if (text != "") stageText = text;
            // For example, (2, "Focus") followed by (3, "") shows "3 Focus".
            stageLabel.Text = stage + " " + stageText;
        }

        public void setProgress(int seconds, int exposure, int frames, int count)
        {
            // Maximum is set before Value so the clamp uses the new range. The floor of 1 covers a
            // zero exposure or count; seconds 130 of 120 shows full, and -5 shows empty.
            exposureBar.Maximum = Math.Max(exposure, 1);
            exposureBar.Value = Math.Max(0, Math.Min(seconds, exposureBar.Maximum));
            framesBar.Maximum = Math.Max(count, 1);
            framesBar.Value = Math.Max(0, Math.Min(frames, framesBar.Maximum));
        }

        public void actualizeList()
        {
            // Clearing comes before the null check so a missing list never shows stale targets.
            targetList.Items.Clear();
            if (Globals.god.cartes == null) return;
            foreach (Target target in Globals.god.cartes.targets) targetList.Items.Add(target.ToString());
        }

        public bool isEnabledFocus()
        {
            return focusCheck.Checked;
        }

        private void refreshReadOuts()
        {
            readOuts["Монтировка"].Text = Status.getMountStatus();
            readOuts["Alt"].Text = Status.getMountAlt();
            readOuts["Az"].Text = Status.getMountAz();
            readOuts["Пирс"].Text = Status.getMountPier();
            readOuts["Меридиан"].Text = Status.getMountMeridian();
            readOuts["CCD"].Text = Status.getCcdStatus();
            // A null temperature or power shows as N/A; the temperature has one decimal.
            readOuts["CCD °C"].Text = Globals.god.getCcdTemp()?.ToString("0.0") ?? "N/A";
            readOuts["CCD мощность"].Text = Globals.god.getCcdPower()?.ToString() ?? "N/A";
            readOuts["Гид"].Text = Status.getGuideStatus();
            readOuts["Гид отклонение"].Text = Status.getGuideRange();
            readOuts["Гид RMS"].Text = Status.getGuideRms();
            Status.guidePosition(guidePoint, guideBox);
        }
    }
}
