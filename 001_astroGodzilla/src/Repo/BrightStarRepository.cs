using System;
using System.Globalization;
using ASCOM.Utilities;
using System.Data.SQLite;
using System.IO;
using System.Windows.Forms;

namespace astroGodzilla.Repo
{
    /// <summary>
    /// Owns the `bsc` star table: the constructor creates it if needed and loads it from the
    /// catalogue file on first use.
    /// </summary>
    public class BrightStarRepository
    {
        public BrightStarRepository()
        {
            // The table must exist before fillBsc counts its rows. Sqrt is also bound here to the
            // open connection, before findFocusStar can run its query.
            connectSqlite();
            fillBsc();
        }

        private void fillBsc()
        {
            try {
                using SQLiteCommand command = new SQLiteCommand("SELECT count(HR) c from bsc", Globals.db.conn);
                using SQLiteDataReader reader = command.ExecuteReader();
                if (reader.Read())
                {
                    // Any existing row skips the import; the import is one transaction, so an
                    // interrupted one leaves the table empty and it is loaded again.
                    if (Convert.ToInt32(reader["c"]) > 0)
                    {
                        return;
                    }
                }

            }
            catch (SQLiteException e) {
                sqlError(e.Message);
            }

            Globals.log(Globals.LOG_INFO, "BSC - База пустая, заполняю");

            int i = 0;
            using SQLiteTransaction transaction = Globals.db.conn.BeginTransaction();

            // Reads bsc5.dat from Globals.path. A missing file throws out of the constructor,
            // because only the count query is guarded.
            using (FileStream file = File.OpenRead(Globals.path + "bsc5.dat"))
            {
                using (StreamReader reader = new StreamReader(file))
                {
                    string line;

                    while ((line = reader.ReadLine()) != null)
                    {
                        // Only stored lines are counted. The check happens before the increment, so
                        // the first star is logged, then every thousandth star after it.
                        if (fillBscLine(line) && i++ % 1000 == 0)
                        {
                            Globals.log(Globals.LOG_DEBUG, "BSC заполнено записей: " + i);
                        }
                    }
                }

            }
            transaction.Commit();
            Globals.log(Globals.LOG_INFO, "BSC - заполнил базу, добавил звёзд: " + i);
        }

        /// <summary>
        /// Parses one fixed-width catalogue line and inserts it. Blank numeric fields are stored as
        /// 0. Numbers are read with dots, as the catalogue writes them, whatever the culture. Any
        /// error, including a line too short for Substring, is shown to the user and only that line
        /// is skipped; the result tells whether the line was stored.
        /// </summary>
        private bool fillBscLine(string line)
        {
            Util Util = new Util();

            try
            {
                SQLiteCommand command = new SQLiteCommand("INSERT INTO bsc (HR, Name, HD, SAO, ADS, VarID, RA, DEC, V, BV, UB, RI, SpType, pmRA, pmDEC) VALUES (@HR, @Name, @HD, @SAO, @ADS, @VarID, @RA, @DEC, @V, @BV, @UB, @RI, @SpType, @pmRA, @pmDEC)", Globals.db.conn);
                command.Parameters.Add("@HR", System.Data.DbType.Int32).Value = line.Substring(0, 4).Trim() == "" ? 0 : Convert.ToInt32(line.Substring(0, 4));
                command.Parameters.Add("@Name", System.Data.DbType.String).Value = line.Substring(4, 10).Trim();
                command.Parameters.Add("@HD", System.Data.DbType.Int32).Value = line.Substring(25, 6).Trim() == "" ? 0 : Convert.ToInt32(line.Substring(25, 6));
                command.Parameters.Add("@SAO", System.Data.DbType.Int32).Value = line.Substring(31, 6).Trim() == "" ? 0 : Convert.ToInt32(line.Substring(31, 6));
                command.Parameters.Add("@ADS", System.Data.DbType.String).Value = line.Substring(44, 5).Trim();
                command.Parameters.Add("@VarID", System.Data.DbType.String).Value = line.Substring(51, 9).Trim();
                // RA is assembled from hh, mm and ss.s columns into "hh:mm:ss.s" and stored in
                // degrees. Dec is built the same way from its sign-and-degrees, minutes and
                // seconds columns.
                command.Parameters.Add("@RA", System.Data.DbType.Double).Value = Util.HMSToDegrees(line.Substring(75, 2) + ":" + line.Substring(77, 2) + ":" + line.Substring(79, 4));
                command.Parameters.Add("@DEC", System.Data.DbType.Double).Value = Util.DMSToDegrees(line.Substring(83, 3) + ":" + line.Substring(86, 2) + ":" + line.Substring(88, 2));
                command.Parameters.Add("@V", System.Data.DbType.Double).Value = line.Substring(102, 5).Trim() == "" ? 0 : Convert.ToDouble(line.Substring(102, 5), CultureInfo.InvariantCulture);
                command.Parameters.Add("@BV", System.Data.DbType.Double).Value = line.Substring(109, 5).Trim() == "" ? 0 : Convert.ToDouble(line.Substring(109, 5), CultureInfo.InvariantCulture);
                command.Parameters.Add("@UB", System.Data.DbType.Double).Value = line.Substring(115, 5).Trim() == "" ? 0 : Convert.ToDouble(line.Substring(115, 5), CultureInfo.InvariantCulture);
                command.Parameters.Add("@RI", System.Data.DbType.Double).Value = line.Substring(121, 5).Trim() == "" ? 0 : Convert.ToDouble(line.Substring(121, 5), CultureInfo.InvariantCulture);
                command.Parameters.Add("@SpType", System.Data.DbType.String).Value = line.Substring(127, 20).Trim();
                command.Parameters.Add("@pmRA", System.Data.DbType.Double).Value = line.Substring(148, 6).Trim() == "" ? 0 : Convert.ToDouble(line.Substring(148, 6), CultureInfo.InvariantCulture);
                command.Parameters.Add("@pmDEC", System.Data.DbType.Double).Value = line.Substring(154, 6).Trim() == "" ? 0 : Convert.ToDouble(line.Substring(154, 6), CultureInfo.InvariantCulture);
                command.ExecuteNonQuery();
                return true;
            }
            catch (Exception e)
            {
                sqlError(e.Message);
                return false;
            }
        }

