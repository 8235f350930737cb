using System;
using System.Collections.Generic;
using ASCOM.Utilities;

namespace astroGodzilla
{
    /// <summary>
    /// The night that contains now (noon to noon, local time) at the site of tune.ini [site]: the
    /// sun's periods, the moon's spans above the horizon and the plan of the tasks in 10-minute
    /// slots. The sun and the moon come from the Astronomical Almanac's low-precision formulas
    /// (about 0.01° for the sun, 0.3° for the moon), searched on a one-minute step.
    /// </summary>
    class Planner
    {
        public class Period
        {
            public DateTime from;
            public DateTime till;
        }

        public class MoonPeriod
        {
            public DateTime from;
            public DateTime till;
            /// <summary>
            /// Percent of the disc lit, in the middle of the span.
            /// </summary>
            public int illumination;
        }

        public class Entry
        {
            public long id;
            public string obj;
            public DateTime from;
            public DateTime till;
        }

        public class Moon
        {
            private List<MoonPeriod> periods;

            public Moon(List<MoonPeriod> periods)
            {
                this.periods = periods;
            }

            /// <summary>
            /// The spans the moon is above the horizon between sunset and sunrise.
            /// </summary>
            public List<MoonPeriod> getPeriods()
            {
                return periods;
            }
        }

        private struct Sky
        {
            public double sunAlt, moonAlt, moonRa, moonDec, illumination, lst;
        }

        /// <summary>
        /// The clock, for tests; null is the wall clock.
        /// </summary>
        internal DateTime? now;

        private const int SLOT = 10;
        private static readonly DateTime J2000 = new DateTime(2000, 1, 1, 12, 0, 0, DateTimeKind.Utc);

        private double latitude, longitude;
        private DateTime noon;
        // The sun's altitude each minute from noon to noon, and the minute it is lowest.
        private double[] sun;
        private int lowest;

        public Planner()
        { }

        public Period getNotSun()
        {
            prepare();
            return under(0);
        }

        public Period getEveningFlat()
        {
            prepare();
            return evening(0, -6);
        }

        public Period getEveningTwilight()
        {
            prepare();
            return evening(-6, -18);
        }

        /// <summary>
        /// The sun below -18°, or with the twilights below -6°.
        /// </summary>
        public Period getNight(bool withTwilight)
        {
            prepare();
            return under(withTwilight ? -6 : -18);
        }

        public Period getMorningTwilight()
        {
            prepare();
            return morning(-6, -18);
        }

        public Period getMorningFlat()
        {
            prepare();
            return morning(0, -6);
        }

        public Moon getMoon()
        {
            prepare();
            List<MoonPeriod> periods = new List<MoonPeriod>();
            Period dark = under(0);
            if (dark == null)
                return new Moon(periods);
            MoonPeriod span = null;
            for (DateTime t = dark.from; t <= dark.till; t = t.AddMinutes(1))
            {
                bool up = t < dark.till && sky(t).moonAlt > 0;
                if (up && span == null)
                    periods.Add(span = new MoonPeriod { from = t });
                if (!up && span != null)
                {
                    span.till = t;
                    span.illumination = (int)Math.Round(sky(span.from.AddTicks((t - span.from).Ticks / 2)).illumination);
                    span = null;
                }
            }
            return new Moon(periods);
        }

