/*
 * Lists catalog entries as JSON, filtered by the name and value pairs that parseParam takes from
 * the request parameters.
 */
using System.Text;
using Newtonsoft.Json;

namespace astroGodzilla.REST
{
    class catalog : REST
    {
        astroGodzilla.Repo.catalog repo;
        public catalog()
        {
            repo = new Repo.catalog();
        }

        protected override byte[] list(
            string[] param)
        {
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(repo.list(parseParam(param)))));
        }
    }
}
