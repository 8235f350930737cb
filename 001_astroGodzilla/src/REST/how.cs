/*
 * Exposes the "how" records as a REST resource with numeric ids: list, load, create, update and
 * remove, each going through Repo.HowRepository and answering with JSON. String ids fall through
 * to the base handlers, which answer with an empty body.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace astroGodzilla.REST
{
    class how : REST
    {
        protected astroGodzilla.Repo.HowRepository repo;

        public how()
        {
            repo = new Repo.HowRepository();
        }

        protected override byte[] list(string[] param)
        {
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(repo.list())));
        }

        protected override byte[] load(
            long id)
        {
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(repo.load(id))));
        }

        protected override byte[] update(
            long id,
            string data)
        {
            // The body is a whole how entity, so the id used is the one inside the JSON; the id
            // from the URL is not read here.
            astroGodzilla.Entity.how howEntity = JsonConvert.DeserializeObject<astroGodzilla.Entity.how>(data);
            Dictionary<string, object> response = new Dictionary<string, object> { };
            // "id" carries whatever the repository update returns.
            response.Add("id", repo.update(howEntity));
            response.Add("status", 200);
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }

        protected override byte[] create(
            string data)
        {
            astroGodzilla.Entity.how howEntity = JsonConvert.DeserializeObject<astroGodzilla.Entity.how>(data);
            Dictionary<string, object> response = new Dictionary<string, object> { };
            // "id" is the value repo.create returns for the new record.
            response.Add("id", repo.create(howEntity));
            response.Add("status", 200);
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }

        protected override byte[] remove(
            long id)
        {
            // The status 200 is built only once remove returns without throwing.
            repo.remove(id);
            Dictionary<string, object> response = new Dictionary<string, object> { };
            response.Add("status", 200);
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }
    }
}
