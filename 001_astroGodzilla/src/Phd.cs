/*
 * Talks to PHD2 over one TCP connection. Requests go out as JSON-RPC lines from the caller's
 * thread. A background thread reads every incoming line: replies carry "jsonrpc" and are matched
 * to a registered callback by id, while events update state, settled, the last offsets and the RMS
 * sums. Other code polls those fields. guideStart and dither clear settled before sending, and a
 * successful SettleDone sets it again.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace astroGodzilla
{
    /// <summary>
    /// PHD2 client over its event server socket: a reader thread follows the events, requests go
    /// out as JSON-RPC lines.
    /// </summary>
    public class Phd
    {
        public TcpClient socket;
        public Thread thread;
        /// <summary>
        /// Volatile because the reader thread writes it and other threads read it.
        /// </summary>
        public volatile string state = "Stopped";
        public volatile bool settled;
        /// <summary>
        /// The offsets of the latest GuideStep event.
        /// </summary>
        public double dx, dy;
        /// <summary>
        /// Sums of the squared offsets over rmsN guide steps.
        /// </summary>
        public double rmsX, rmsY;
        /// <summary>
        /// Counts the steps added to rmsX and rmsY; steps of dx 1 and -1 give rmsX 2 with rmsN 2.
        /// Nothing here resets them.
        /// </summary>
        public int rmsN;

        private StreamWriter writer;
        private int lastId;
        /// <summary>
        /// Pending callbacks by request id; each is removed when its reply arrives.
        /// </summary>
        private Dictionary<int, phdCallback> callbacks = new Dictionary<int, phdCallback>();

        public Phd(string host, int port)
        {
            socket = new TcpClient(host, port);
            // AutoFlush sends each request at once; the encoding writes no byte order mark ahead
            // of the first line.
            writer = new StreamWriter(socket.GetStream(), new UTF8Encoding(false)) { AutoFlush = true, NewLine = "\r\n" };
            StreamReader reader = new StreamReader(socket.GetStream(), Encoding.UTF8);
            // A background thread does not keep the process alive at exit.
            thread = new Thread(() => listen(reader)) { IsBackground = true, Name = "PHD2" };
            thread.Start();
        }

        public void loop() { call("loop", new object[] { }); }

        public void guideStart()
        {
            // Cleared before the request, so a settle still pending from earlier cannot be
            // mistaken for this one.
            settled = false;
            call("guide", new object[] { settle(), false });
        }

        /// <summary>
        /// Ends guiding and goes back to looping exposures.
        /// </summary>
        public void guideStop() { loop(); }

        public void guideEnd() { call("stop_capture", new object[] { }); }

        public void dither()
        {
            settled = false;
            call("dither", new object[] { Globals.tune.getDouble("phd", "dither", 3), false, settle() });
        }

        private object settle()
        {
            return new Dictionary<string, double> {
                { "pixels", Globals.tune.getDouble("phd", "settlePixels", 1.5) },
                { "time", Globals.tune.getInt32("phd", "settleTime", 10) },
                { "timeout", Globals.tune.getInt32("phd", "settleTimeout", 60) }
            };
        }

        public void call(string method, object[] parameters, phdCallback callback = null)
        {
            lock (callbacks)
            {
                // The id is taken and the callback stored under the lock, so a fast reply always
                // finds its callback.
                int id = ++lastId;
                if (callback != null) callbacks[id] = callback;
                writer.WriteLine(JsonConvert.SerializeObject(new Dictionary<string, object> { { "method", method }, { "params", parameters }, { "id", id } }));
            }
            Globals.log(Globals.LOG_DEBUG, "PHD2 <- " + method);
        }

        private void listen(StreamReader reader)
        {
            try
            {
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    // A line that is not valid JSON throws and ends the reader through the catch
                    // below.
                    if (line.Trim() != "") handle(JObject.Parse(line));
                }
            }
            catch (Exception e)
            {
                Globals.log(Globals.LOG_INFO, "PHD2 - Error - " + e.Message);
            }
            Globals.log(Globals.LOG_INFO, "PHD2 - соединение закрыто");
            // A null thread tells other code that the connection has ended.
            thread = null;
        }

        public void handle(JObject message)
        {
            if (message["jsonrpc"] != null)
            {
                phdCallback callback = null;
                lock (callbacks)
                {
                    int id = (int)message["id"];
                    if (callbacks.TryGetValue(id, out callback)) callbacks.Remove(id);
                }
                if (message["error"] != null) Globals.log(Globals.LOG_INFO, "PHD2 - Error - " + message["error"]["message"]);
                // The callback also runs on an error reply, with whatever "result" holds.
                callback?.Invoke(message["result"]);
                return;
            }
            switch ((string)message["Event"])
            {
                case "AppState":
                    state = (string)message["State"];
                    break;
                case "GuideStep":
                    dx = (double)message["dx"];
                    dy = (double)message["dy"];
                    rmsX += dx * dx;
                    rmsY += dy * dy;
                    rmsN++;
                    break;
                case "SettleDone":
                    // Status 0 means settling succeeded; any other value logs PHD2's error text.
                    if ((int)message["Status"] == 0)
                        settled = true;
                    else
                        Globals.log(Globals.LOG_INFO, "PHD2 - Error - " + message["Error"]);
                    break;
                case "StarLost":
                    // Stays LostLock until the next AppState event.
                    state = "LostLock";
                    break;
            }
            // Only events reach this point; replies have already returned.
            Globals.log(Globals.LOG_DEBUG, "PHD2 -> " + message.ToString(Formatting.None));
        }
    }
}
