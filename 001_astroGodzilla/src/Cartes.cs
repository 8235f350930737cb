using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace astroGodzilla
{
    /// <summary>
    /// The night's target list, a Cartes du Ciel observing list: name (32 characters), RA and Dec
    /// in degrees, note (32), then the tasks, as Target.ToString("src") writes a line.
    /// </summary>
    public class Cartes
    {
        private string file;
        public List<Target> targets = new List<Target>();

        public Cartes(string _file)
        {
            file = _file;
            foreach (string text in File.ReadAllLines(file))
            {
                string line = text.PadRight(84);
                double ra, dec;
                if (!double.TryParse(line.Substring(32, 10), NumberStyles.Float, CultureInfo.InvariantCulture, out ra)
                    || !double.TryParse(line.Substring(42, 10), NumberStyles.Float, CultureInfo.InvariantCulture, out dec))
                    continue;
                targets.Add(new Target(line.Substring(0, 32).Trim(), line.Substring(52, 32).Trim(), ra, dec, Task.parseTasks(line.Substring(84).Trim())));
            }
        }

        /// <summary>
        /// The first target that still has an open task, else null.
        /// </summary>
        public Target getFirstTarget()
        {
            foreach (Target target in targets)
            {
                if (target.getFirstTask() != null) return target;
            }
            return null;
        }

        public void persist()
        {
            List<string> lines = new List<string>();
            foreach (Target target in targets) lines.Add(target.ToString("src"));
            File.WriteAllLines(file, lines);
        }
    }
}
