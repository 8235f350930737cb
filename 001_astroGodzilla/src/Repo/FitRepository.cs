/*
 * Stores one row per captured image frame in the fit table and answers progress and summary
 * questions from it. Frame dates are written and read back as whole seconds counted from
 * 1970-01-01, by plain subtraction from the DateTime, so a stored date keeps whatever clock the
 * caller used. Rows are found either by rowid or by filename, and create, update and load share
 * the column layout that _load maps back to an entity. getTaskDone matches stored frames against a
 * task's recipes. getTodayStatus and getTotalStatus share one set of counting queries that differ
 * only in the date cutoff. SQLite errors are logged at debug level and turned into 0, null, -1 or
 * a partial result instead of being thrown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using astroGodzilla.Entity;
using System.Data.SQLite;

namespace astroGodzilla.Repo
{
    class FitRepository
    {
        public FitRepository()
        {

        }

        /// <summary>
        /// Inserts a new frame and returns its rowid, or 0 when SQLite reports an error. The id
        /// already on the entity is not used, so calling this for an existing frame adds a second
        /// row.
        /// </summary>
        public long create(astroGodzilla.Entity.fit fit)
        {
            try
            {
                SQLiteCommand command = Globals.db.conn.CreateCommand();
                command.CommandText = "INSERT INTO fit (filename, type, object, ra, dec, observer, telescope, filter, bin, exposure, date) VALUES (@filename, @type, @object, @ra, @dec, @observer, @telescope, @filter, @bin, @exposure, @date)";

                command.Parameters.Add(new SQLiteParameter("@filename", fit.filename));
                command.Parameters.Add(new SQLiteParameter("@type", fit.type));
                command.Parameters.Add(new SQLiteParameter("@object", fit.obj));
                command.Parameters.Add(new SQLiteParameter("@ra", fit.ra));
                command.Parameters.Add(new SQLiteParameter("@dec", fit.dec));
                command.Parameters.Add(new SQLiteParameter("@observer", fit.observer));
                command.Parameters.Add(new SQLiteParameter("@telescope", fit.telescope));
                command.Parameters.Add(new SQLiteParameter("@filter", fit.filter));
                command.Parameters.Add(new SQLiteParameter("@bin", fit.bin));
                command.Parameters.Add(new SQLiteParameter("@exposure", fit.exposure));
                // Stored as seconds since 1970-01-01, cast to int, with no time-zone conversion;
                // _load reverses this with AddSeconds. Example: 1970-01-02 00:00:30 becomes 86430.
                command.Parameters.Add(new SQLiteParameter("@date", (int)fit.date.Subtract(new DateTime(1970, 1, 1)).TotalSeconds));

                command.ExecuteNonQuery();

                // LastInsertRowId belongs to the shared connection, so it is this insert's id only
                // if nothing else inserts on that connection in between.
                return Globals.db.conn.LastInsertRowId;
            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Deletes by rowid; an id with no row changes nothing and raises no error.
        /// </summary>
        public void remove(long id)
        {
            try
            {
                SQLiteCommand command = Globals.db.conn.CreateCommand();
                command.CommandText = "DELETE FROM fit WHERE rowid = @id";
                command.Parameters.Add(new SQLiteParameter("@id", id));
                command.ExecuteNonQuery();
            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
            }
        }

        /// <summary>
        /// Deletes every row with this exact filename, so duplicates left by repeated create calls
        /// are all removed.
        /// </summary>
        public void remove(string filename)
        {
            try
            {
                SQLiteCommand command = Globals.db.conn.CreateCommand();
                command.CommandText = "DELETE FROM fit WHERE filename = @filename";
                command.Parameters.Add(new SQLiteParameter("@filename", filename));
                command.ExecuteNonQuery();
            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
            }
        }

        /// <summary>
        /// Empties the table but keeps the table itself.
        /// </summary>
        public void truncate() 
        {
            try
            {
                SQLiteCommand command = Globals.db.conn.CreateCommand();
                command.CommandText = "DELETE FROM fit";
                command.ExecuteNonQuery();
            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
            }
        }

        /// <summary>
        /// Chooses the key by id. A positive id updates that one row and may also rename its file.
        /// An id of 0 or less finds rows by filename and rewrites every row with that name. The id
        /// passed in is returned as it is, so the filename path returns that non-positive value, as
        /// the error path returns 0.
        /// </summary>
        public long update(astroGodzilla.Entity.fit fit)
        {
            try
            {

                SQLiteCommand command = Globals.db.conn.CreateCommand();

                if (fit.id > 0)
                {
                    command.CommandText = "UPDATE fit set filename = @filename, type = @type, object = @object, ra = @ra, dec = @dec, observer = @observer, telescope = @telescope, filter = @filter, bin = @bin, exposure = @exposure, date = @date where rowid = @id";
                    command.Parameters.Add(new SQLiteParameter("@id", fit.id));
                }
                else
                {
                    command.CommandText = "UPDATE fit set type = @type, object = @object, ra = @ra, dec = @dec, observer = @observer, telescope = @telescope, filter = @filter, bin = @bin, exposure = @exposure, date = @date where filename = @filename";
                }

                // @filename is bound in both branches: as a new value when matching by rowid, and
                // as the key otherwise.
                command.Parameters.Add(new SQLiteParameter("@filename", fit.filename));
                command.Parameters.Add(new SQLiteParameter("@type", fit.type));
                command.Parameters.Add(new SQLiteParameter("@object", fit.obj));
                command.Parameters.Add(new SQLiteParameter("@ra", fit.ra));
                command.Parameters.Add(new SQLiteParameter("@dec", fit.dec));
                command.Parameters.Add(new SQLiteParameter("@observer", fit.observer));
                command.Parameters.Add(new SQLiteParameter("@telescope", fit.telescope));
                command.Parameters.Add(new SQLiteParameter("@filter", fit.filter));
                command.Parameters.Add(new SQLiteParameter("@bin", fit.bin));
                command.Parameters.Add(new SQLiteParameter("@exposure", fit.exposure));
                command.Parameters.Add(new SQLiteParameter("@date", (int)fit.date.Subtract(new DateTime(1970, 1, 1)).TotalSeconds));

                command.ExecuteNonQuery();

                return fit.id;
            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Returns all frames. If SQLite fails partway through reading, the frames read so far are
        /// returned rather than an empty list.
        /// </summary>
        public List<astroGodzilla.Entity.fit> list()
        {
            List<astroGodzilla.Entity.fit> list = new List<astroGodzilla.Entity.fit>();

            try
            {
                // rowid is selected explicitly because _load reads it as the entity id.
                SQLiteCommand command = new SQLiteCommand("SELECT rowid, * FROM fit", Globals.db.conn);

                using SQLiteDataReader result = command.ExecuteReader();

                while (result.Read())
                {
                    list.Add(_load(result));
                }

                return list;

            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
            }

            return list;
        }

        /// <summary>
        /// Returns null both when no row has this rowid and when the query fails.
        /// </summary>
        public astroGodzilla.Entity.fit load(long id)
        {
            try
            {
                SQLiteCommand command = new SQLiteCommand("SELECT rowid, * FROM fit WHERE rowid = @id", Globals.db.conn);
                command.Parameters.Add(new SQLiteParameter("@id", id));
                using SQLiteDataReader result = command.ExecuteReader();

                if (!result.Read())
                {
                    return null;
                }

                return _load(result);

            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
            }

            return null;
        }

        /// <summary>
        /// Maps the reader's current row to an entity, so Read must already have succeeded. ra and
        /// dec come back as text, and bin and exposure as ints.
        /// </summary>
        private astroGodzilla.Entity.fit _load(SQLiteDataReader reader) {

            Entity.fit fit = new Entity.fit();
            fit.id = Convert.ToInt64(reader["rowid"]);
            fit.filename = reader["filename"].ToString();
            fit.type = reader["type"].ToString();
            fit.obj = reader["object"].ToString();
            fit.ra = reader["ra"].ToString();
            fit.dec = reader["dec"].ToString();
            fit.observer = reader["observer"].ToString();
            fit.telescope = reader["telescope"].ToString();
            fit.filter = reader["filter"].ToString();
            fit.bin = Convert.ToInt32(reader["bin"]);
            fit.exposure = Convert.ToInt32(reader["exposure"]);
            fit.date = new DateTime(1970, 1, 1).AddSeconds(Convert.ToInt32(reader["date"]));

            return fit;
        }

        /// <summary>
        /// Measures how much of a task's plan is already shot, in hours, or returns -1 when nothing
        /// matches or the query fails. Stored exposures are in seconds and recipe filter exposures
        /// in minutes, hence the * 60 in the comparison. Each matching row adds minutes times frame
        /// count. Example: a 5-minute filter matched by 24 frames of 300 s adds 120 minutes and
        /// yields 2.0.
        /// </summary>
        public float getTaskDone(Entity.task task) 
        {
            try
            {

                SQLiteCommand command = Globals.db.conn.CreateCommand();
                // The alias join turns each frame's filter label into its canonical name, and
                // labels mapped to an empty name drop out. The inner GROUP BY date keeps one row
                // per distinct timestamp, so frames with equal dates count once, and SQLite takes
                // exposure and bin from one frame of each such group. The outer query then counts
                // frames per filter, exposure and bin.
                command.CommandText = "select filter, exposure, bin, count(*) count from (" +
                    "select alias.name filter, exposure, bin from fit inner join alias on fit.filter = alias.alias where alias.name != '' and object = @object and type = @type group by date" +
                ") group by filter, exposure, bin";
                
                command.Parameters.Add(new SQLiteParameter("@object", task.obj));
                command.Parameters.Add(new SQLiteParameter("@type", Entity.fit.TYPE_LIGHT));

                using SQLiteDataReader result = command.ExecuteReader();

                int totalExposure = 0;
                while (result.Read())
                {
                    // A result row is added once for each matching filter in each recipe, so a
                    // filter repeated across recipes adds its frames again.
                    foreach (Entity.how how in task.how) {
                        foreach (Entity.filter filter in how.filters)
                        {
                            if (
                                filter.bin == Convert.ToInt32(result["bin"]) &&
                                filter.exposure * 60 == Convert.ToInt32(result["exposure"]) &&
                                filter.name == result["filter"].ToString()
                            ) {
                                totalExposure += filter.exposure * Convert.ToInt32(result["count"]);
                            }
                        }
                    }
                }

                // Zero matched time is reported as -1 rather than 0.
                return totalExposure == 0 ? -1 : totalExposure / 60f; 
            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
                return -1;
            }
        }

        /// <summary>
        /// Counts from the most recent noon, so a night that crosses midnight stays one day: at
        /// 09:00 the cutoff is yesterday 12:00, and at 15:00 it is today 12:00.
        /// </summary>
        public object getTodayStatus() 
        {
            DateTime endOfDay = new DateTime( DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day, 12, 0, 0 );
            if (DateTime.Now.Hour < 12)
            {
                endOfDay = endOfDay.AddDays(-1);
            }

            // Converted with the same plain subtraction as stored dates, so the cutoff and the
            // frame dates are compared in the same units.
            return getDateStatus( (int)endOfDay.Subtract(new DateTime(1970, 1, 1)).TotalSeconds );
        }

        public object getTotalStatus() 
        {
            // The default cutoff 0 keeps every frame whose stored date is above 0.
            return getDateStatus();
        }

        /// <summary>
        /// Returns a dictionary with "files", plus "objects" and "minutes" when there are frames,
        /// or the float -1 when SQLite fails, so callers must check the type. count(*) always gives
        /// one row, so "files" is present whenever the first query succeeds.
        /// </summary>
        private object getDateStatus( int date = 0 ) {

            Dictionary<string, int> result = new Dictionary<string, int>();
            try
            {

                SQLiteCommand command = Globals.db.conn.CreateCommand();
                command.CommandText = "select count(*) c from fit where date > @date";
                command.Parameters.Add(new SQLiteParameter("@date", date));

                SQLiteDataReader sqlResult = command.ExecuteReader();

                if (sqlResult.Read() && sqlResult.HasRows && sqlResult["c"] != DBNull.Value)
                {
                    result.Add("files", Convert.ToInt32(sqlResult["c"]));
                }

                if (result["files"] > 0)
                {
                    command = Globals.db.conn.CreateCommand();
                    command.CommandText = "select count(object) c from (select distinct object from fit where date > @date)";
                    command.Parameters.Add(new SQLiteParameter("@date", date));

                    // Each reader is closed before the next query is run on the shared connection.
                    sqlResult.Close();
                    sqlResult = command.ExecuteReader();

                    // count(object) skips NULL objects, so "objects" is left out when none of the
                    // matching frames has an object.
                    if (sqlResult.Read() && sqlResult.HasRows && sqlResult["c"] != DBNull.Value && Convert.ToInt32(sqlResult["c"]) != 0)
                    {
                        result.Add("objects", Convert.ToInt32(sqlResult["c"]));
                    }
                }

                if (result["files"] > 0)
                {

                    command = Globals.db.conn.CreateCommand();
                    command.CommandText = "select sum(exposure) sec from fit where date > @date";
                    command.Parameters.Add(new SQLiteParameter("@date", date));

                    sqlResult.Close();
                    sqlResult = command.ExecuteReader();

                    if (sqlResult.Read() && sqlResult.HasRows && sqlResult["sec"] != DBNull.Value)
                    {
                        // Seconds become whole minutes by integer division, so 3599 s gives 59.
                        // sum() yields NULL when every exposure is NULL, and the key is then left
                        // out.
                        result.Add("minutes", Convert.ToInt32(sqlResult["sec"]) / 60);
                    }
                }

                sqlResult.Close();
                return result;

            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
                return -1f;
            }
        }
    }
}
