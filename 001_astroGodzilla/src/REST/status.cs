/*
 * Reports FIT file statistics from FitRepository, plus which parts of the app changed since a
 * given time. A GET with a timestamp param lists every Globals.refresh key stamped later than it,
 * such as the stamps the alias and config handlers set. Loading "files" adds the detailed variant
 * of the file summary.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace astroGodzilla.REST
{
    class status : REST
    {
        public status()
        {}

        protected override byte[] list(
            string[] param)
        {
            Dictionary<string, object> response = new Dictionary<string, object> { };
            response.Add("files", getStatusFiles(false));
            if (param.Length == 2) {
                response.Add("refresh", getStatusRefresh(param[1]));
            }
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }

        protected List<string>
        getStatusRefresh(
            string textIms)
        {
            List<string> list = new List<string>();
            // DateTime.Parse reads the text in the current culture and throws FormatException when
            // it cannot parse it.
            DateTime ims = DateTime.Parse(textIms);
            foreach(KeyValuePair<string, DateTime> item in Globals.refresh)
            {
                // The test is strictly later, so a key stamped exactly at the given time is not
                // reported.
                if(item.Value > ims)
                {
                    list.Add(item.Key);
                }
            }
            return list;
        }

        protected override byte[] load(
            string id)
        {
            object response = new object();
            // Only "files" is recognised; any other id serializes the bare object as {}.
            switch(id)
            {
                case "files":
                    response = getStatusFiles(true);
                    break;
            }

            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }

        private object
        getStatusFiles(
            bool details)
        {
            Dictionary<string, object> response = new Dictionary<string, object> { };
            // Globals.filesInRefresh is passed through as is, next to today's and the total
            // figures.
            response.Add("refresh", Globals.filesInRefresh);

            astroGodzilla.Repo.FitRepository fitRepo = new Repo.FitRepository();
            response.Add("today", fitRepo.getTodayStatus());
            response.Add("total", fitRepo.getTotalStatus());
            if (details) {
                response.Add("someDetails", "@todo");
            }
            return response;
        }
    }
}
