/*
 * Loads a fixed-width star catalogue file into a local SQLite table once, then answers
 * nearest-star queries against it. The constructor opens the shared connection, registers the
 * custom sqrt function and creates the table. It then fills the table only when it has no rows,
 * inserting each parsed line inside one transaction. findFocusStar reuses the same open connection
 * to pick the star closest to a target within a filter-dependent magnitude window. Caught errors
 * are shown in message boxes, and progress is logged through the owning form.
 */
using ASCOM.Utilities;
using System;
using System.Data;
using System.Data.SQLite;
using System.Globalization;
using System.IO;
using System.Windows.Forms;

namespace astroGodzilla
{
    public class Bsc
    {
        MainForm form;
        /// <summary>
        /// Opened once in connectSqlite and shared by every command in the class; no command opens
        /// a connection of its own.
        /// </summary>
        public SQLiteConnection conn = new SQLiteConnection("Data Source=C:\\ASTRO\\Godzilla\\astroGodzilla.db; Version=3;");

        /// <summary>
        /// Order matters: connectSqlite must run first so that fillBsc finds an open connection and
        /// an existing table.
        /// </summary>
        public Bsc(MainForm _form)
        {
            form = _form;
            connectSqlite();
            fillBsc();
        }

        private void fillBsc()
        {
            try
            {
                using SQLiteCommand cmd = new SQLiteCommand("SELECT count(HR) c from bsc", conn);
                using SQLiteDataReader rdr = cmd.ExecuteReader();
                if (rdr.Read())
                {
                    // Any existing row means the table counts as filled; the load is one
                    // transaction, so one interrupted partway leaves it empty for the next run.
                    if (Convert.ToInt32(rdr["c"]) > 0)
                    {
                        return;
                    }
                }
            }
            catch (SQLiteException ex)
            {
                // If the count query itself fails, the error is shown and loading still goes ahead
                // as though the table were empty.
                sqlError(ex.Message);
            }
            form.log(0, "BSC - База пустая, заполняю");
            int count = 0;
            using SQLiteTransaction transaction = conn.BeginTransaction();
            using (FileStream fs = File.OpenRead("C:\\ASTRO\\Godzilla\\bsc5.dat"))
            {
                using (StreamReader reader = new StreamReader(fs))
                {
                    string line;
                    while ((line = reader.ReadLine()) != null)
                    {
                        if (!fillBscLine(line)) continue;
                        count+=1;
                        // Only successful inserts are counted, so the progress message appears at
                        // 1000, 2000 and so on real rows.
                        if (count % 1000 == 0)
                        {
                            form.log(1, "BSC заполнено записей: " + count);
                        }
                    }
                }
            }
            transaction.Commit();
            form.log(0, "BSC - заполнил базу, добавил звёзд: " + count);
        }

        /// <summary>
        /// Slices one fixed-width record by character position. Blank numeric fields become 0
        /// rather than NULL, and text fields are trimmed. Returns false on any failure, so the
        /// caller skips that line.
        /// </summary>
        private bool fillBscLine(string line)
        {
            Util util = new Util();
            try
            {
                SQLiteCommand cmd = new SQLiteCommand("INSERT INTO bsc (HR, Name, HD, SAO, ADS, VarID, RA, DEC, V, BV, UB, RI, SpType, pmRA, pmDEC) VALUES (@HR, @Name, @HD, @SAO, @ADS, @VarID, @RA, @DEC, @V, @BV, @UB, @RI, @SpType, @pmRA, @pmDEC)", conn);
                // HR is the INTEGER PRIMARY KEY. A second record with the same HR, including two
                // blank ones that both map to 0, fails the insert and is skipped.
                cmd.Parameters.Add("@HR", DbType.Int32).Value = line.Substring(0, 4).Trim()==""?0:Convert.ToInt32(line.Substring(0,4));
                cmd.Parameters.Add("@Name", DbType.String).Value = line.Substring(4, 10).Trim();
                cmd.Parameters.Add("@HD", DbType.Int32).Value = line.Substring(25, 6).Trim() == "" ? 0 : Convert.ToInt32(line.Substring(25, 6));
                cmd.Parameters.Add("@SAO", DbType.Int32).Value = line.Substring(31, 6).Trim() == "" ? 0 : Convert.ToInt32(line.Substring(31, 6));
                cmd.Parameters.Add("@ADS", DbType.String).Value = line.Substring(44, 5).Trim();
                cmd.Parameters.Add("@VarID", DbType.String).Value = line.Substring(51, 9).Trim();
                // RA is rebuilt as an hh:mm:ss.s string from three adjacent slices and converted
                // to degrees. Dec is built the same way from its degrees, minutes and seconds
                // slices.
                cmd.Parameters.Add("@RA", DbType.Double).Value = util.HMSToDegrees(line.Substring(75, 2) + ":" + line.Substring(77, 2) + ":" + line.Substring(79, 4));
                cmd.Parameters.Add("@DEC", DbType.Double).Value = util.DMSToDegrees(line.Substring(83, 3) + ":" + line.Substring(86, 2) + ":" + line.Substring(88, 2));
                // A blank V magnitude becomes 0, which puts the star outside both magnitude
                // windows that findFocusStar searches.
                cmd.Parameters.Add("@V", DbType.Double).Value = line.Substring(102, 5).Trim() == "" ? 0 : Convert.ToDouble(line.Substring(102, 5), CultureInfo.InvariantCulture);
                cmd.Parameters.Add("@BV", DbType.Double).Value = line.Substring(109, 5).Trim() == "" ? 0 : Convert.ToDouble(line.Substring(109, 5), CultureInfo.InvariantCulture);
                cmd.Parameters.Add("@UB", DbType.Double).Value = line.Substring(115, 5).Trim() == "" ? 0 : Convert.ToDouble(line.Substring(115, 5), CultureInfo.InvariantCulture);
                cmd.Parameters.Add("@RI", DbType.Double).Value = line.Substring(121, 5).Trim() == "" ? 0 : Convert.ToDouble(line.Substring(121, 5), CultureInfo.InvariantCulture);
                cmd.Parameters.Add("@SpType", DbType.String).Value = line.Substring(127, 20).Trim();
                cmd.Parameters.Add("@pmRA", DbType.Double).Value = line.Substring(148, 6).Trim() == "" ? 0 : Convert.ToDouble(line.Substring(148, 6), CultureInfo.InvariantCulture);
                cmd.Parameters.Add("@pmDEC", DbType.Double).Value = line.Substring(154, 6).Trim() == "" ? 0 : Convert.ToDouble(line.Substring(154, 6), CultureInfo.InvariantCulture);
                cmd.ExecuteNonQuery();
                return true;
            }
            catch (Exception ex)
            {
                // Any failure, such as a short line throwing in Substring or a parse error, pops
                // up a message box for that line only and loading continues without counting it.
                sqlError(ex.Message);
                return false;
            }
        }

