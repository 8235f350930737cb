/*
 * One filter of an imaging method, kept in how.filters as JSON.
 */
namespace astroGodzilla.Entity
{
    public class filter
    {
        public string name;
        /// <summary>
        /// Minutes.
        /// </summary>
        public int exposure;
        public int bin;
    }
}
