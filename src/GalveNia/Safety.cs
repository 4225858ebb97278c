/*
 * Holds the class Safety, which has only an empty parameterless constructor.
 */
namespace GalveNia
{
    public class Safety
    {
        public Safety() { }
    }
}