        private void connectSqlite()
        {
            try
            {
                // Makes sqrt() callable from SQL for the distance ranking in findFocusStar. The
                // connection is already open, so the function is bound to it directly.
                Globals.db.conn.BindFunction(new SQLiteFunctionAttribute("Sqrt", 1, FunctionType.Scalar), new Sqrt());
                SQLiteCommand command = new SQLiteCommand("CREATE TABLE IF NOT EXISTS `bsc` (`HR`	INTEGER PRIMARY KEY,`Name`	TEXT,`HD`	INTEGER,`SAO`	INTEGER,`ADS`	TEXT,`VarID`	INTEGER,`RA`	NUMERIC,`DEC`	NUMERIC,`V`	NUMERIC,`BV`	NUMERIC,`UB`	NUMERIC,`RI`	NUMERIC,`SpType`	TEXT,`pmRA`	NUMERIC,`pmDEC`	NUMERIC);", Globals.db.conn);
                command.ExecuteNonQuery();
            }
            catch (SQLiteException e)
            {
                sqlError(e.Message);
            }
            
        }

        private void sqlError(string msg)
        {
            MessageBox.Show("Ошибка использования SQLite: " + msg);
        }

        [SQLiteFunction(Name = "Sqrt", Arguments = 1, FuncType = FunctionType.Scalar)]
        class Sqrt : SQLiteFunction
        {
            public override object Invoke(object[] args)
            {
                // The argument is parsed from its text form, so any numeric SQLite type is
                // accepted.
                return Math.Sqrt(double.Parse(args[0].ToString()));
            }
        } 

        public Target findFocusStar(Target target, string filter)
        {
            try
            {
                // The narrowband filters H, O and S use magnitudeNarrow (default 5). Every other
                // filter uses magnitudeWide (default 6).
                double magnitude = filter == "H" || filter == "O" || filter == "S" ? Globals.tune.getInt32("focus", "magnitudeNarrow", 5) : Globals.tune.getInt32("focus", "magnitudeWide", 6);
                double hesteresis = Globals.tune.getInt32("focus", "magnitudeHesteresis", 1);

                Globals.log(Globals.LOG_DEBUG, "BSC: Целевая магнитуда фокус звезды: " + magnitude + "m");

                // Distance is a flat Euclidean measure in degrees of RA and Dec, the RA difference
                // taken the short way round 0/360 and shrunk by the cosine of the target's Dec.
                using SQLiteCommand command = new SQLiteCommand("SELECT *, " +
                    "sqrt(min(abs(@ra - ra), 360 - abs(@ra - ra)) * @cosDec * min(abs(@ra - ra), 360 - abs(@ra - ra)) * @cosDec + abs(@dec - dec) * abs(@dec - dec) ) range " +
                    "from bsc WHERE v between @minMagnitude and @maxMagnitude ORDER BY range LIMIT 1",
                    Globals.db.conn
                );
                command.Parameters.Add(new SQLiteParameter("@ra", target.getRa()));
                command.Parameters.Add(new SQLiteParameter("@dec", target.getDec()));
                command.Parameters.Add(new SQLiteParameter("@cosDec", Math.Cos(target.getDec() * Math.PI / 180)));
                // hesteresis is a double, so the halving is not integer division. With the
                // defaults 6 and 1, the window is 5.5 to 6.5.
                command.Parameters.Add(new SQLiteParameter("@minMagnitude", magnitude - hesteresis / 2));
                command.Parameters.Add(new SQLiteParameter("@maxMagnitude", magnitude + hesteresis / 2));
                using SQLiteDataReader reader = command.ExecuteReader();
                
                if (reader.Read()) {

                    Target newTarget = new Target();
                    newTarget.setRa(Convert.ToDouble(reader["RA"].ToString()));
                    newTarget.setDec(Convert.ToDouble(reader["DEC"].ToString()));

                    return newTarget;
                    
                }

                // If no star falls in the window, or if anything fails, the caller's own target is
                // returned unchanged.
                return target;
            }
            catch {
                return target;
            }
        }
    }
}
