namespace astroGodzilla.Entity
{
    /// <summary>
    /// Maps a filter value found in FITS headers (aliasName) to a filter code (name).
    /// </summary>
    public class alias
    {
        public string aliasName;
        public string name;
    }
}
