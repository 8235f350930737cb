using System.Collections.Generic;
using System.Linq;

namespace astroGodzilla.Entity
{
    /// <summary>
    /// A target to image with its methods and the rules of when it may be shot.
    /// </summary>
    public class task
    {
        public long id;
        public int priority;
        public string obj;
        public string ra;
        public string dec;
        public List<how> how = new List<how>();
        public int moonDegree;
        public int moonFrom;
        public int moonTill;
        public int whenDegree;
        public int whenCulmHour;
        public string whenCulmDirection;
        public int hours;
        public string note;
        public string moon;
        /// <summary>
        /// Hours already shot, -1 when none.
        /// </summary>
        public float done;

        public string getHowIds()
        {
            return string.Join(",", how.Select(h => h.id));
        }
    }
}
