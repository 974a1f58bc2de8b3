namespace MagicCube {
    using System;
    using System.Collections.Generic;
    using MoreMountains.Tools;
    using Newtonsoft.Json;
    using UnityEngine;
    using MagicCube.Data;

    /// <summary>
    /// The game's tables, read from Resources config/config (config.json).
    /// </summary>
    public class ConfigManager : PersistentSingleton<ConfigManager> {
        /// <summary>
        /// A row of the level table; row 0 is level 1.
        /// </summary>
        public class LevelItem {
            public int maxExp;
            /// <summary>
            /// Minutes until a new task after one is rewarded or dropped.
            /// </summary>
            public int updateTaskTime;
        }

        class Config {
            public List<CubeItem> cubeItems;
            public List<MagicCube.Data.Task> tasks;
            public List<LevelItem> levels;
            public List<AchievementItem> achievements;
        }

        public List<CubeItem> cubeItems = new List<CubeItem>();
        public List<MagicCube.Data.Task> tasks = new List<MagicCube.Data.Task>();
        public List<LevelItem> levels = new List<LevelItem>();
        public List<AchievementItem> achievements = new List<AchievementItem>();

        public void Load() {
            var config = JsonConvert.DeserializeObject<Config>(Resources.Load<TextAsset>("config/config").text);
            cubeItems = config.cubeItems;
            tasks = config.tasks;
            levels = config.levels;
            achievements = config.achievements;
        }

        /// <summary>
        /// Null when no cube has that id.
        /// </summary>
        public CubeItem getCubeItemByID(int id) {
            for (var i = 0; i < cubeItems.Count; i++) {
                if (cubeItems[i].id == id) {
                    return cubeItems[i];
                }
            }
            return null;
        }

        public int getMaxExp(int level) {
            return getLevelItem(level).maxExp;
        }

        public int getUpdateTaskTime(int level) {
            return getLevelItem(level).updateTaskTime;
        }

        /// <summary>
        /// Level 1 is the first row; past the table's end, the last row.
        /// </summary>
        LevelItem getLevelItem(int level) {
            return levels[Math.Max(0, Math.Min(level, levels.Count) - 1)];
        }
    }
}
