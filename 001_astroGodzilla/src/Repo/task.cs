/*
 * Stores planning tasks in the SQLite table "task" through the shared connection Globals.db.conn,
 * using SQLite's rowid as the task id. create and update bind the same fourteen columns from an
 * entity, writing the how list as the id string that getHowIds builds. list and load read rows
 * back through _load, which resolves each how id with HowRepository and asks FitRepository for the
 * task's done figure, so each row read issues further queries. Write failures are logged at debug
 * level; create and update then return 0, while the two remove overloads differ in whether the
 * error reaches the caller.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using MaxIm;
using System.Data.SQLite;

using ASCOM;
using ASCOM.DriverAccess;
using ASCOM.Utilities;
using ASCOM.DeviceInterface;
using ASCOM.Astrometry;
using ASCOM.Astrometry.Transform;
using phd2simple;

namespace astroGodzilla.Repo
{
    class task
    {
        public task()
        { }

        /// <summary>
        /// Returns the new rowid, or 0 when SQLite throws. Only SQLiteException is caught, so other
        /// exceptions from reading the entity propagate.
        /// </summary>
        public long
        create(
            astroGodzilla.Entity.task task)
        {
            try
            {
                SQLiteCommand cmd = Globals.db.conn.CreateCommand();
                cmd.CommandText =
                    "INSERT INTO task (priority, object, ra, dec, how, moon_degree, moon_phase_min, moon_phase_max, when_above, when_culm, when_culm_type, hours, note, moon) "+
                    "VALUES (@priority, @object, @ra, @dec, @how, @moon_degree, @moon_phase_min, @moon_phase_max, @when_above, @when_culm, @when_culm_type, @hours, @note, @moon)";

                cmd.Parameters.Add(new SQLiteParameter("@priority", task.priority));
                cmd.Parameters.Add(new SQLiteParameter("@object", task.obj));
                cmd.Parameters.Add(new SQLiteParameter("@ra", task.ra));
                cmd.Parameters.Add(new SQLiteParameter("@dec", task.dec));
                // The how list is bound as the string getHowIds builds; _load reads it back by
                // splitting on commas.
                cmd.Parameters.Add(new SQLiteParameter("@how", task.getHowIds()));
                cmd.Parameters.Add(new SQLiteParameter("@moon_degree", task.moonDegree));
                cmd.Parameters.Add(new SQLiteParameter("@moon_phase_min", task.moonFrom));
                cmd.Parameters.Add(new SQLiteParameter("@moon_phase_max", task.moonTill));
                cmd.Parameters.Add(new SQLiteParameter("@when_above", task.whenDegree));
                cmd.Parameters.Add(new SQLiteParameter("@when_culm", task.whenCulmHour));
                cmd.Parameters.Add(new SQLiteParameter("@when_culm_type", task.whenCulmDirection));
                cmd.Parameters.Add(new SQLiteParameter("@hours", task.hours));
                cmd.Parameters.Add(new SQLiteParameter("@note", task.note));
                cmd.Parameters.Add(new SQLiteParameter("@moon", task.moon));

                cmd.ExecuteNonQuery();

                // LastInsertRowId belongs to the connection, so it gives the rowid of the latest
                // insert made on Globals.db.conn.
                return Globals.db.conn.LastInsertRowId;
            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
                return 0;
            }
        }


        /// <summary>
        /// Deletes by the entity's id; SQLite errors are logged and swallowed, unlike in the long
        /// overload below.
        /// </summary>
        public void
        remove(
            astroGodzilla.Entity.task task)
        {
            try
            {
                SQLiteCommand cmd = Globals.db.conn.CreateCommand();
                cmd.CommandText =
                    "DELETE FROM task WHERE rowid = @id";

                cmd.Parameters.Add(new SQLiteParameter("@id", task.id));

                cmd.ExecuteNonQuery();
            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
            }
        }

        public void
        remove(
            long id)
        {
            try
            {
                SQLiteCommand cmd = Globals.db.conn.CreateCommand();
                cmd.CommandText =
                    "DELETE FROM task WHERE rowid = @id";

                cmd.Parameters.Add(new SQLiteParameter("@id", id));

                // A rowid that matches no row deletes nothing and raises no error.
                cmd.ExecuteNonQuery();
            }
            catch (SQLiteException e)
            {
                // Logged and passed on, so the caller does not report the task as removed.
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Returns task.id whether or not a row with that rowid exists, since the affected-row
        /// count is ignored. It returns 0 only when SQLite throws.
        /// </summary>
        public long
        update(
            astroGodzilla.Entity.task task)
        {
            try
            {
                SQLiteCommand cmd = Globals.db.conn.CreateCommand();
                cmd.CommandText =
                    "UPDATE task set priority = @priority, object = @object, ra = @ra, dec = @dec, how = @how, moon_degree = @moon_degree, moon_phase_min = @moon_phase_min, moon_phase_max = @moon_phase_max, when_above = @when_above, when_culm = @when_culm, when_culm_type = @when_culm_type, hours = @hours, note = @note, moon = @moon where rowid = @id";

                cmd.Parameters.Add(new SQLiteParameter("@priority", task.priority));
                cmd.Parameters.Add(new SQLiteParameter("@object", task.obj));
                cmd.Parameters.Add(new SQLiteParameter("@ra", task.ra));
                cmd.Parameters.Add(new SQLiteParameter("@dec", task.dec));
                cmd.Parameters.Add(new SQLiteParameter("@how", task.getHowIds()));
                cmd.Parameters.Add(new SQLiteParameter("@moon_degree", task.moonDegree));
                cmd.Parameters.Add(new SQLiteParameter("@moon_phase_min", task.moonFrom));
                cmd.Parameters.Add(new SQLiteParameter("@moon_phase_max", task.moonTill));
                cmd.Parameters.Add(new SQLiteParameter("@when_above", task.whenDegree));
                cmd.Parameters.Add(new SQLiteParameter("@when_culm", task.whenCulmHour));
                cmd.Parameters.Add(new SQLiteParameter("@when_culm_type", task.whenCulmDirection));
                cmd.Parameters.Add(new SQLiteParameter("@hours", task.hours));
                cmd.Parameters.Add(new SQLiteParameter("@note", task.note));
                cmd.Parameters.Add(new SQLiteParameter("@moon", task.moon));
                cmd.Parameters.Add(new SQLiteParameter("@id", task.id));

                cmd.ExecuteNonQuery();

                return task.id;
            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Rows come back by priority, highest first, each read in "list" mode so note is left
        /// unread. The using declarations dispose the reader and the command when the method
        /// returns.
        /// </summary>
        public List<astroGodzilla.Entity.task>
        list()
        {
            List<astroGodzilla.Entity.task> tasks = new List<astroGodzilla.Entity.task>();
            using SQLiteCommand cmd = new SQLiteCommand("SELECT rowid, * FROM task ORDER BY priority DESC;",
                Globals.db.conn);
            using SQLiteDataReader records = cmd.ExecuteReader();
            while(records.Read())
            {
                tasks.Add(_load(records, mode: "list"));
            }

            return tasks;
        }

        public astroGodzilla.Entity.task
        load(
            long id)
        {
            using SQLiteCommand cmd = new SQLiteCommand("SELECT rowid, * FROM task WHERE rowid = @id;",
                Globals.db.conn);
            cmd.Parameters.Add(new SQLiteParameter("@id", id));
            using SQLiteDataReader record = cmd.ExecuteReader();
            // No row for the id yields null, which the REST handler serializes as JSON null.
            if(!record.Read())
            {
                return null;
            }

            return _load(record);
        }

        /// <summary>
        /// Mode "load" reads every column, and any other mode skips note. Text columns use
        /// ToString, so a NULL reads as an empty string, while a NULL numeric column makes Convert
        /// throw InvalidCastException.
        /// </summary>
        private astroGodzilla.Entity.task
        _load(
            SQLiteDataReader record,
            string mode = "load")
        {
            astroGodzilla.Repo.HowRepository howRepo = new Repo.HowRepository();

            astroGodzilla.Entity.task task = new Entity.task();
            // Convert.ToInt16 throws OverflowException for values outside -32768..32767, so the
            // numeric columns must stay in that range; the id is read whole.
            task.id = Convert.ToInt64(record["rowid"]);
            task.priority = Convert.ToInt16(record["priority"]);
            task.obj = record["object"].ToString();
            task.ra = record["ra"].ToString();
            task.dec = record["dec"].ToString();
            task.moon = record["moon"].ToString();
            task.moonDegree = Convert.ToInt16(record["moon_degree"]);
            task.moonFrom = Convert.ToInt16(record["moon_phase_min"]);
            task.moonTill = Convert.ToInt16(record["moon_phase_max"]);
            task.whenDegree = Convert.ToInt16(record["when_above"]);
            task.whenCulmHour = Convert.ToInt16(record["when_culm"]);
            task.whenCulmDirection = record["when_culm_type"].ToString();
            task.hours = Convert.ToInt16(record["hours"]);
            if(mode != "list")
            {
                task.note = record["note"].ToString();
            }
            // For example, "3,7" loads hows 3 and 7 in that order. An empty column or a trailing
            // comma leaves empty pieces, which are skipped, while a non-numeric piece makes
            // Convert.ToInt32 throw FormatException.
            string[] hows = record["how"].ToString().Split(',');
            foreach(string idHow in hows)
            {
                if(idHow == "")
                {
                    continue;
                }

                task.how.Add(howRepo.load(Convert.ToInt32(idHow)));
            }

            FitRepository fitRepo = new FitRepository();
            // done is whatever FitRepository.getTaskDone computes for this task.
            task.done = fitRepo.getTaskDone(task);

            return task;
        }
    }
}
