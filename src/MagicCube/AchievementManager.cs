using System;
using MagicCube.Data;
using MoreMountains.Tools;

namespace MagicCube
{
    /// <summary>
    /// Reports achievement progress to Game Center through IOSManager.
    /// </summary>
    public class AchievementManager : PersistentSingleton<AchievementManager>
    {
        /// <summary>
        /// Each achievement of the type gets value * 100 / target percent, at most 100: Gacha
        /// counts draws, Collection owned cubes, LuckWheel wheel spins.
        /// </summary>
        public void SumbitByType(AchievementType type)
        {
            Player player = PersistentSingleton<GameManager>.Instance.player;
            int value = 0;
            if (type == AchievementType.Gacha)
            {
                value = player.statistics.gachaCount;
            }
            else if (type == AchievementType.Collection)
            {
                value = player.ownerCubeIDs.Count;
            }
            else if (type == AchievementType.LuckWheel)
            {
                value = player.statistics.luckCount;
            }

            foreach (AchievementItem item in PersistentSingleton<ConfigManager>.Instance.achievements)
            {
                if (item.type == type)
                {
                    double percent = Math.Min(value * 100.0 / item.target, 100.0);
                    PersistentSingleton<IOSManager>.Instance.ReportProgress(item.id, percent);
                }
            }
        }

        public void SumbitAll()
        {
            SumbitByType(AchievementType.Gacha);
            SumbitByType(AchievementType.Collection);
            SumbitByType(AchievementType.LuckWheel);
        }
    }
}
