/*
 * Gathers the planner's time periods for the night into one JSON object: the moon periods, the
 * span without sun, the evening and morning flat and twilight windows, and the night itself. Each
 * entry comes from a planner call made at request time.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace astroGodzilla.REST
{
    class night : REST
    {
        public night()
        {}

        protected override byte[] list(
            string[] param)
        {
            Dictionary<string, object> response = new Dictionary<string, object> { };
            response.Add("moon", Globals.planner.getMoon().getPeriods());
            response.Add("notSun", Globals.planner.getNotSun());
            response.Add("eveningFlat", Globals.planner.getEveningFlat());
            response.Add("eveningTwilight", Globals.planner.getEveningTwilight());
            response.Add("night", Globals.planner.getNight(true));
            response.Add("morningTwilight", Globals.planner.getMorningTwilight());
            response.Add("morningFlat", Globals.planner.getMorningFlat());
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }
    }
}
