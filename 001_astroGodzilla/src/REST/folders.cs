/*
 * Lists the directories on every logical drive, down to three levels below each root, as one
 * sorted JSON array.
 */
using System;
using System.Collections.Generic;
using System.Text;
using Newtonsoft.Json;

namespace astroGodzilla.REST
{
    class folders : REST
    {
        public folders()
        { }


        protected override byte[] list(
            string[] param)
        {
            List<string> list = new List<string>();
            foreach(string drive in System.IO.Directory.GetLogicalDrives())
            {
                list.AddRange(_list(drive));
            }
            list.Sort();
            return Encoding.UTF8.GetBytes(GetUnicodeString(JsonConvert.SerializeObject(list)));
        }

        /// <summary>
        /// level counts from 0 at the drive root, and recursion stops after level 2, so C:\a,
        /// C:\a\b and C:\a\b\c are listed but C:\a\b\c\d is not.
        /// </summary>
        private List<string>
        _list(
            string path,
            int level = 0)
        {
            List<string> dirs = new List<string>();
            // A folder that cannot be read, or a drive that is not ready, yields nothing below it;
            // the folder itself is still listed by its parent.
            try
            {
                foreach(string dir in System.IO.Directory.GetDirectories(path))
                    {
                        dirs.Add(dir);
                        if(level < 2)
                        {
                            dirs.AddRange(_list(dir, level + 1));
                        }
                }
            }catch(UnauthorizedAccessException){
            }catch(System.IO.IOException){

            }
            return dirs;
        }
    }
}
