/*
 * Names the three achievement kinds, Gacha, Collection and LuckWheel, with values 0, 1 and 2.
 */
namespace MagicCube
{
    public enum AchievementType
    {
        Gacha,
        Collection,
        LuckWheel
    }
}
