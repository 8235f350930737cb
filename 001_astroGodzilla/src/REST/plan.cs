/*
 * Answers a GET with one JSON object whose "plan" entry is the planner's to-do list, computed when
 * the request arrives.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace astroGodzilla.REST
{
    class plan : REST
    {
        public plan()
        {}

        protected override byte[] list(
            string[] param)
        {
            Dictionary<string, object> response = new Dictionary<string, object> { };
            response.Add("done", getDone());
            response.Add("now", getNow());
            response.Add("plan", Globals.planner.getTodo());
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }

        private object
        getDone()
        {
            return null;
        }

        private object
        getNow()
        {
            return null;
        }
    }
}
