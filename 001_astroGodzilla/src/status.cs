/*
 * Static helpers that turn the live state of the mount, the MaxIm camera and the PHD2 guider, all
 * held by Globals.god, into short display strings. Another helper places a guide-error marker
 * inside a picture box. Each helper reads the devices directly and catches every exception: the
 * text helpers answer "N/A", and the picture helper shows a red box with the marker hidden. A
 * device failure therefore never propagates to the caller.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using MaxIm;
using System.Data.SQLite;
using ASCOM;
using ASCOM.DriverAccess;
using ASCOM.Utilities;
using ASCOM.DeviceInterface;
using ASCOM.Astrometry;
using ASCOM.Astrometry.Transform;
using phd2simple;

namespace astroGodzilla
{
    static class Status
    {
        /// <summary>
        /// Guide error thresholds in the same units as dx and dy: up to 1 shows green, above 1 up
        /// to 2 shows yellow, and above 2 shows pink.
        /// </summary>
        private const int guideGreen = 1;
        private const int guideYellow = 2;

        /// <summary>
        /// Checks park first, then slewing, then tracking, so a parked mount reports parked
        /// whatever its other flags. The labels are Russian for parked, slewing, tracking and
        /// standing still.
        /// </summary>
        public static string
        getMountStatus()
        {
            try{
                if(Globals.god.telescope.AtPark)
                {
                    return "Припаркована";
                } else if(Globals.god.telescope.Slewing)
                {
                    return "Перенаводится";
                }else if(Globals.god.telescope.Tracking)
                {
                    return "Ведение";
                } else
                {
                    return "Стоит на месте";
                }
            }catch{
                return "N/A";
            }
        }

        public static string
        getMountAlt()
        {
            try{
                // Two decimals in the current culture, so the separator may be a comma.
                return Globals.god.telescope.Altitude.ToString("0.00");
            }catch{
                return "N/A";
            }
        }

        public static string
        getMountAz()
        {
            try{
                return Globals.god.telescope.Azimuth.ToString("0.00");
            }catch{
                return "N/A";
            }
        }

        public static string
        getMountPier()
        {
            try{
                // Any other side, such as unknown, gives "N/A".
                switch(Globals.god.telescope.SideOfPier)
                {
                    case ASCOM.DeviceInterface.PierSide.pierEast:
                        return "east";
                    case ASCOM.DeviceInterface.PierSide.pierWest:
                        return "west";
                    default:
                        return "N/A";
                }
            }catch{
                return "N/A";
            }
        }

        public static string
        getMountMeridian()
        {
            try{
                // Azimuth distance from 180 turned into time at 15 degrees per hour, in minutes.
                // Example: azimuth 165 gives 15*60/15 = 60 minutes, "01:00".
                // The minutes are rounded first, so 59.6 carries over into the hour as 01:00.
                double diff = Math.Round(Math.Abs((180 * 60) - Globals.god.telescope.Azimuth * 60) / 15);
                // The text is hours and minutes plus "до" (before) while the azimuth is below 180
                // and "после" (after) from 180 on, e.g. azimuth 210 gives 30*60/15 = 120 minutes,
                // "02:00 после".
                return String.Format("{0:D2}:{1:D2} ", Convert.ToInt32(Math.Floor(diff / 60)), Convert.ToInt32(diff % 60))
                    + (
                        (Globals.god.telescope.Azimuth < 180)
                        ? "до"
                        : "после"
                    );
            }catch{
                return "N/A";
            }
        }

        public static string
        getCcdStatus()
        {
            try{
                // Maps each MaxIm CameraStatusCode to a Russian label; codes not listed fall to
                // "N/A".
                switch(Globals.god.maxim.CameraStatus)
                {
                    case CameraStatusCode.csNoCamera:
                        return "Нет камеры";
                    case CameraStatusCode.csError:
                        return "Ошибка камеры";
                    case CameraStatusCode.csIdle:
                        return "Ожидает (idle)";
                    case CameraStatusCode.csExposing:
                        return "Снимает кадр";
                    case CameraStatusCode.csReading:
                        return "Читает";
                    case CameraStatusCode.csDownloading:
                        return "Скачивает";
                    case CameraStatusCode.csFlushing:
                        return "Чистит (flush)";
                    case CameraStatusCode.csWaiting:
                        return "Ожидает (delay)";
                    case CameraStatusCode.csExposingAutoDark:
                        return "Снимает автоДарк";
                    case CameraStatusCode.csExposingBias:
                        return "Снимает BIAS";
                    case CameraStatusCode.csExposingDark:
                        return "Снимает DARK";
                    case CameraStatusCode.csExposingFlat:
                        return "Снимает FLAT";
                    case CameraStatusCode.csFilterWheelMoving:
                        return "Ждёт поворота колеса";
                    default:
                        return "N/A";
                }
            }catch{
                return "N/A";
            }
        }

        public static string
        getGuideStatus()
        {
            try
            {
                // The guider's state string is wrapped in phdEventAppState so that its StateName
                // method supplies the display text.
                phdEventAppState state = new phdEventAppState
                {
                    State = Globals.god.phd.state
                };
                return state.StateName();
            }catch{
                return "N/A";
            }
        }

        public static string
        getGuideRange()
        {
            try
            {
                // The current guide offsets dx and dy, one decimal each, as "[x,y]".
                return "[" + Globals.god.phd.dx.ToString("0.0") + "," + Globals.god.phd.dy.ToString("0.0") + "]";
            }catch{
                return "N/A";
            }
        }

        /// <summary>
        /// For example, rmsX 8 over rmsN 2 gives sqrt(4) = 2.0 for the first value.
        /// </summary>
        public static string
        getGuideRms()
        {
            try
            {
                // RMS is the root of the summed squares over the sample count; with no samples the
                // sums are 0 and so is the RMS.
                return "[" + Math.Sqrt(Globals.god.phd.rmsX / Math.Max(Globals.god.phd.rmsN, 1)).ToString("0.0") + "," + Math.Sqrt(Globals.god.phd.rmsY / Math.Max(Globals.god.phd.rmsN, 1)).ToString("0.0") + "]";
            }catch{
                return "N/A";
            }
        }

        /// <summary>
        /// Centres the point on the picture centre, offset by the clamped error so that 5 units
        /// reach the picture edge. For example, picture Left 10, Width 100, point Width 20 and dx
        /// 2.5 give Left = 10 + 50 - 10 + 0.5*50 = 75. Positive dy moves the point down, as form
        /// coordinates grow downward.
        /// </summary>
        public static void
        guidePosition(
            RadioButton point,
            PictureBox picture)
        {
            try
            {
                double max = 5;
                // Offsets are clamped to -5..5, so the point stays inside the box.
                Double dx = Math.Max(-max, Math.Min(max, Globals.god.phd.dx));
                Double dy = Math.Max(-max, Math.Min(max, Globals.god.phd.dy));

                // The length of the clamped offset vector, e.g. dx 3 and dy 4 give 5, which is
                // above 2 and turns the box pink.
                Double rms = Math.Sqrt(dx * dx + dy * dy);
                // A lost lock overrides the colour scale: the box turns red and the point is
                // hidden.
                if (Globals.god.phd.state == "LostLock")
                {
                    picture.BackColor = Color.Red;
                    point.Visible = false;
                } else
                {
                    if (rms > guideYellow)
                    {
                        picture.BackColor = Color.LightPink;
                    }
                    else if (rms > guideGreen)
                    {
                        picture.BackColor = Color.LightYellow;
                    }
                    else
                    {
                        picture.BackColor = Color.LightGreen;
                    }
                    point.Visible = true;
                    point.Top = Convert.ToInt32(Math.Round(
                        Convert.ToDouble(picture.Top) + (Convert.ToDouble(picture.Height) / 2)
                        - Convert.ToDouble(point.Height) / 2
                        + (dy / max) * (Convert.ToDouble(picture.Height) / 2)
                    ));
                    point.Left = Convert.ToInt32(Math.Round(
                        Convert.ToDouble(picture.Left) + (Convert.ToDouble(picture.Width) / 2)
                        - Convert.ToDouble(point.Width) / 2
                        + (dx / max) * (Convert.ToDouble(picture.Width) / 2)
                    ));
                }
            }catch{
                // Any exception shows the same red box and hidden point as a lost lock.
                picture.BackColor = Color.Red;
                point.Visible = false;
            }
        }
    }
}
