using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;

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
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Length < 32) continue;
                // RA and Dec may be wider than their columns, so the rest is split on blanks: RA,
                // Dec, the note's words, and the tasks last.
                Match m = Regex.Match(line.Substring(32), @"^\s*(\S+)\s+(\S+)\s*(.*?)\s*(\S*)$");
                double ra, dec;
                if (!m.Success
                    || !double.TryParse(m.Groups[1].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out ra)
                    || !double.TryParse(m.Groups[2].Value, NumberStyles.Float, CultureInfo.InvariantCulture, out dec))
                    continue;
                targets.Add(new Target(line.Substring(0, 32).Trim(), m.Groups[3].Value, ra, dec, Task.parseTasks(m.Groups[4].Value)));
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