        /// <summary>
        /// The rest of the night's plan: each 10-minute slot from now on goes to the first task by
        /// priority that still needs time and whose rules hold at both ends of the slot.
        /// Consecutive slots of one task make one entry.
        /// </summary>
        public List<Entry> getTodo()
        {
            prepare();
            List<Entry> plan = new List<Entry>();
            Period night = under(-6);
            Globals.refresh["plan"] = DateTime.Now;
            if (night == null)
                return plan;
            List<Entity.task> tasks = new Repo.task().list();
            string pierOnly = Globals.config.TryGetValue("pierOnly", out object pier) ? Convert.ToString(pier) : "";
            bool allowPier = !Globals.config.TryGetValue("allowPier", out object allow) || Convert.ToBoolean(allow);

            Util util = new Util();
            int count = tasks.Count;
            double[] ra = new double[count], dec = new double[count], minutes = new double[count];
            bool[] twilight = new bool[count], east = new bool[count], crossed = new bool[count];
            for (int i = 0; i < count; i++)
            {
                ra[i] = util.HMSToDegrees(tasks[i].ra);
                dec[i] = util.DMSToDegrees(tasks[i].dec);
                minutes[i] = (tasks[i].hours - Math.Max(tasks[i].done, 0)) * 60;
                twilight[i] = tasks[i].how.Exists(h => h.twilight);
            }

            DateTime clock = now ?? DateTime.Now;
            Entry entry = null;
            for (DateTime s = night.from; s.AddMinutes(SLOT) <= night.till; s = s.AddMinutes(SLOT))
            {
                if (s < clock)
                    continue;
                Sky a = sky(s), b = sky(s.AddMinutes(SLOT));
                int pick = -1;
                for (int i = 0; i < count; i++)
                {
                    // Without pier flips a task stops for the night once its target, being shot
                    // east of the meridian, has crossed it.
                    if (!allowPier && east[i] && hourAngle(b, ra[i]) >= 0)
                        crossed[i] = true;
                    if (pick < 0 && !crossed[i] && minutes[i] > 0
                        && fits(tasks[i], ra[i], dec[i], twilight[i], pierOnly, a)
                        && fits(tasks[i], ra[i], dec[i], twilight[i], pierOnly, b))
                        pick = i;
                }
                if (pick < 0)
                    continue;
                minutes[pick] -= SLOT;
                if (hourAngle(a, ra[pick]) < 0)
                    east[pick] = true;
                if (entry != null && entry.id == tasks[pick].id && entry.till == s)
                    entry.till = s.AddMinutes(SLOT);
                else
                    plan.Add(entry = new Entry { id = tasks[pick].id, obj = tasks[pick].obj, from = s, till = s.AddMinutes(SLOT) });
            }
            return plan;
        }

        private bool fits(Entity.task task, double ra, double dec, bool twilight, string pierOnly, Sky k)
        {
            if (!(k.sunAlt < -18 || twilight && k.sunAlt < -6))
                return false;
            double ha = hourAngle(k, ra);
            if (altitude(ha, dec) < task.whenDegree)
                return false;
            if (task.whenCulmHour > 0 && (Math.Abs(ha) > task.whenCulmHour * 15
                || task.whenCulmDirection == "before" && ha > 0 || task.whenCulmDirection == "after" && ha < 0))
                return false;
            if (k.moonAlt > 0 && (k.illumination < task.moonFrom || k.illumination > task.moonTill
                || separation(k.moonRa, k.moonDec, ra, dec) < task.moonDegree))
                return false;
            if (pierOnly == "east" && ha >= 0 || pierOnly == "west" && ha <= 0)
                return false;
            return true;
        }

        /// <summary>
        /// The site, the night of now and the sun's altitude on it.
        /// </summary>
        private void prepare()
        {
            latitude = Globals.tune.getDouble("site", "latitude", 0);
            longitude = Globals.tune.getDouble("site", "longitude", 0);
            DateTime clock = now ?? DateTime.Now;
            noon = clock.Date.AddHours(clock.Hour < 12 ? -12 : 12);
            sun = new double[24 * 60 + 1];
            lowest = 0;
            for (int i = 0; i < sun.Length; i++)
            {
                sun[i] = sky(noon.AddMinutes(i)).sunAlt;
                if (sun[i] < sun[lowest])
                    lowest = i;
            }
        }

        private Period period(int from, int till)
        {
            return new Period { from = noon.AddMinutes(from), till = noon.AddMinutes(Math.Min(till, sun.Length - 1)) };
        }

        private int first(double below)
        {
            for (int i = 0; i < sun.Length; i++)
                if (sun[i] < below)
                    return i;
            return -1;
        }

        private int last(double below)
        {
            for (int i = sun.Length - 1; i >= 0; i--)
                if (sun[i] < below)
                    return i;
            return -1;
        }

        /// <summary>
        /// From the minute the sun goes below the altitude till the minute it is back above it.
        /// </summary>
        private Period under(double below)
        {
            int from = first(below);
            return from < 0 ? null : period(from, last(below) + 1);
        }

