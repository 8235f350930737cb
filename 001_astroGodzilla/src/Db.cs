using System.Data.SQLite;
using System.IO;

namespace astroGodzilla
{
    /// <summary>
    /// The program's SQLite database beside the exe; the shipped schema.sql is run at every start.
    /// </summary>
    class Db
    {
        public SQLiteConnection conn;

        public Db()
        {
            conn = new SQLiteConnection("Data Source=" + Globals.path + "astroGodzilla.db; Version=3;");
            conn.Open();
            SQLiteCommand command = conn.CreateCommand();
            command.CommandText = File.ReadAllText(Globals.path + "schema.sql");
            command.ExecuteNonQuery();
        }
    }
}
