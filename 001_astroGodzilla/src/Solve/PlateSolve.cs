
/*
 * Declares the public PlateSolve class, which has no members.
 */
namespace astroGodzilla.Solve
{
    public class PlateSolve
    {

    }
}
