using System.Collections.Generic;
using System.Data.SQLite;

namespace astroGodzilla.Repo
{
    /// <summary>
    /// Filter values found in FITS headers and the filter codes they stand for.
    /// </summary>
    class alias
    {
        /// <summary>
        /// The filter codes tasks use.
        /// </summary>
        public static readonly string[] names = { "L", "R", "G", "B", "H", "O", "S" };

        public List<Entity.alias> list()
        {
            List<Entity.alias> list = new List<Entity.alias>();
            SQLiteCommand command = new SQLiteCommand("SELECT alias, name FROM alias ORDER BY alias", Globals.db.conn);
            using SQLiteDataReader result = command.ExecuteReader();
            while (result.Read())
            {
                list.Add(new Entity.alias { aliasName = result["alias"].ToString(), name = result["name"].ToString() });
            }
            return list;
        }

        /// <summary>
        /// True when a row changed.
        /// </summary>
        public bool update(Entity.alias alias)
        {
            SQLiteCommand command = Globals.db.conn.CreateCommand();
            command.CommandText = "UPDATE alias SET name = @name WHERE alias = @alias AND name != @name";
            command.Parameters.Add(new SQLiteParameter("@name", alias.name ?? ""));
            command.Parameters.Add(new SQLiteParameter("@alias", alias.aliasName));
            return command.ExecuteNonQuery() > 0;
        }

        /// <summary>
        /// Adds a filter value with an empty name unless it is there already; true when added.
        /// </summary>
        public bool create(string aliasName)
        {
            SQLiteCommand command = Globals.db.conn.CreateCommand();
            command.CommandText = "INSERT OR IGNORE INTO alias (alias, name) VALUES (@alias, '')";
            command.Parameters.Add(new SQLiteParameter("@alias", aliasName));
            return command.ExecuteNonQuery() > 0;
        }
    }
}
