/*
 * Looks up a deep-sky object's coordinates in the SAC table by name, first rewriting short IC, NGC
 * and Messier designations into the padded form the lookup compares against.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SQLite;
using System.Text.RegularExpressions;

namespace astroGodzilla.Repo
{
    class catalog
    {

        public catalog()
        {

        }

        /// <summary>
        /// Returns an empty byte array when there is no "object" key, and otherwise the dictionary
        /// from listSac, so the result type depends on the input.
        /// </summary>
        public object list(Dictionary<string, string> param)
        {

            if (!param.ContainsKey("object"))
            {
                return new byte[0];
            }

            return listSac(param["object"]);
        }

        private object listSac(string obj)
        {

            // Matches letters, optional spaces, then digits, case-insensitively, and nothing more;
            // any other input is looked up exactly as typed.
            Regex re = new Regex("^([a-z]+)\\s*(\\d+)$", RegexOptions.IgnoreCase); 
            MatchCollection result = re.Matches(obj);

            if (result.Count == 1) {
                
                GroupCollection param = result[0].Groups;
                switch (param[1].ToString().ToUpper())
                {
                    case "IC":
                    case "NGC":
                        // The number is right-aligned in five characters: "ngc 224" becomes "NGC
                        // 224".
                        obj = String.Format("{0}{1,5}", param[1].ToString().ToUpper(), param[2]);
                        break;
                    case "M":
                        // The number is padded to four characters: "m31" becomes "M  31".
                        obj = String.Format("M{0,4}", param[2]);
                        break;
                }

            }

            using SQLiteCommand command = Globals.db.conn.CreateCommand();
            command.CommandText = "SELECT * from SAC WHERE OBJECT = @object or OTHER = @object limit 1";
            command.Parameters.Add(new SQLiteParameter("@object", obj));

            using SQLiteDataReader reader = command.ExecuteReader();

            Dictionary<string, string> coordinates = new Dictionary<string, string>();

            if (reader.Read())
            {
                coordinates["ra"] = reader["RA"].ToString();
                coordinates["dec"] = reader["DEC"].ToString();
            }

            // Empty when no row matches; otherwise it holds ra and dec as the table's text.
            return coordinates;
        }
    }
}
