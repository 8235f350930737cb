/*
 * Drives the REST server over real HTTP on a loopback port, with each test starting from a fresh
 * temporary program folder and database that the constructor sets up through TestEnv.Init. The
 * server starts only once and is then kept for every later test. Each new test replaces Globals.db
 * underneath it, so the assertions only hold while handlers reach the database through Globals on
 * every request. The helpers call, get and post wrap requests and their checks, while sql and
 * frames seed the database directly instead of going through the API. Parallel test runs are
 * turned off for the assembly, so the shared Globals are not raced.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using astroGodzilla;
using Newtonsoft.Json.Linq;
using Xunit;

namespace astroGodzilla.Tests
{
    /// <summary>
    /// The REST API through its HTTP server, over a fresh database for each test.
    /// </summary>
    public class RestTests
    {
        /// <summary>
        /// Null until the first test builds the server; after that it holds the base URL, ending in
        /// '/', which every later test reuses.
        /// </summary>
        private static string prefix;

        public RestTests()
        {
            TestEnv.Init();
            if (prefix == null)
            {
                // Binding to port 0 makes the OS pick a free port. The listener is stopped at once
                // so that the server can bind that port.
                TcpListener free = new TcpListener(IPAddress.Loopback, 0);
                free.Start();
                int port = ((IPEndPoint)free.LocalEndpoint).Port;
                free.Stop();
                prefix = "http://localhost:" + port + "/";
                // The server is never stopped, so it serves all the tests in the process.
                new REST.Server(prefix).Start();
            }
        }

        /// <summary>
        /// Returns the status code and body for any status, so tests can inspect 404 and 500
        /// answers. A null post sends a GET, while an empty string still sends a POST with a
        /// zero-length body. Every answer, errors included, must carry the JSON content type.
        /// </summary>
        private static (int code, string body) call(string path, string post = null)
        {
            // Trimming the leading '/' avoids a double slash after the prefix, which already ends
            // in '/'.
            HttpWebRequest request = (HttpWebRequest)WebRequest.Create(prefix + path.TrimStart('/'));
            if (post != null)
            {
                request.Method = "POST";
                byte[] data = Encoding.UTF8.GetBytes(post);
                request.ContentLength = data.Length;
                using (Stream stream = request.GetRequestStream()) stream.Write(data, 0, data.Length);
            }
            HttpWebResponse response;
            // A WebException that carries a response is an HTTP error answer, and its body is read
            // like any other. Failures with no response propagate and fail the test.
            try { response = (HttpWebResponse)request.GetResponse(); }
            catch (WebException e) when (e.Response != null) { response = (HttpWebResponse)e.Response; }
            using (response)
            using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
            {
                Assert.Equal("application/json; charset=utf-8", response.ContentType);
                return ((int)response.StatusCode, reader.ReadToEnd());
            }
        }

        /// <summary>
        /// A GET that must answer 200; the body is parsed as JSON, so an empty body would throw
        /// here.
        /// </summary>
        private static JToken get(string path)
        {
            var (code, body) = call(path);
            Assert.Equal(200, code);
            return JToken.Parse(body);
        }

        private static JToken post(string path, string data)
        {
            var (code, body) = call(path, data);
            Assert.Equal(200, code);
            return JToken.Parse(body);
        }

        /// <summary>
        /// Runs SQL straight on the current test's connection, for rows that the API does not
        /// create.
        /// </summary>
        private static void sql(string text)
        {
            new SQLiteCommand(text, Globals.db.conn).ExecuteNonQuery();
        }

        /// <summary>
        /// Stores count light frames named obj plus the index, each one a minute earlier than date.
        /// For example, count 12 from 23:00 gives 22:49 to 23:00.
        /// </summary>
        private static void frames(string obj, string filter, int count, int exposure, DateTime date)
        {
            Repo.FitRepository repo = new Repo.FitRepository();
            for (int i = 0; i < count; i++)
                repo.create(new Entity.fit { filename = obj + i + ".fit", type = Entity.fit.TYPE_LIGHT, obj = obj, filter = filter, bin = 1, exposure = exposure, date = date.AddMinutes(-i) });
        }

        [Fact]
        public void TasksAreCreatedListedLoadedUpdatedAndRemovedWithMethodsAndDoneHours()
        {
            Globals.planner = new Planner();
            // Maps the frames' filter value Luminance to L, which is the method's filter, so M
            // 31's frames count toward its task.
            sql("INSERT INTO alias (alias, name) VALUES ('Luminance', 'L')");
            long how = (long)post("/how/create", "{\"name\":\"LRGB\",\"filters\":[{\"name\":\"L\",\"exposure\":5,\"bin\":1}]}")["id"];
            // Twelve frames of 300 s make 3600 s, which is the 1 hour expected as M 31's done
            // value below.
            frames("M 31", "Luminance", 12, 300, new DateTime(2024, 10, 1, 23, 0, 0));

            long m31 = (long)post("/task/create", "{\"priority\":5,\"obj\":\"M 31\",\"ra\":\"00 42.7\",\"dec\":\"+41 16\",\"how\":[{\"id\":" + how + "}],\"hours\":2,\"note\":\"wide\",\"moon\":\"\"}")["id"];
            long m42 = (long)post("/task/create", "{\"priority\":3,\"obj\":\"M 42\",\"how\":[{\"id\":" + how + "}],\"hours\":1}")["id"];

            JArray list = (JArray)get("/task");
            Assert.Equal(new[] { m31, m42 }, list.Select(t => (long)t["id"]));
            // M 42 has no frames, and its done value is -1 instead of 0.
            Assert.Equal(new[] { 1f, -1f }, list.Select(t => (float)t["done"]));
            // The note is null in the list, while the single load below returns it.
            Assert.Null((string)list[0]["note"]);

            JToken task = get("/task/" + m31);
            Assert.Equal("wide", (string)task["note"]);
            Assert.Equal("LRGB", (string)task["how"][0]["name"]);
            Assert.Equal(5, (int)task["how"][0]["filters"][0]["exposure"]);

            // M 42's row takes M 31's data, so its frames count for it now.
            task["id"] = m42;
            task["priority"] = 9;
            Assert.Equal(m42, (long)post("/task/" + m42 + "/update", task.ToString())["id"]);
            JToken updated = get("/task/" + m42);
            // After the update the row's object is M 31, so the 12 frames give it 1 hour done.
            Assert.Equal(new object[] { 9, "M 31", "wide", 1f }, new object[] { (int)updated["priority"], (string)updated["obj"], (string)updated["note"], (float)updated["done"] });

            post("/task/" + m31 + "/remove", "");
            // Loading a removed id still answers 200, with a JSON null body.
            Assert.Equal(JValue.CreateNull(), get("/task/" + m31));
            Assert.Equal(new[] { m42 }, ((JArray)get("/task")).Select(t => (long)t["id"]));
        }

        [Fact]
        public void MethodsAreCreatedListedLoadedUpdatedAndRemoved()
        {
            long id = (long)post("/how/create", "{\"name\":\"Ha\",\"twilight\":true,\"filters\":[{\"name\":\"H\",\"exposure\":10,\"bin\":2}]}")["id"];
            long other = (long)post("/how/create", "{\"name\":\"L\"}")["id"];
            // The list comes back in the order the methods were created here.
            Assert.Equal(new[] { "Ha", "L" }, ((JArray)get("/how")).Select(h => (string)h["name"]));

            JToken how = get("/how/" + id);
            Assert.True((bool)how["twilight"]);
            Assert.Equal(2, (int)how["filters"][0]["bin"]);

            // The id in the body is the one updated, whatever the URL says.
            Assert.Equal(id, (long)post("/how/" + other + "/update", "{\"id\":" + id + ",\"name\":\"HO\",\"twilight\":false,\"filters\":[{\"name\":\"O\",\"exposure\":10,\"bin\":2}]}")["id"]);
            how = get("/how/" + id);
            Assert.Equal(new object[] { "HO", false, "O" }, new object[] { (string)how["name"], (bool)how["twilight"], (string)how["filters"][0]["name"] });
            Assert.Equal("L", (string)get("/how/" + other)["name"]);

            // A remove answers a body with status 200 rather than the removed row.
            Assert.Equal(200, (int)post("/how/" + id + "/remove", "")["status"]);
            Assert.Equal(JValue.CreateNull(), get("/how/" + id));
            Assert.Equal(new[] { other }, ((JArray)get("/how")).Select(h => (long)h["id"]));
        }

        [Fact]
        public void AliasesAreListedNamedAndUpdatedInABatch()
        {
            // Ha and OIII start unnamed; Lum is already named L.
            sql("INSERT INTO alias (alias, name) VALUES ('Lum', 'L'), ('Ha', ''), ('OIII', '')");
            // The names list does not follow the alias rows: it is these seven, in this order.
            Assert.Equal(new[] { "L", "R", "G", "B", "H", "O", "S" }, get("/alias?names").ToObject<string[]>());

            DateTime before = DateTime.Now;
            // Lum keeps its name and Sii has no row, so only Ha counts.
            Assert.Equal(1, (int)post("/alias", "{\"Ha\":\"H\",\"Lum\":\"L\",\"Sii\":\"S\"}")["updated"]);
            // A batch update stamps both the task and alias refresh times.
            Assert.True(Globals.refresh["task"] >= before && Globals.refresh["alias"] >= before);

            JArray list = (JArray)get("/alias");
            // The list is ordered by alias name, and OIII is still unnamed after the batch.
            Assert.Equal(new[] { "Ha=H", "Lum=L", "OIII=" }, list.Select(a => a["aliasName"] + "=" + a["name"]));
        }

        [Fact]
        public void SettingsAreListedLoadedAndUpdatedOneAndInABatch()
        {
            JObject all = (JObject)get("/config");
            // A fresh database has these three settings. They are sorted here because the object's
            // key order is not checked.
            Assert.Equal(new[] { "allowPier", "fitFolder", "pierOnly" }, all.Properties().Select(p => p.Name).OrderBy(n => n));
            // This value is read as a JSON boolean.
            Assert.True((bool)get("/config/allowPier"));

            DateTime before = DateTime.Now;
            // A single update takes the raw text body, not JSON, and updates Globals.config along
            // with the database.
            Assert.Equal(200, (int)post("/config/pierOnly/update", "east")["status"]);
            Assert.Equal("east", Globals.config["pierOnly"]);
            Assert.Equal("east", (string)get("/config/pierOnly"));
            Assert.True(Globals.refresh["plan"] >= before);

            // The count is the number of settings updated. The values are stored as text, so
            // "false" comes back as a string.
            Assert.Equal(2, (int)post("/config", "{\"allowPier\":\"false\",\"pierOnly\":\"west\"}")["updated"]);
            all = (JObject)get("/config");
            Assert.Equal(new[] { "false", "west" }, new[] { (string)all["allowPier"], (string)all["pierOnly"] });
        }

        [Fact]
        public void CatalogueLooksUpNamesAndAnswersEmptyForOnesItLacks()
        {
            // The answer holds only ra and dec, in the table's text form.
            Assert.Equal("{\"ra\":\"00 42.7\",\"dec\":\"+41 16\"}", get("/catalog?object=M31").ToString(Newtonsoft.Json.Formatting.None));
            // A catalogue name other than M31 leads to the same coordinates.
            Assert.Equal("00 42.7", (string)get("/catalog?object=ngc224")["ra"]);
            Assert.Equal("-05 23", (string)get("/catalog?object=M%2042")["dec"]);
            // An unknown name gives an empty object, not null or 404.
            Assert.Empty((JObject)get("/catalog?object=M%20999"));
        }

        [Fact]
        public void FoldersAreListedSorted()
        {
            List<string> list = get("/folders").ToObject<List<string>>();
            string root = Path.GetPathRoot(Globals.path);
            // The root of the program folder's drive is listed, so its first subfolder must
            // appear.
            Assert.Contains(Directory.GetDirectories(root).First(), list);
            List<string> sorted = new List<string>(list);
            // The answer must already be in the order List.Sort gives.
            sorted.Sort();
            Assert.Equal(sorted, list);
        }

        [Fact]
        public void StatusCountsFilesTodayAndInTotalAndListsRefreshesSinceATime()
        {
            // Today: 2 files of 300 s make 10 minutes. In 2020: 3 files of 120 s make 6 minutes,
            // so the total is 16.
            frames("M 31", "L", 2, 300, DateTime.Now);
            frames("M 42", "L", 3, 120, new DateTime(2020, 1, 1, 22, 0, 0));
            // Cleared by hand, so the refresh flag reads false.
            Globals.filesInRefresh = false;

            JToken files = get("/status")["files"];
            Assert.False((bool)files["refresh"]);
            Assert.Equal("{\"files\":2,\"objects\":1,\"minutes\":10}", files["today"].ToString(Newtonsoft.Json.Formatting.None));
            Assert.Equal("{\"files\":5,\"objects\":2,\"minutes\":16}", files["total"].ToString(Newtonsoft.Json.Formatting.None));
            // Without a time in the query, the status carries no refresh list.
            Assert.Null(get("/status")["refresh"]);

            // Task is newer than since and plan is older. Alias equals since and is left out, so
            // only times strictly after it are listed.
            DateTime since = DateTime.Now.AddMinutes(-30);
            Globals.refresh.Clear();
            Globals.refresh["task"] = DateTime.Now;
            Globals.refresh["plan"] = DateTime.Now.AddHours(-1);
            Globals.refresh["alias"] = since;
            // The query is the bare time with no key, written with seven fractional digits so that
            // it matches since exactly.
            Assert.Equal(new[] { "task" }, get("/status?" + since.ToString("yyyy-MM-ddTHH:mm:ss.fffffff"))["refresh"].ToObject<string[]>());
        }

        [Fact]
        public void RoutesBySegmentCountAndByNumericOrTextId()
        {
            long id = (long)post("/how/create", "{\"name\":\"L\"}")["id"];
            // A text id goes to the text load, which methods do not answer; settings answer only text ids.
            Assert.Equal("", call("/how/L").body);
            // A numeric id on settings gives an empty body, while a setting name answers.
            Assert.Equal("", call("/config/1").body);
            Assert.Equal("true", call("/config/allowPier").body);
            // Four segments on GET, or more, and unknown third or fourth segments on POST, answer empty.
            Assert.Equal("", call("/how/" + id + "/x").body);
            Assert.Equal("", call("/how/" + id + "/x/y").body);
            Assert.Equal("", call("/how/make", "{\"name\":\"R\"}").body);
            Assert.Equal("", call("/how/" + id + "/delete", "").body);
            Assert.Equal("", call("/how/L/remove", "").body);
            // None of the rejected POSTs created or removed a method.
            Assert.Equal(new[] { id }, ((JArray)get("/how")).Select(h => (long)h["id"]));
        }

        [Fact]
        public void ParseParamTakesTheFirstOfATwoPartQueryAndSkipsBrokenPairs()
        {
            // "x" has no '=' and "y=1=2" has two, so both are skipped. The first object wins,
            // giving M31's dec.
            Assert.Equal("+41 16", (string)get("/catalog?x&y=1=2&object=M31&object=M42")["dec"]);
            Assert.Equal("-05 23", (string)get("/catalog?object=M%2042")["dec"]);
            // No query, or more than one '?', gives no parameters: the catalogue answers an empty byte array.
            Assert.Equal("\"\"", call("/catalog").body);
            Assert.Equal("\"\"", call("/catalog?object=M31?x").body);
        }

        [Fact]
        public void CataloguePadsNamesToTheTableForm()
        {
            // The lookup accepts lower case, missing or extra spaces, and a common name, each
            // matching the table entry.
            Assert.Equal("05 41.0", (string)get("/catalog?object=ic434")["ra"]);
            Assert.Equal("05 34.5", (string)get("/catalog?object=m1")["ra"]);
            Assert.Equal("14 03.2", (string)get("/catalog?object=M%20%20101")["ra"]);
            Assert.Equal("20 58.8", (string)get("/catalog?object=NGC7000")["ra"]);
            Assert.Equal("20 58.8", (string)get("/catalog?object=North%20America")["ra"]);
        }

        [Fact]
        public void UnknownRoutesAnswer404AndHandlerExceptions500WithTheMessage()
        {
            // The root, an unknown resource, a wrongly cased one and an unknown POST all answer
            // 404, with the status repeated in the JSON body.
            foreach (var (path, data) in new[] { ("/", null), ("/nothing", null), ("/Task", null), ("/nothing/1/update", "{}") })
            {
                var (code, body) = call(path, data);
                Assert.Equal(404, code);
                Assert.Equal(404, (int)JToken.Parse(body)["status"]);
            }

            // A query that is not a time makes the status handler throw, and the error message
            // comes back in the body.
            var (code500, body500) = call("/status?not-a-time");
            Assert.Equal(500, code500);
            Assert.NotEmpty((string)JToken.Parse(body500)["error"]);
            // Updating an id that has no row and posting malformed JSON both end as 500.
            Assert.Equal(500, call("/how/99999999999/update", "{}").code);
            Assert.Equal(500, call("/how/create", "{name").code);
        }
    }
}
