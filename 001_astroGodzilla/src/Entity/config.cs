/*
 * An empty entity with no fields or methods of its own.
 */
namespace astroGodzilla.Entity
{
    public class config
    {
    }
}
