using System.Collections.Generic;
using Newtonsoft.Json;

namespace astroGodzilla.Entity
{
    /// <summary>
    /// An imaging method: a name, whether it may run in twilight, and its filters.
    /// </summary>
    public class how
    {
        public long id;
        public string name;
        public bool twilight;
        public List<filter> filters = new List<filter>();

        public string getStringFromFilters()
        {
            return JsonConvert.SerializeObject(filters);
        }

        public void getFiltersFromString(string text)
        {
            filters = JsonConvert.DeserializeObject<List<filter>>(text) ?? new List<filter>();
        }
    }
}
