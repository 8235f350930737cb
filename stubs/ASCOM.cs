// Stand-in for the ASCOM Platform (ASCOM.DriverAccess, ASCOM.Utilities, ASCOM.Astrometry,
// ASCOM.DeviceInterface) and the telescope mount it drives, which these machines lack.
// Only the members the program calls: a simulated German equatorial mount whose slews take a few
// seconds of wall clock, sexagesimal parsing, and J2000 -> now precession (IAU 1976).
using System;
using System.Globalization;
using System.Text.RegularExpressions;

namespace ASCOM.DeviceInterface
{
    public enum PierSide
    {
        pierUnknown = -1,
        pierEast = 0,
        pierWest = 1,
    }
}

namespace ASCOM.Utilities
{
    public class Util
    {
        /// <summary>"hh:mm:ss.s", "hh mm.m", "12h30m", "-05:30:00"... to degrees (hours x 15).</summary>
        public double HMSToDegrees(string hms)
        {
            return DMSToDegrees(hms) * 15.0;
        }

        /// <summary>"dd:mm:ss.s", "+41 16", "-05 23"...: any non-digit characters delimit the fields.</summary>
        public double DMSToDegrees(string dms)
        {
            string s = dms.Trim();
            double sign = s.StartsWith("-") ? -1 : 1;
            double value = 0, unit = 1;
            foreach (string field in Regex.Split(s, "[^0-9.]+"))
            {
                if (field == "") continue;
                value += double.Parse(field, CultureInfo.InvariantCulture) * unit;
                unit /= 60;
            }
            return sign * value;
        }
    }
}

namespace ASCOM.Astrometry.Transform
{
    public class Transform
    {
        private double ra2000, dec2000;

        public double SiteElevation { get; set; }
        public double SiteLatitude { get; set; }
        public double SiteLongitude { get; set; }
        public double SiteTemperature { get; set; }

        public void SetJ2000(double ra, double dec)
        {
            ra2000 = ra;
            dec2000 = dec;
        }

        /// <summary>Right ascension of date, hours (precession only).</summary>
        public double RATopocentric => Precess(out _);

        /// <summary>Declination of date, degrees (precession only).</summary>
        public double DECTopocentric
        {
            get
            {
                Precess(out double dec);
                return dec;
            }
        }

        // Rigorous precession with the IAU 1976 angles zeta, z, theta from J2000.0 to now.
        private double Precess(out double dec)
        {
            double t = (Sky.JulianDate(DateTime.UtcNow) - 2451545.0) / 36525.0;
            double arcsec = Math.PI / 180 / 3600;
            double zeta = (2306.2181 * t + 0.30188 * t * t + 0.017998 * t * t * t) * arcsec;
            double z = (2306.2181 * t + 1.09468 * t * t + 0.018203 * t * t * t) * arcsec;
            double theta = (2004.3109 * t - 0.42665 * t * t - 0.041833 * t * t * t) * arcsec;
            double a0 = ra2000 * 15 * Sky.Rad, d0 = dec2000 * Sky.Rad;
            double a = Math.Cos(d0) * Math.Sin(a0 + zeta);
            double b = Math.Cos(theta) * Math.Cos(d0) * Math.Cos(a0 + zeta) - Math.Sin(theta) * Math.Sin(d0);
            double c = Math.Sin(theta) * Math.Cos(d0) * Math.Cos(a0 + zeta) + Math.Cos(theta) * Math.Sin(d0);
            dec = Math.Asin(c) / Sky.Rad;
            return Sky.Hours((Math.Atan2(a, b) + z) / Sky.Rad / 15);
        }
    }

    internal static class Sky
    {
        public const double Rad = Math.PI / 180;

        public static double JulianDate(DateTime utc)
        {
            return 2440587.5 + (utc - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalDays;
        }

        /// <summary>Local sidereal time, hours: GMST (USNO formula) plus east longitude.</summary>
        public static double Lst(DateTime utc, double longitude)
        {
            return Hours(18.697374558 + 24.06570982441908 * (JulianDate(utc) - 2451545.0) + longitude / 15);
        }

        /// <summary>Hours into [0, 24).</summary>
        public static double Hours(double h)
        {
            h %= 24;
            return h < 0 ? h + 24 : h;
        }

        /// <summary>Hours into [-12, 12).</summary>
        public static double SignedHours(double h)
        {
            return Hours(h + 12) - 12;
        }
    }
}

namespace ASCOM.DriverAccess
{
    using ASCOM.Astrometry.Transform;
    using ASCOM.DeviceInterface;

