/*
 * Checks the night's building blocks without the window: the task string, the fixed-column target
 * list and how it is rewritten, the bright-star catalogue load and focus-star search, and the
 * guiding client fed by a local TCP server that plays the server's side. Only the catalogue and
 * guiding tests call TestEnv.Init, because they need Globals and its database.
 */
using System;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;
using Xunit;

namespace astroGodzilla.Tests
{
    /// <summary>
    /// The rules the night rests on: the task string, the target list, the bright-star catalogue
    /// and the PHD2 client.
    /// </summary>
    public class NightRulesTests
    {
        [Fact]
        public void TaskStringParsesAndRoundTrips()
        {
            // A leading minus marks the task done; 10 is the count, x rather than _ turns
            // dithering on, 300 is the exposure, L the filter and 2 the binning. ToString gives
            // back the same text.
            Task task = new Task("-10x300L2");
            Assert.True(task.isCompleted());
            Assert.Equal(10, task.getCount());
            Assert.True(task.getDither());
            Assert.Equal(300, task.getExposure());
            Assert.Equal("L", task.getFilter());
            Assert.Equal(2, task.getBin());
            Assert.Equal("-10x300L2", task.ToString());
            Assert.False(new Task("5_60H1").getDither());

            // The entry that does not parse and the one with a count of zero are dropped. The rest
            // keep their order and their done mark.
            var tasks = Task.parseTasks("10x300L2,garbage,0x60R1,-3_120B1");
            Assert.Equal(new[] { "10x300L2", "-3_120B1" }, tasks.ConvertAll(t => t.ToString()));
        }

        [Fact]
        public void TargetListRoundTripsAndGivesFirstOpenTarget()
        {
            string file = Path.GetTempFileName();
            // The columns are fixed: name 32, RA 10, Dec 10, note 32, then comma-separated tasks.
            // M 1 has only a done task, so the first open target is NGC 7000.
            string[] lines = {
                string.Format("{0,-32}{1,-10}{2,-10}{3,-32}{4}", "M 1", 83.6331, 22.0145, "Crab Nebula", "-3x300L1"),
                string.Format("{0,-32}{1,-10}{2,-10}{3,-32}{4}", "NGC 7000", 314.695833, 44.3333333, "North America", "2x120H1,4_60L2"),
            };
            File.WriteAllLines(file, lines);
            Cartes cartes = new Cartes(file);

            Target target = cartes.getFirstTarget();
            Assert.Equal("NGC 7000", target.getName());
            Assert.Equal(44.3333333, target.getDec());
            Assert.Equal("North America", target.getNote());
            target.getFirstTask().setCompleted(true);
            cartes.persist();

            // Persisting changes only that task's done mark, and the rest of the line must match
            // exactly.
            Assert.Equal(lines[1].Replace("2x120H1", "-2x120H1"), File.ReadAllLines(file)[1]);
            Assert.Equal("4_60L2", new Cartes(file).getFirstTarget().getFirstTask().ToString());
            // Once its last open task is done in memory, no target is open, so getFirstTarget
            // answers null.
            cartes.getFirstTarget().getFirstTask().setCompleted(true);
            Assert.Null(cartes.getFirstTarget());
        }

        [Fact]
        public void CatalogueLoadsAndGivesAFocusStarUnderACommaDecimalCulture()
        {
            TestEnv.Init();
            Target star = null;
            // ru-RU writes decimals with a comma, so the load passes only if it parses numbers
            // without relying on the thread's culture. The thread is a background one, so a load
            // stuck on a message box cannot keep the test process alive.
            Thread load = new Thread(() =>
            {
                Thread.CurrentThread.CurrentCulture = new CultureInfo("ru-RU");
                star = new Repo.BrightStarRepository().findFocusStar(new Target(314.75, 44.3333), "L");
            }) { IsBackground = true };
            load.Start();
            // A line that fails to load shows a message box, which holds the load.
            Assert.True(load.Join(TimeSpan.FromSeconds(60)));
            Assert.Equal(150L, new SQLiteCommand("SELECT count(*) FROM bsc", Globals.db.conn).ExecuteScalar());
            // The lower bound rules out getting the target's own coordinates back as the star.
            Assert.InRange(Math.Abs(star.getDec() - 44.3333), 0.01, 10);
        }

