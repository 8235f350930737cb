/*
 * Reads and writes configuration values over REST: it lists all values, loads one by key, and
 * stores one value or a batch through Globals.setConfig. After each store, updateRefresh runs the
 * side effects some keys need. A new fitFolder makes the file watcher change folder, and the pier
 * keys stamp the plan refresh time.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace astroGodzilla.REST
{
    class config : REST
    {
        protected astroGodzilla.Repo.config repo;

        public config()
        {
            repo = new Repo.config();
        }

        protected override byte[] list(string[] param)
        {
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(repo.list())));
        }

        protected override byte[] load(
            string id)
        {
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(repo.load(id))));
        }

        /// <summary>
        /// The id is the config key, and data is the raw body text, stored as given.
        /// </summary>
        protected override byte[] update(
            string id,
            string data)
        {
            Dictionary<string, object> response = new Dictionary<string, object> { };
            // The new value is stored before the side effects run, as in updatePack, so
            // changeFolder sees the new fitFolder.
            Globals.setConfig(id, data);
            updateRefresh(id);

            response.Add("status", 200);
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }

        private void
        updateRefresh(
            string id)
        {
            // Keys not listed here are stored with no side effect; the "plan" stamp is what the
            // status endpoint reports to pollers.
            switch(id)
            {
                case "fitFolder":
                    Globals.watcher.changeFolder();
                    break;
                case "allowPier":
                case "pierOnly":
                    Globals.refresh["plan"] = DateTime.Now;
                    break;
            }
        }

        protected override byte[] updatePack(
            string data)
        {
            int updated = 0;
            // The body is a JSON object of key to value; every pair is stored and counted,
            // whatever setConfig does with it.
            Dictionary<string, string> items = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
            foreach(var item in items)
            {
                Globals.setConfig(item.Key, item.Value);
                updateRefresh(item.Key);
                updated++;
            }

            Dictionary<string, object> response = new Dictionary<string, object> { };
            response.Add("status", 200);
            response.Add("updated", updated);
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }
    }
}
