using System;

namespace astroGodzilla.Entity
{
    /// <summary>
    /// One FITS file of the image folder, from its header.
    /// </summary>
    public class fit
    {
        public const string TYPE_LIGHT = "Light Frame";

        public long id;
        public string filename;
        public string type;
        public string obj;
        public string ra;
        public string dec;
        public string observer;
        public string telescope;
        public string filter;
        public int bin;
        public int exposure;
        public DateTime date;
    }
}
