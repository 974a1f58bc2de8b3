/*
 * Names what a wheel slot gives: Gold, Cube or Again, with values 0, 1 and 2.
 */
namespace MagicCube
{
    public enum LuckType
    {
        Gold,
        Cube,
        Again
    }
}
