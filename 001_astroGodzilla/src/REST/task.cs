/*
 * Exposes planning tasks as a REST resource with numeric ids, backed by Repo.task: list, load,
 * create, update and remove, all answering with JSON. After create and update it calls the
 * planner's getTodo, the same call the plan endpoint serves.
 */
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace astroGodzilla.REST
{
    class task : REST
    {
        private astroGodzilla.Repo.task repo;

        public task()
        {
            repo = new Repo.task();
        }

        protected override byte[] list(
            string[] param)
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
            // The task's id comes from the JSON body, not from the URL segment.
            astroGodzilla.Entity.task taskEntity = JsonConvert.DeserializeObject<astroGodzilla.Entity.task>(data);
            Dictionary<string, object> response = new Dictionary<string, object> { };
            // Repo.task.update returns the task's own id, or 0 when SQLite threw.
            response.Add("id", repo.update(taskEntity));
            response.Add("status", 200);
            // Called after the write; its return value is dropped.
            Globals.planner.getTodo();
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }

        protected override byte[] create(
            string data)
        {
            astroGodzilla.Entity.task taskEntity = JsonConvert.DeserializeObject<astroGodzilla.Entity.task>(data);
            Dictionary<string, object> response = new Dictionary<string, object> { };
            // "id" is the new rowid, or 0 when the insert failed.
            response.Add("id", repo.create(taskEntity));
            response.Add("status", 200);
            Globals.planner.getTodo();
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }

        protected override byte[] remove(
            long id)
        {
            // Repo.task.remove(long) rethrows SQLite errors, so the 200 below is built only when
            // the delete did not throw.
            repo.remove(id);
            Dictionary<string, object> response = new Dictionary<string, object> { };
            response.Add("status", 200);
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(response)));
        }
    }
}