        private void connectSqlite()
        {
            try
            {
                // Must be registered before the connection opens, which binds it, because the
                // findFocusStar query calls sqrt.
                SQLiteFunction.RegisterFunction(typeof(Sqrt));
                conn.Open();
                // IF NOT EXISTS lets this run on every start without touching an existing table or
                // its rows.
                SQLiteCommand cmd = new SQLiteCommand("CREATE TABLE IF NOT EXISTS `bsc` (`HR`	INTEGER PRIMARY KEY,`Name`	TEXT,`HD`	INTEGER,`SAO`	INTEGER,`ADS`	TEXT,`VarID`	INTEGER,`RA`	NUMERIC,`DEC`	NUMERIC,`V`	NUMERIC,`BV`	NUMERIC,`UB`	NUMERIC,`RI`	NUMERIC,`SpType`	TEXT,`pmRA`	NUMERIC,`pmDEC`	NUMERIC);", conn);
                cmd.ExecuteNonQuery();
            }
            catch (SQLiteException ex)
            {
                sqlError(ex.Message);
            }
        }

        /// <summary>
        /// RegisterFunction reads this attribute to get the SQL name and the argument count.
        /// </summary>
        [SQLiteFunction(Name = "Sqrt", Arguments = 1, FuncType = FunctionType.Scalar)]
        private class Sqrt : SQLiteFunction
        {
            public override object Invoke(object[] args)
            {
                // The argument arrives as an object and is turned into a double through its string
                // form.
                return Math.Sqrt(double.Parse(args[0].ToString()));
            }
        }

        /// <summary>
        /// Handles every caught SQLite and insert error with a modal box, so a file with many bad
        /// lines produces one box per line.
        /// </summary>
        private void sqlError(string msg)
        {
            MessageBox.Show("Ошибка использования SQLite: " + msg);
        }

        /// <summary>
        /// Returns a new Target that carries only the found star's RA and Dec. When no star matches
        /// or anything throws, it returns the very target that was passed in.
        /// </summary>
        public Target findFocusStar(Target target, string filter)
        {
            try
            {
                // H, O and S filters aim for magnitude 5 and all others for 6. With epsilon 1, the
                // window is 4.5 to 5.5 or 5.5 to 6.5.
                double magnitude = (filter == "H" || filter == "O" || filter == "S") ? 5 : 6;
                double epsilon = 1d;
                form.log(1, "BSC: Целевая магнитуда фокус звезды: " + magnitude + "m");
                // The distance treats RA and Dec as flat coordinates in degrees, the RA difference
                // taken the short way round 0/360 and shrunk by the cosine of the target's Dec.
                // Sqrt here is the custom function registered in connectSqlite, so this query
                // fails if that registration is skipped.
                using SQLiteCommand cmd = new SQLiteCommand("SELECT *, sqrt(min(abs(@ra - ra), 360 - abs(@ra - ra)) * @cosDec * min(abs(@ra - ra), 360 - abs(@ra - ra)) * @cosDec + abs(@dec - dec) * abs(@dec - dec) ) range from bsc WHERE v between @vmin and @vmax ORDER BY range LIMIT 1", conn);
                cmd.Parameters.AddWithValue("@ra", target.getRa());
                cmd.Parameters.AddWithValue("@dec", target.getDec());
                // Example: for a target at RA 359 and a star at RA 1, the absolute difference is
                // 358 and the other way round is 2, so 2 is used. At Dec 60 the cosine is 0.5,
                // making the RA term 1, and with equal Dec the range is 1 degree.
                cmd.Parameters.AddWithValue("@cosDec", Math.Cos(target.getDec() * Math.PI / 180));
                cmd.Parameters.AddWithValue("@vmin", magnitude - epsilon / 2);
                cmd.Parameters.AddWithValue("@vmax", magnitude + epsilon / 2);
                using SQLiteDataReader rdr = cmd.ExecuteReader();
                // ORDER BY range LIMIT 1 yields at most one row, the nearest star inside the
                // magnitude window.
                if (rdr.Read())
                {
                    Target newTarget = new Target();
                    newTarget.setRa(Convert.ToDouble(rdr["RA"].ToString()));
                    newTarget.setDec(Convert.ToDouble(rdr["DEC"].ToString()));
                    return newTarget;
                }
                return target;
            }
            catch
            {
                return target;
            }
        }
    }
}