        [Fact]
        public void PhdFollowsTheEventsAPhd2ServerSends()
        {
            TestEnv.Init();
            TcpListener server = new TcpListener(IPAddress.Loopback, 0);
            server.Start();
            Phd phd = new Phd("localhost", ((IPEndPoint)server.LocalEndpoint).Port);
            using (TcpClient client = server.AcceptTcpClient())
            {
                StreamWriter send = new StreamWriter(client.GetStream()) { AutoFlush = true, NewLine = "\r\n" };
                StreamReader receive = new StreamReader(client.GetStream(), Encoding.UTF8);
                send.WriteLine("{\"Event\":\"Version\",\"Timestamp\":1.5,\"Host\":\"obs\",\"Inst\":1,\"PHDVersion\":\"2.6.11\",\"MsgVersion\":1}");
                send.WriteLine("{\"Event\":\"AppState\",\"Timestamp\":1.6,\"Host\":\"obs\",\"Inst\":1,\"State\":\"Guiding\"}");
                // dx is 0.3 in both steps, and dy is -0.4 and then 0.4. The sums of squares
                // checked below are therefore 0.09 + 0.09 = 0.18 and 0.16 + 0.16 = 0.32, rmsN
                // counts 2, and dy keeps the last value.
                send.WriteLine("{\"Event\":\"GuideStep\",\"Frame\":1,\"Time\":1.2,\"Mount\":\"Sim\",\"dx\":0.3,\"dy\":-0.4}");
                send.WriteLine("{\"Event\":\"GuideStep\",\"Frame\":2,\"Time\":2.2,\"Mount\":\"Sim\",\"dx\":0.3,\"dy\":0.4}");
                // The client reads events on its own thread, so the test waits until both steps
                // are counted.
                wait(() => phd.rmsN == 2);
                Assert.Equal("Guiding", phd.state);
                Assert.Equal(0.18, phd.rmsX, 6);
                Assert.Equal(0.32, phd.rmsY, 6);
                Assert.Equal(0.4, phd.dy);

                phd.guideStart();
                JObject guide = JObject.Parse(receive.ReadLine());
                Assert.Equal("guide", (string)guide["method"]);
                Assert.Equal(1.5, (double)guide["params"][0]["pixels"]);
                Assert.Equal(10, (int)guide["params"][0]["time"]);
                Assert.Equal(60, (int)guide["params"][0]["timeout"]);

                // A SettleDone with a nonzero Status must leave settled false. Only the later one
                // with Status 0 sets it.
                send.WriteLine("{\"Event\":\"SettleDone\",\"Status\":1,\"Error\":\"timed out\"}");
                send.WriteLine("{\"jsonrpc\":\"2.0\",\"result\":0,\"id\":" + guide["id"] + "}");
                send.WriteLine("{\"Event\":\"StarLost\",\"Frame\":3,\"Time\":3.1,\"StarMass\":0,\"SNR\":0,\"Status\":-3}");
                wait(() => phd.state == "LostLock");
                Assert.False(phd.settled);
                send.WriteLine("{\"Event\":\"SettleDone\",\"Status\":0}");
                wait(() => phd.settled);
                Assert.True(phd.settled);

                object answer = null;
                // The reply is matched to the request by its id. The callback runs on the reading
                // thread, which is why the test waits.
                phd.call("get_app_state", new object[] { }, result => answer = result);
                JObject request = JObject.Parse(receive.ReadLine());
                send.WriteLine("{\"jsonrpc\":\"2.0\",\"result\":\"Guiding\",\"id\":" + request["id"] + "}");
                wait(() => answer != null);
                Assert.Equal("Guiding", answer.ToString());
            }
            server.Stop();
        }

        /// <summary>
        /// Polls every 20 ms for at most 250 tries, about 5 s, and returns quietly on timeout, so
        /// the assertion after it is what fails.
        /// </summary>
        private static void wait(Func<bool> until)
        {
            for (int i = 0; i < 250 && !until(); i++) Thread.Sleep(20);
        }
    }
}
