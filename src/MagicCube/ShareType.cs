/*
 * Names what can be shared, Score or Gacha, with values 0 and 1.
 */
namespace MagicCube
{
    public enum ShareType
    {
        Score,
        Gacha
    }
}