        /// <summary>
        /// From the sun going below high till it goes below low, or till it is lowest when it
        /// never gets that low.
        /// </summary>
        private Period evening(double high, double low)
        {
            int from = first(high);
            if (from < 0)
                return null;
            int till = first(low);
            return period(from, till < 0 ? lowest : till);
        }

        private Period morning(double high, double low)
        {
            int till = last(high);
            if (till < 0)
                return null;
            int from = last(low);
            return period(from < 0 ? lowest : from + 1, till + 1);
        }

        /// <summary>
        /// The sun and the moon at a local time: the Astronomical Almanac's low-precision
        /// formulas, the moon's altitude topocentric (parallax), refraction left out.
        /// </summary>
        private Sky sky(DateTime local)
        {
            double n = (local.ToUniversalTime() - J2000).TotalDays;
            double t = n / 36525;
            double eps = 23.439 - 0.0000004 * n;
            Sky k = new Sky();
            k.lst = 280.46061837 + 360.98564736629 * n + longitude;

            double g = 357.528 + 0.9856003 * n;
            double sunLambda = 280.460 + 0.9856474 * n + 1.915 * sin(g) + 0.020 * sin(2 * g);
            equatorial(sunLambda, 0, eps, out double sunRa, out double sunDec);
            k.sunAlt = altitude(hourAngle(k, sunRa), sunDec);

            double lambda = 218.32 + 481267.881 * t
                + 6.29 * sin(135.0 + 477198.87 * t) - 1.27 * sin(259.3 - 413335.36 * t)
                + 0.66 * sin(235.7 + 890534.22 * t) + 0.21 * sin(269.9 + 954397.74 * t)
                - 0.19 * sin(357.5 + 35999.05 * t) - 0.11 * sin(186.5 + 966404.03 * t);
            double beta = 5.13 * sin(93.3 + 483202.02 * t) + 0.28 * sin(228.2 + 960400.89 * t)
                - 0.28 * sin(318.3 + 6003.15 * t) - 0.17 * sin(217.6 - 407332.21 * t);
            double parallax = 0.9508 + 0.0518 * cos(135.0 + 477198.87 * t) + 0.0095 * cos(259.3 - 413335.36 * t)
                + 0.0078 * cos(235.7 + 890534.22 * t) + 0.0028 * cos(269.9 + 954397.74 * t);
            equatorial(lambda, beta, eps, out k.moonRa, out k.moonDec);
            double alt = altitude(hourAngle(k, k.moonRa), k.moonDec);
            k.moonAlt = alt - parallax * cos(alt);
            // Lit fraction from the elongation: (1 - cos elongation) / 2.
            k.illumination = 50 * (1 - cos(beta) * cos(lambda - sunLambda));
            return k;
        }

        private static void equatorial(double lambda, double beta, double eps, out double ra, out double dec)
        {
            ra = deg(Math.Atan2(sin(lambda) * cos(eps) - Math.Tan(rad(beta)) * sin(eps), cos(lambda)));
            dec = deg(Math.Asin(sin(beta) * cos(eps) + cos(beta) * sin(eps) * sin(lambda)));
        }

        /// <summary>
        /// Degrees west of the meridian, -180..180: below 0 the target is east of it.
        /// </summary>
        private static double hourAngle(Sky k, double ra)
        {
            double ha = (k.lst - ra) % 360;
            if (ha > 180)
                ha -= 360;
            if (ha <= -180)
                ha += 360;
            return ha;
        }

        private double altitude(double ha, double dec)
        {
            return deg(Math.Asin(sin(latitude) * sin(dec) + cos(latitude) * cos(dec) * cos(ha)));
        }

        private static double separation(double ra1, double dec1, double ra2, double dec2)
        {
            return deg(Math.Acos(Math.Min(1, sin(dec1) * sin(dec2) + cos(dec1) * cos(dec2) * cos(ra1 - ra2))));
        }

        private static double rad(double d) { return d * Math.PI / 180; }
        private static double deg(double r) { return r * 180 / Math.PI; }
        private static double sin(double d) { return Math.Sin(rad(d)); }
        private static double cos(double d) { return Math.Cos(rad(d)); }
    }
}
