/*
 * Serves alias data as JSON through the REST base. A GET returns either the stored aliases or,
 * when asked for "names", the static name list. A POST of a name map writes each pair through the
 * repository. After a batch it stamps the "task" and "alias" refresh times, which the status
 * endpoint reports to clients polling for changes.
 */
using System;
using System.Collections.Generic;
using System.Text;

using ASCOM;
using ASCOM.DriverAccess;
using ASCOM.Utilities;
using ASCOM.DeviceInterface;
using Newtonsoft.Json;

namespace astroGodzilla.REST
{
    class alias : REST
    {
        protected astroGodzilla.Repo.alias repo;

        public alias()
        {
            repo = new Repo.alias();
        }

        protected override byte[] list(string[] param)
        {
            // Only a two-entry param array whose second entry is exactly "names" selects the
            // static list; anything else lists the repository.
            if(param.Length == 2 && param[1] == "names")
            {
                return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(astroGodzilla.Repo.alias.names)));
            } else
            {
                return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(repo.list())));
            }
        }

        protected override byte[] updatePack(
            string data)
        {
            int updated = 0;
            // The body is a JSON object of aliasName to name, e.g. {"a":"b"} sets alias "a" to
            // name "b". The single entity below is refilled for each pair.
            Dictionary<string, string> items = JsonConvert.DeserializeObject<Dictionary<string, string>>(data);
            astroGodzilla.Entity.alias aliasEntity = new Entity.alias();
            foreach(var item in items)
            {
                aliasEntity.aliasName = item.Key;
                aliasEntity.name = item.Value;
                if(repo.update(aliasEntity))
                {
                    // Only updates that the repository reports as successful are counted.
                    updated++;
                }
            }

            Dictionary<string, object> response = new Dictionary<string, object> { };
            response.Add("status", 200);
            response.Add("updated", updated);

            Globals.refresh["task"] = DateTime.Now;
            Globals.refresh["alias"] = DateTime.Now;
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }
    }
}
