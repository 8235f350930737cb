/*
 * Reads and writes named settings kept in the config table, each stored as JSON text and returned
 * as the object Json.NET deserializes from it. getList and list build the same name-to-value
 * dictionary; load fetches one value by name and update rewrites one. Only update catches SQLite
 * errors; the read methods let them propagate.
 */
using System.Collections.Generic;
using System.Linq;
using astroGodzilla.Entity;
using System.Data.SQLite;
using Newtonsoft.Json;

namespace astroGodzilla.Repo
{
    class config
    {
        public config()
        {

        }

        public Dictionary<string, object> getList()
        {

            SQLiteCommand command = Globals.db.conn.CreateCommand();
            command.CommandText = "SELECT * from config";

            using SQLiteDataReader reader = command.ExecuteReader();

            Dictionary<string, object> list = new Dictionary<string, object>();
            while (reader.Read())
            {
                // Dictionary.Add throws if two rows share a name.
                list.Add(reader["name"].ToString(), JsonConvert.DeserializeObject<object>(reader["content"].ToString()));
            }

            return list;
        }

        /// <summary>
        /// Only changes an existing row: a name not yet in the table is not added, and no error is
        /// raised.
        /// </summary>
        public void update(string name, object content)
        {
            try
            {
                SQLiteCommand command = Globals.db.conn.CreateCommand();
                command.CommandText = "UPDATE config set content = @content where name = @name";
                command.Parameters.Add(new SQLiteParameter("@name", name));
                command.Parameters.Add(new SQLiteParameter("@content", JsonConvert.SerializeObject(content)));
                command.ExecuteNonQuery();
            }
            catch (SQLiteException e)
            {
                Globals.log(Globals.LOG_DEBUG, "SQLite error: " + e.Message);
            }
        }

        public Dictionary<string, object> list()
        {
            Dictionary<string, object> list = new Dictionary<string, object>();

            SQLiteCommand command = new SQLiteCommand("SELECT rowid, * FROM config", Globals.db.conn);

            using SQLiteDataReader result = command.ExecuteReader();

            while (result.Read())
            {
                list.Add(
                    result["name"].ToString(),
                    JsonConvert.DeserializeObject<object>(result["content"].ToString())
                );
            }

            return list;
        }

        /// <summary>
        /// Returns null when no row has this name, and also when the stored content is the JSON
        /// literal null.
        /// </summary>
        public object load(string id)
        {
            SQLiteCommand command = Globals.db.conn.CreateCommand();
            command.CommandText = "SELECT * FROM config WHERE name = @name";
            command.Parameters.Add(new SQLiteParameter("@name", id));
            
            using SQLiteDataReader result = command.ExecuteReader();

            if (!result.Read())
            {
                return null;
            }

            return JsonConvert.DeserializeObject<object>(result["content"].ToString());
        }
    }
}
