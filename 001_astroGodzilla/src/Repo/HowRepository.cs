/*
 * Persists observing recipes in the how table: a name, a twilight flag and a list of filters that
 * the entity itself turns into one text column and back. Rows are keyed by rowid, which _load
 * copies into the entity's id so that update can find the row again. create and update log SQLite
 * errors and return 0, remove logs them and rethrows, and list and load let them propagate
 * unlogged.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace astroGodzilla.Repo
{
    class HowRepository
    {

        public HowRepository()
        {

        }

        /// <summary>
        /// Returns the new rowid, or 0 on failure; twilight is stored as 1 or 0.
        /// </summary>
        public long create(astroGodzilla.Entity.how how)
        {
            try
            {
                SQLiteCommand command = Globals.db.conn.CreateCommand();
                command.CommandText = "INSERT INTO how (name, twilight, filters) VALUES (@name, @twilight, @filters)";

                command.Parameters.Add(new SQLiteParameter("@name", how.name));
                command.Parameters.Add(new SQLiteParameter("@twilight", how.twilight ? 1 : 0));
                // The filter list is stored as the single string from getStringFromFilters, and
                // _load rebuilds it with getFiltersFromString, so those two must stay in step.
                command.Parameters.Add(new SQLiteParameter("@filters", how.getStringFromFilters()));

                command.ExecuteNonQuery();

                return Globals.db.conn.LastInsertRowId;
            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
                return 0;
            }
        }

        public void remove(long id)
        {
            try
            {
                SQLiteCommand command = Globals.db.conn.CreateCommand();

                command.CommandText = "DELETE FROM how WHERE rowid = @id";
                command.Parameters.Add(new SQLiteParameter("@id", id));

                command.ExecuteNonQuery();
            }
            catch (SQLiteException e)
            {
                // Logged and passed on, so the caller does not report the recipe as removed.
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
                throw;
            }
        }

        /// <summary>
        /// Rewrites the row whose rowid is how.id and returns that id. An id with no matching row
        /// changes nothing, yet the id is still returned.
        /// </summary>
        public long update(astroGodzilla.Entity.how how)
        {
            try
            {
                SQLiteCommand command = Globals.db.conn.CreateCommand();
                command.CommandText = "UPDATE how set name = @name, filters = @filters, twilight = @twilight where rowid = @id";
                command.Parameters.Add(new SQLiteParameter("@name", how.name));
                command.Parameters.Add(new SQLiteParameter("@twilight", how.twilight ? 1 : 0));
                command.Parameters.Add(new SQLiteParameter("@filters", how.getStringFromFilters()));
                command.Parameters.Add(new SQLiteParameter("@id", how.id));
                command.ExecuteNonQuery();
                return how.id;
            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
                return 0;
            }
        }

        /// <summary>
        /// Returns every stored recipe; an empty table gives an empty list.
        /// </summary>
        public List<astroGodzilla.Entity.how> list()
        {
            List<astroGodzilla.Entity.how> list = new List<astroGodzilla.Entity.how>();

            using SQLiteCommand command = new SQLiteCommand("SELECT rowid, * FROM how;", Globals.db.conn);
            using SQLiteDataReader result = command.ExecuteReader();

            while (result.Read())
            {
                list.Add(_load(result));
            }

            return list;
        }

        public astroGodzilla.Entity.how load(long id)
        {
            using SQLiteCommand command = new SQLiteCommand("SELECT rowid, * FROM how WHERE rowid = @id;", Globals.db.conn);
            command.Parameters.Add(new SQLiteParameter("@id", id));
            using SQLiteDataReader result = command.ExecuteReader();

            if (!result.Read())
            {
                return null;
            }

            return _load(result);
        }

        /// <summary>
        /// Convert.ToBoolean turns the stored integer into true for any nonzero value and false for
        /// 0.
        /// </summary>
        private astroGodzilla.Entity.how _load(SQLiteDataReader reader) {

            astroGodzilla.Entity.how how = new Entity.how();
            how.id = Convert.ToInt64( reader["rowid"] );
            how.name = reader["name"].ToString();
            how.twilight = Convert.ToBoolean( reader["twilight"] );
            how.getFiltersFromString(reader["filters"].ToString());

            return how;
        }
    }
}
