/*
 * Base class of the REST resources. answerGet and answerPost pick a handler from the number of URL
 * segments and their text, and subclasses override only the virtual handlers they serve. Every
 * base handler returns an empty byte array, so a route with no override answers with an empty
 * body. Handlers serialize with Newtonsoft, pass the text through GetUnicodeString and send UTF-8
 * bytes, so responses hold ASCII only.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows.Forms;

using MaxIm;
using System.Data.SQLite;
using Newtonsoft.Json;

using ASCOM;
using ASCOM.DriverAccess;
using ASCOM.Utilities;
using ASCOM.DeviceInterface;
using ASCOM.Astrometry;
using ASCOM.Astrometry.Transform;
using phd2simple;
using System.Text.RegularExpressions;

namespace astroGodzilla.REST
{
    class REST
    {
        public REST()
        { }

        /// <summary>
        /// Two segments list the resource. Three load one item: by long id when the third segment
        /// is all digits, by string key otherwise. For example, "42" calls load(42L) and
        /// "fitFolder" calls load("fitFolder"). Any other count gets an empty answer.
        /// </summary>
        public byte[] answerGet(string[] url, string[] param)
        {
            switch(url.Length)
            {
                case 2: return list(param);
                case 3:
                    Regex regex = new Regex("^\\d+$");
                    MatchCollection resultRegex = regex.Matches(url[2]);
                    if(resultRegex.Count == 1)
                    {
                        return load(Convert.ToInt64(url[2]));
                    }
                    return load(url[2]);
                case 4:
                    return new byte[] { };
                default: return new byte[] {};
            }
        }

        /// <summary>
        /// Two segments post a batch to updatePack, and three accept only "create". Four take the
        /// id in the third segment and the action, "update" or "remove", in the fourth. Digit-only
        /// ids go to the long overloads and other ids to the string ones.
        /// </summary>
        public byte[] answerPost(string[] url, string data)
        {

            switch(url.Length)
            {
                case 2: return updatePack(data);
                case 3:
                    switch(url[2])
                    {
                        case "create": return create(data);
                    }
                    return(new byte[] { });
                case 4:
                    switch(url[3])
                    {
                        case "update":
                            Regex regex = new Regex("^\\d+$");
                            MatchCollection resultRegex = regex.Matches(url[2]);
                            if(resultRegex.Count == 1)
                            {
                                return update(Convert.ToInt32(url[2]), data);
                            }
                            return update(url[2], data);
                        case "remove":
                            MatchCollection resultRegex2 = new Regex("^\\d+$").Matches(url[2]);
                            if(resultRegex2.Count == 1)
                            {
                                return remove(Convert.ToInt32(url[2]));
                            }
                            return remove(url[2]);
                    }
                    break;
                default: return(new byte[] {});
            }
            // An unknown action in the fourth segment breaks out of the switch and ends here with
            // an empty answer.
            return new byte[] {};
        }

        protected virtual byte[] list(string[] param) {
            return new byte[] { };
        }

        protected virtual byte[] load(long id) {
            return new byte[] { };
        }

        protected virtual byte[] load(string id)
        {
            return new byte[] { };
        }

        protected virtual byte[] update(
            long id,
            string data)
        {
            return new byte[] { };
        }

        protected virtual byte[] updatePack(
            string data)
        {
            return new byte[] { };
        }

        protected virtual byte[] update(
            string id,
            string data)
        {
            return new byte[] { };
        }

        protected virtual byte[] create(
            string data)
        {
            return new byte[] { };
        }

        protected virtual byte[] remove(
            long id)
        {
            return new byte[] { };
        }

        protected virtual byte[] remove(
            string id)
        {
            return new byte[] { };
        }

        protected string
        GetUnicodeString(
            string s)
        {
            StringBuilder sb = new StringBuilder();

            foreach(char ch in s)
            {
                if(ch > 127)
                {
                    sb.Append("\\u");
                    sb.Append(string.Format("{0:x4}", (int) ch));
                }else
                {
                    sb.Append(ch);
                }
            }
            return sb.ToString();
        }

        protected Dictionary<string, string>
        parseParam(
            string[] parameters
        )
        {
            Dictionary<string, string> result = new Dictionary<string, string>();

            // The array must hold exactly two entries, the second being the query text; otherwise
            // the map is empty.
            if(parameters.Length != 2)
            {
                return result;
            }

            char[] spl1 = new char[] { '&' };
            char[] spl2 = new char[] { '=' };

            // The query is split before each name and value is unescaped, so an encoded '&' or '='
            // stays inside its value.
            foreach(string item in parameters[1].Split(spl1))
            {
                string[] items = item.Split(spl2).Select(Uri.UnescapeDataString).ToArray();
                // A piece that does not split into exactly one name and one value is skipped, e.g.
                // "a" or "a=1=2".
                if(items.Length != 2)
                {
                    continue;
                }
                // For a repeated name, the first value wins.
                if(result.ContainsKey(items[0]))
                {
                    continue;
                }
                result.Add(items[0], items[1]);
            }

            return result;
        }
    }
}