    /// <summary>
    /// A simulated German equatorial mount. Its position is held as (a, dec) where a is the right
    /// ascension while tracking and the hour angle while not (so an idle mount stays fixed in hour
    /// angle and its RA drifts). A slew moves linearly from one position to another over 3-8 s of
    /// wall clock, depending on the distance.
    /// </summary>
    public class Telescope
    {
        private bool tracking;
        private bool park = true;
        private double fromA, fromDec, toA, toDec;
        private DateTime slewStart, slewEnd;

        /// <summary>Any driver id gives the simulator; it starts parked.</summary>
        public Telescope(string driverId)
        {
            toA = ParkHourAngle;
            toDec = ParkDec;
        }

        public bool Connected { get; set; }
        public double SiteLatitude { get; set; } = 55.75;
        public double SiteLongitude { get; set; } = 37.6;
        public double SiteElevation { get; set; } = 200;

        // Park: counterweight down, pointing at the visible celestial pole.
        private const double ParkHourAngle = 6;
        private double ParkDec => SiteLatitude >= 0 ? 90 : -90;

        public bool Slewing => DateTime.UtcNow < slewEnd;

        /// <summary>True once the slew Park started has ended.</summary>
        public bool AtPark => park && !Slewing;

        public void Park()
        {
            Tracking = false;
            StartSlew(ParkHourAngle, ParkDec);
            park = true;
        }

        public void Unpark()
        {
            park = false;
        }

        public bool Tracking
        {
            get => tracking;
            set
            {
                if (value == tracking) return;
                // Switch the frame: RA = LST - HA and HA = LST - RA, the same map both ways.
                double lst = Lst();
                fromA = lst - fromA;
                toA = lst - toA;
                tracking = value;
            }
        }

        public void SlewToCoordinatesAsync(double rightAscension, double declination)
        {
            if (park) throw new InvalidOperationException("The mount is parked");
            if (!tracking) throw new InvalidOperationException("Tracking is off");
            StartSlew(rightAscension, declination);
        }

        public void SyncToCoordinates(double rightAscension, double declination)
        {
            fromA = toA = tracking ? rightAscension : Lst() - rightAscension;
            fromDec = toDec = declination;
            slewEnd = DateTime.MinValue;
        }

        public double RightAscension => Sky.Hours(tracking ? A() : Lst() - A());

        public double Declination => Dec();

        private double HourAngle => Sky.SignedHours(Lst() - RightAscension);

        public double Altitude
        {
            get
            {
                double h = HourAngle * 15 * Sky.Rad, d = Declination * Sky.Rad, phi = SiteLatitude * Sky.Rad;
                return Math.Asin(Math.Sin(phi) * Math.Sin(d) + Math.Cos(phi) * Math.Cos(d) * Math.Cos(h)) / Sky.Rad;
            }
        }

        /// <summary>Degrees from north through east.</summary>
        public double Azimuth
        {
            get
            {
                double h = HourAngle * 15 * Sky.Rad, d = Declination * Sky.Rad, phi = SiteLatitude * Sky.Rad;
                double az = Math.Atan2(-Math.Cos(d) * Math.Sin(h),
                    Math.Sin(d) * Math.Cos(phi) - Math.Cos(d) * Math.Sin(phi) * Math.Cos(h)) / Sky.Rad;
                return (az + 360) % 360;
            }
        }

        /// <summary>Pointing west of the meridian (hour angle positive) the tube is on the east side.</summary>
        public PierSide SideOfPier => HourAngle >= 0 ? PierSide.pierEast : PierSide.pierWest;

        private double Lst() => Sky.Lst(DateTime.UtcNow, SiteLongitude);

        private double Progress()
        {
            DateTime now = DateTime.UtcNow;
            return now >= slewEnd ? 1 : (now - slewStart).TotalSeconds / (slewEnd - slewStart).TotalSeconds;
        }

        // a (RA or HA, hours) along the shorter way round.
        private double A() => fromA + Sky.SignedHours(toA - fromA) * Progress();

        private double Dec() => fromDec + (toDec - fromDec) * Progress();

        private void StartSlew(double a, double dec)
        {
            fromA = A();
            fromDec = Dec();
            toA = a;
            toDec = dec;
            // Great-circle distance (0-180 degrees) sets the duration: 3 s plus up to 5 s.
            double d1 = fromDec * Sky.Rad, d2 = dec * Sky.Rad, da = (a - fromA) * 15 * Sky.Rad;
            double cos = Math.Sin(d1) * Math.Sin(d2) + Math.Cos(d1) * Math.Cos(d2) * Math.Cos(da);
            double distance = Math.Acos(Math.Max(-1, Math.Min(1, cos))) / Sky.Rad;
            slewStart = DateTime.UtcNow;
            slewEnd = slewStart.AddSeconds(3 + distance / 180 * 5);
        }
    }
}
