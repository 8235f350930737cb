/*
 * Checks the planner's night periods, moon and task plan at a site whose longitude is set from the
 * machine's UTC offset. Site writes latitude and longitude into a fresh tune.ini, reloads
 * Globals.tune and installs a Planner with a fixed now. AddTask stores a method and a task in the
 * fresh database. Some tests read the planner's answers through the REST handlers, others call the
 * planner directly. Because the site's longitude follows the zone, the expected clock times do not
 * change with the zone the tests run in.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Newtonsoft.Json.Linq;
using Xunit;

namespace astroGodzilla.Tests
{
    /// <summary>
    /// The planner at a site whose longitude matches the machine's time zone, so that the clock
    /// shows the site's mean solar time whatever zone the tests run in.
    /// </summary>
    public class PlannerTests
    {
        // 2024-03-20: the equinox, the moon 84% lit; 2024-04-08: new moon; 2024-12-21: the moon
        // 58% lit, rising before midnight; 2024-06-21: the solstice.
        static readonly DateTime Equinox = new DateTime(2024, 3, 20, 13, 0, 0);
        /// <summary>
        /// Each constant is 13:00 local time, before that day's sunset, so the planner looks at the
        /// coming night.
        /// </summary>
        static readonly DateTime NewMoon = new DateTime(2024, 4, 8, 13, 0, 0);
        static readonly DateTime LastQuarter = new DateTime(2024, 12, 21, 13, 0, 0);
        static readonly DateTime Solstice = new DateTime(2024, 6, 21, 13, 0, 0);

        /// <summary>
        /// The longitude is the UTC offset in hours times 15. An offset of +3 h gives 45, and the
        /// offset is taken on the given date, so a daylight-saving shift counts.
        /// </summary>
        static Planner Site(double latitude, DateTime now)
        {
            string dir = TestEnv.Init();
            string longitude = (TimeZoneInfo.Local.GetUtcOffset(now).TotalHours * 15).ToString(CultureInfo.InvariantCulture);
            string tune = File.ReadAllText(dir + "tune.ini");
            // The key lines must already be in tune.ini; the regex only replaces existing lines.
            tune = Regex.Replace(tune, @"(?m)^latitude\s*=.*$", "latitude = " + latitude.ToString(CultureInfo.InvariantCulture));
            tune = Regex.Replace(tune, @"(?m)^longitude\s*=.*$", "longitude = " + longitude);
            File.WriteAllText(dir + "tune.ini", tune);
            Globals.tune = new Tune();
            Globals.planner = new Planner { now = now };
            return Globals.planner;
        }

        /// <summary>
        /// Makes a method named dark or twilight with one L filter, then a task linked to it.
        /// moonTill starts at 100, and rules runs just before the task is stored, so a test can
        /// override any field. The task's database id is returned.
        /// </summary>
        static long AddTask(string obj, string ra, string dec, int priority, int hours, bool twilight = false, Action<Entity.task> rules = null)
        {
            Entity.how how = new Entity.how { name = twilight ? "twilight" : "dark", twilight = twilight };
            how.filters.Add(new Entity.filter { name = "L", exposure = 5, bin = 1 });
            how.id = new Repo.HowRepository().create(how);
            Entity.task task = new Entity.task { obj = obj, ra = ra, dec = dec, priority = priority, hours = hours, moonTill = 100 };
            task.how.Add(how);
            rules?.Invoke(task);
            return new Repo.task().create(task);
        }

        static JObject Get(REST.REST handler, string name)
        {
            // The path segments mimic a request to /name with no query, and the answer is UTF-8
            // JSON.
            return JObject.Parse(Encoding.UTF8.GetString(handler.answerGet(new[] { "", name }, new string[] { })));
        }

        static double Minutes(DateTime from, DateTime till)
        {
            return (till - from).TotalMinutes;
        }

        [Fact]
        public void NightAnswersTheSunsPeriodsInOrderAndTheMoon()
        {
            Site(55.75, Equinox);

            JObject night = Get(new REST.night(), "night");

            DateTime sunset = (DateTime)night["notSun"]["from"];
            DateTime sunrise = (DateTime)night["notSun"]["till"];
            // At 55.75 degrees on the equinox, sunset is expected near 18:09 and sunrise near
            // 06:05 the next day (the date plus 30 h), each within 5 minutes.
            Assert.InRange(Minutes(Equinox.Date.AddHours(18).AddMinutes(9), sunset), -5, 5);
            Assert.InRange(Minutes(Equinox.Date.AddHours(30).AddMinutes(5), sunrise), -5, 5);
            // The six boundaries must rise strictly. Each period then starts where the one before
            // it ends, and the dark night runs from the end of evening twilight to the start of
            // morning twilight.
            DateTime[] chain =
            {
                sunset, (DateTime)night["eveningFlat"]["till"], (DateTime)night["eveningTwilight"]["till"],
                (DateTime)night["morningTwilight"]["from"], (DateTime)night["morningFlat"]["from"], sunrise,
            };
            for (int i = 1; i < chain.Length; i++)
                Assert.True(chain[i - 1] < chain[i], "period " + i + " out of order");
            Assert.Equal(sunset, (DateTime)night["eveningFlat"]["from"]);
            Assert.Equal(chain[1], (DateTime)night["eveningTwilight"]["from"]);
            Assert.Equal(chain[1], (DateTime)night["night"]["from"]);
            Assert.Equal(chain[4], (DateTime)night["night"]["till"]);
            Assert.Equal(chain[4], (DateTime)night["morningTwilight"]["till"]);
            Assert.Equal(sunrise, (DateTime)night["morningFlat"]["till"]);
            // Six days before full: up at sunset, setting before sunrise.
            JToken moon = Assert.Single(night["moon"]);
            Assert.Equal(sunset, (DateTime)moon["from"]);
            Assert.True((DateTime)moon["till"] < sunrise);
            Assert.InRange((int)moon["illumination"], 80, 88);
        }

        [Fact]
        public void PlanAnswersTheTasksThatFitTonight()
        {
            Site(55.75, NewMoon);
            // The tasks below refer to this method as id 1, which relies on it being the first
            // method in the fresh database.
            new REST.how().answerPost(new[] { "", "how", "create" }, "{\"name\":\"L\",\"filters\":[{\"name\":\"L\",\"exposure\":5,\"bin\":1}]}");
            string how = ",\"how\":[{\"id\":1}],\"moonTill\":100";
            REST.task tasks = new REST.task();
            // Dec -11 37 at latitude 55.75 culminates at only 90 - 55.75 - 11.62, about 22.6
            // degrees. That is below the 30 this task asks for, so it is never planned.
            tasks.answerPost(new[] { "", "task", "create" }, "{\"priority\":3,\"obj\":\"NGC 4594\",\"ra\":\"12 40.0\",\"dec\":\"-11 37\",\"hours\":5,\"whenDegree\":30" + how + "}");
            // Colon-separated and space-separated coordinates are both given, so both forms must
            // parse.
            tasks.answerPost(new[] { "", "task", "create" }, "{\"priority\":2,\"obj\":\"M 81\",\"ra\":\"09:55:33\",\"dec\":\"+69:03:55\",\"hours\":2,\"whenDegree\":30" + how + "}");
            tasks.answerPost(new[] { "", "task", "create" }, "{\"priority\":1,\"obj\":\"M 13\",\"ra\":\"16 41.7\",\"dec\":\"+36 28\",\"hours\":10,\"whenDegree\":20" + how + "}");

            JObject plan = Get(new REST.plan(), "plan");

            JToken[] entries = plan["plan"].ToArray();
            Assert.Equal(new[] { "M 81", "M 13" }, entries.Select(e => (string)e["obj"]).Distinct());
            // M 81's entries must add up to exactly its 2 hours, even if they are split.
            Assert.Equal(120, entries.Where(e => (string)e["obj"] == "M 81").Sum(e => Minutes((DateTime)e["from"], (DateTime)e["till"])));
            // Ids follow the order of creation, so 2 is M 81. It comes first because it has the
            // higher priority number.
            Assert.Equal(2, (long)entries[0]["id"]);
            // Building the plan must stamp its refresh time as just now.
            Assert.True(Globals.refresh["plan"] > DateTime.Now.AddMinutes(-1));
        }

        [Fact]
        public void PierSettingsThroughConfigChangeThePlan()
        {
            Site(55.75, NewMoon);
            AddTask("M 51", "13 29.9", "+47 12", 1, 24);
            REST.config config = new REST.config();
            // The plan is fetched through REST on every call, so each config change below is seen.
            Func<List<Planner.Entry>> plan = () => JObject.Parse(Encoding.UTF8.GetString(new REST.plan().answerGet(new[] { "", "plan" }, new string[] { })))["plan"].ToObject<List<Planner.Entry>>();

            Planner.Entry both = Assert.Single(plan());
            config.answerPost(new[] { "", "config", "pierOnly", "update" }, "east");
            Planner.Entry east = Assert.Single(plan());
            config.answerPost(new[] { "", "config", "pierOnly", "update" }, "west");
            Planner.Entry west = Assert.Single(plan());
            // An empty pierOnly clears the side rule, and allowPier false then forbids the
            // meridian flip.
            config.answerPost(new[] { "", "config", "pierOnly", "update" }, "");
            config.answerPost(new[] { "", "config", "allowPier", "update" }, "false");
            Planner.Entry noFlip = Assert.Single(plan());

            // M 51 culminates near midnight: east before, west after the meridian.
            Assert.Equal(both.from, east.from);
            Assert.True(east.till < both.till);
            Assert.InRange(Minutes(east.till, west.from), 0, 10);
            Assert.Equal(both.till, west.till);
            Assert.Equal(east.from, noFlip.from);
            Assert.Equal(east.till, noFlip.till);
        }

        [Fact]
        public void SlotsGoByPriorityAndTheTimeStillNeeded()
        {
            Planner planner = Site(55.75, NewMoon);
            long first = AddTask("M 81", "09 55.6", "+69 04", 2, 1);
            long second = AddTask("NGC 3031", "09 55.6", "+69 04", 1, 1);
            // Half an hour of M 81 already shot: six 5-minute frames.
            new System.Data.SQLite.SQLiteCommand("INSERT INTO alias (alias, name) VALUES ('Luminance', 'L')", Globals.db.conn).ExecuteNonQuery();
            for (int i = 0; i < 6; i++)
                new Repo.FitRepository().create(new Entity.fit { filename = i + ".fit", type = Entity.fit.TYPE_LIGHT, obj = "M 81", filter = "Luminance", bin = 1, exposure = 300, date = NewMoon.AddDays(-1).AddMinutes(5 * i) });

            List<Planner.Entry> plan = planner.getTodo();

            Planner.Period dark = planner.getNight(false);
            // The higher priority number goes first and gets only its remaining 30 minutes. The
            // other task follows at once with its full 60.
            Assert.Equal(new[] { first, second }, plan.Select(e => e.id));
            Assert.InRange(Minutes(dark.from, plan[0].from), 0, 10);
            Assert.Equal(30, Minutes(plan[0].from, plan[0].till));
            Assert.Equal(plan[0].till, plan[1].from);
            Assert.Equal(60, Minutes(plan[1].from, plan[1].till));
            // Later in the night the plan starts from now.
            DateTime later = plan[1].till.AddMinutes(5);
            // A planner whose now falls inside the night starts its plan at that now, within 10
            // minutes, and not at dusk.
            Assert.InRange(Minutes(later, new Planner { now = later }.getTodo()[0].from), 0, 10);
        }

        [Fact]
        public void CulminationWindowKeepsItsSide()
        {
            Planner planner = Site(55.75, NewMoon);
            // Both tasks are limited to 1 hour on one side of culmination, so each window lasts 40
            // to 60 minutes and the after window begins where the before window ends.
            long before = AddTask("M 51", "13 29.9", "+47 12", 2, 24, rules: t => { t.whenCulmHour = 1; t.whenCulmDirection = "before"; });
            long after = AddTask("M 51", "13 29.9", "+47 12", 1, 24, rules: t => { t.whenCulmHour = 1; t.whenCulmDirection = "after"; });

            List<Planner.Entry> plan = planner.getTodo();

            Assert.Equal(new[] { before, after }, plan.Select(e => e.id));
            Assert.InRange(Minutes(plan[0].from, plan[0].till), 40, 60);
            Assert.InRange(Minutes(plan[0].till, plan[1].from), 0, 10);
            Assert.InRange(Minutes(plan[1].from, plan[1].till), 40, 60);
        }

        [Fact]
        public void TwilightOnlyForTasksWithATwilightMethod()
        {
            Planner planner = Site(55.75, NewMoon);
            long dark = AddTask("M 81", "09 55.6", "+69 04", 2, 24);
            long twilight = AddTask("M 82", "09 55.8", "+69 41", 1, 24, twilight: true);

            List<Planner.Entry> plan = planner.getTodo();

            Planner.Period night = planner.getNight(false), withTwilight = planner.getNight(true);
            // Only the task with a twilight method may use the twilights, so it takes the evening
            // twilight, the dark task fills the dark night, and the twilight task returns in the
            // morning.
            Assert.Equal(new[] { twilight, dark, twilight }, plan.Select(e => e.id));
            Assert.Equal(withTwilight.from, plan[0].from);
            Assert.InRange(Minutes(night.from, plan[1].from), 0, 10);
            Assert.InRange(Minutes(plan[1].till, night.till), 0, 10);
            Assert.InRange(Minutes(plan[2].till, withTwilight.till), 0, 10);
        }

        [Fact]
        public void MoonRulesHoldWhileTheMoonIsUp()
        {
            Planner planner = Site(55.75, LastQuarter);
            // The moon is expected at 50 to 70 percent lit. moonTill 50 confines the first task to
            // the time before moonrise, and the third task may run only while the moon is up at
            // that illumination. The task near the moon's position must not appear in the plan.
            long dim = AddTask("M 81", "09 55.6", "+69 04", 3, 24, rules: t => t.moonTill = 50);
            AddTask("near the moon", "11 30", "+05 00", 2, 24, rules: t => t.moonDegree = 20);
            long lit = AddTask("M 82", "09 55.8", "+69 41", 1, 24, rules: t => { t.moonFrom = 50; t.moonTill = 70; t.moonDegree = 20; });

            List<Planner.Entry> plan = planner.getTodo();

            Planner.MoonPeriod moon = Assert.Single(planner.getMoon().getPeriods());
            Assert.InRange(moon.illumination, 50, 70);
            Assert.Equal(new[] { dim, lit }, plan.Select(e => e.id));
            // The first task ends at moonrise, and the second runs from there to the end of the
            // dark night.
            Assert.InRange(Minutes(plan[0].till, moon.from), 0, 10);
            Assert.Equal(plan[0].till, plan[1].from);
            Assert.InRange(Minutes(plan[1].till, planner.getNight(false).till), 0, 10);
        }

        [Fact]
        public void NoDarkNightInPolarSummer()
        {
            // At 60 degrees on the solstice, the sun's lowest altitude is 60 + 23.44 - 90, about
            // -6.6 degrees, so there is no dark night and the twilights meet.
            Planner planner = Site(60, Solstice);
            AddTask("M 81", "09 55.6", "+69 04", 2, 24);
            long twilight = AddTask("M 82", "09 55.8", "+69 41", 1, 24, twilight: true);

            Assert.Null(planner.getNight(false));
            Assert.Equal(planner.getEveningTwilight().till, planner.getMorningTwilight().from);
            Assert.NotEmpty(planner.getTodo());
            Assert.All(planner.getTodo(), e => Assert.Equal(twilight, e.id));

            // Beyond the polar circle the sun does not set at all.
            File.WriteAllText(Globals.path + "tune.ini", "[site]\nlatitude = 70\nlongitude = 0\n");
            Globals.tune = new Tune();
            Assert.Null(planner.getNotSun());
            Assert.Null(planner.getEveningFlat());
            Assert.Null(planner.getNight(true));
            Assert.Null(planner.getMorningFlat());
            Assert.Empty(planner.getMoon().getPeriods());
            Assert.Empty(planner.getTodo());
        }
    }
}
