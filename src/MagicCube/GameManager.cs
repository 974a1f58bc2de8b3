/*
 * Holds the central game state. It owns the Player and Setting objects, loads them at start and
 * saves them through coroutines. Every change to gold, experience, tasks, cubes and purchase flags
 * goes through its wrappers, so the matching UI and achievements update too. Timed features (task
 * refresh, task drop, the day gift and the daily free luck) compare DateTime.Now with times stored
 * on the player. Tasks are drawn by weight from the config tasks that fit the player's level.
 * player and setting stay null until Start assigns them.
 */
namespace MagicCube {
    using UnityEngine;
    using NORDEREN;
    using System.Collections;
    using MoreMountains.Tools;

    using MagicCube.Data;
    using System;
    using System.Collections.Generic;

    public class GameManager : MoreMountains.Tools.PersistentSingleton<GameManager> {
        public Player player;
        public Setting setting;

        public AudioClip backgroundClip;
        private AudioSource _backgroundSource;

        /// <summary>
        /// Cache of Resources prefabs keyed by path, filled by getPrefab.
        /// </summary>
        private Hashtable prefabsMap = new Hashtable();

        /// <summary>
        /// Base gold of the day gift. dayGiftRange adds a random bonus from x up to, but not
        /// including, y.
        /// </summary>
        public int dayGiftGold = 25;
        public Vector2 dayGiftRange = new Vector2(0, 25);

        /// <summary>
        /// Minutes a task must be held before CanDropTask allows dropping it.
        /// </summary>
        public int DropTaskMinutes = 12;
        /// <summary>
        /// Minutes after a claimed day gift before the next one can be claimed.
        /// </summary>
        public int DayGiftMinutes = 6;
        // Use this for initialization
        void Start() {

            // Config is loaded first. Fresh Player and Setting objects are then filled by
            // loadData, so both are non-null from here on.
            PersistentSingleton<ConfigManager>.Instance.Load();

            player = new Player();
            setting = new Setting();
            loadData();

            playBackGroundMusic();

            // The launch counter is raised here without any save call.
            setting.launchCount++;


            PersistentSingleton<UIManager>.Instance.assetUI.setLevel(player.level);
            PersistentSingleton<UIManager>.Instance.assetUI.setExpFill(player.experience, player.getMaxExp());
        }

        public void LoadReliveVideo() {
            // The relive video is preloaded only for players who do not own free revive.
            if (!player.freerevive)
                PersistentSingleton<AdmobManager>.Instance.LoadReliveVideo();

        }

        public bool hasReliveVideo() {
            return (PersistentSingleton<AdmobManager>.Instance.isRewardedVideoReady());
        }
        /// <summary>
        /// Minutes until a new task may be drawn. It is 0 with the unlimited-task purchase;
        /// otherwise ConfigManager gives a value based on level.
        /// </summary>
        public int getUpdateTaskMinutes() {
            if (player.taskinfinite) {
                return 0;
            }
            return PersistentSingleton<ConfigManager>.Instance.getUpdateTaskTime(player.level);
        }


        public void ShowEvaluat() {
            // Offers the rating prompt when playCount is a multiple of 3 (including 0) and the
            // player has not rated yet. Declining changes nothing, so the prompt returns three
            // plays later.
            if ((player.statistics.playCount % 3 == 0) && !setting.isEvaluat) {
                PersistentSingleton<UIManager>.Instance.messageUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("MessageUI.likeme"), Evaluat, UnEvaluat);
            }
        }

        private void UnEvaluat() {

        }

        private void Evaluat() {
            setting.isEvaluat = true;
            saveSettingData();
        }


        public void playBackGroundMusic() {
            if (_backgroundSource == null) {
                _backgroundSource = gameObject.AddComponent<AudioSource>();
                _backgroundSource.playOnAwake = false;
                _backgroundSource.spatialBlend = 0.0f;
                _backgroundSource.rolloffMode = AudioRolloffMode.Logarithmic;
                _backgroundSource.loop = true;
                _backgroundSource.clip = backgroundClip;
            }
            PersistentSingleton<SoundManager>.Instance.PlayBackgroundMusic(_backgroundSource);
        }


        public void stopBackGroundMusic() {
            PersistentSingleton<SoundManager>.Instance.StopBackgroundMusic();
        }

        /// <summary>
        /// Compares calendar dates only, so the free luck returns after local midnight, not 24
        /// hours after the last use.
        /// </summary>
        public bool CanFreeLuck() {
            if (DateTime.Now.Date != player.luckTime.Date) {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Same date rule, tracked separately for the video-based luck.
        /// </summary>
        public bool CanVedioFreeLuck() {
            if (DateTime.Now.Date != player.vedioLuckTime.Date) {
                return true;
            }
            return false;
        }


        public void ShowRank() {



            PersistentSingleton<IOSManager>.Instance.ShowLeaderboard();

            PersistentSingleton<AchievementManager>.Instance.SumbitAll();

        }

        public void RankReport() {
            print("上传积分:" + PersistentSingleton<GameManager>.Instance.player.maxScore);
            PersistentSingleton<IOSManager>.Instance.ReportScore(PersistentSingleton<GameManager>.Instance.player.maxScore);
        }

        /// <summary>
        /// value may be negative, as the gacha cost is, and the gold effect plays only for gains.
        /// Pass save as false when several changes are saved together.
        /// </summary>
        public void addGold(int value, bool save = true) {
            player.addGold(value);
            PersistentSingleton<UIManager>.Instance.assetUI.setGolding(player.gold);
            if (value > 0)
                PersistentSingleton<UIManager>.Instance.assetUI.GoldEffect(Vector3.zero, value);

            if (save) {
                saveData();
            }
        }

        public void SetRemoveAds(bool value) {
            player.removeADS = value;
            saveData();
        }

        public void SetTaskinfinite(bool value) {
            player.taskinfinite = value;
            saveData();
        }

        public void SetFreerevive(bool value) {
            player.freerevive = value;
            saveData();
        }

        /// <summary>
        /// Old experience and level are captured before the change so the game-over panel can show
        /// the move from old to new.
        /// </summary>
        public void addExp(int value, bool save = true) {
            int old = player.experience;
            int oldLevel = player.level;

            player.addExp(value);
            PersistentSingleton<UIManager>.Instance.assetUI.setLevel(player.level);
            PersistentSingleton<UIManager>.Instance.assetUI.setExpFill(player.experience, player.getMaxExp());

            PersistentSingleton<UIManager>.Instance.gameOverUI.ShowLevel(old, oldLevel, player.experience, player.level);

            if (save) {
                saveData();
            }
        }

        /// <summary>
        /// rate multiplies only the gold, not the experience: rewardGold 50 with rate 2 pays 100.
        /// Both grants skip saving, and a single save follows once the next task time is set and
        /// the task is cleared.
        /// </summary>
        public void rewardTask(int rate = 1) {
            if (player.rewardTask()) {
                int reward = player.task.rewardGold * rate;

                addGold(reward, false);
                addExp(player.task.rewardExp, false);
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.rewared") + reward);

                player.nextTaskTime = DateTime.Now.AddMinutes(getUpdateTaskMinutes());
                player.clearTask();
                saveData();
            }
        }

        /// <summary>
        /// The completion message is shown and the statistic raised only when player.processTask
        /// returns true. Nothing is saved here.
        /// </summary>
        public void processTask(int type, int amount = 1) {
            bool ischange = player.processTask(type, amount);
            if (ischange) {
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("Task.Complete"));
                player.statistics.AddTaskCompleteCount(1);
            }
        }


        /// <summary>
        /// Saving runs as a coroutine hosted by this object.
        /// </summary>
        public void saveData() {
            StartCoroutine(player.save());
        }

        public void saveSettingData() {
            StartCoroutine(setting.save());
        }

        /// <summary>
        /// Loads the stored player and settings, then pushes settings, gold and language into the
        /// UI. The language step must follow setting.load, because setLanguageBySetting reads
        /// setting.language.
        /// </summary>
        public void loadData() {
            player.load();
            setting.load();
            PersistentSingleton<UIManager>.Instance.setupUI.setSetting();
            PersistentSingleton<UIManager>.Instance.assetUI.setGold(player.gold);
            PersistentSingleton<LanguageManager>.Instance.setLanguageBySetting();
        }

        public void returnMain() {
            player.clearTaskCount();
            PersistentSingleton<AdmobManager>.Instance.ShowFull();
        }

        /// <summary>
        /// Keeps tasks whose level range holds the player level, with miniLevel inclusive and
        /// maxLevel exclusive: level 5 matches 3..6 but not 3..5. With no match, the whole config
        /// list is returned as the same list object, not a copy.
        /// </summary>
        public List<Task> getCangetTask() {
            var datas = new List<Task>();
            for (var i = 0; i < PersistentSingleton<ConfigManager>.Instance.tasks.Count; i++) {
                Task task = PersistentSingleton<ConfigManager>.Instance.tasks[i];
                if (player.level >= task.miniLevel && player.level < task.maxLevel) {
                    datas.Add(task);
                }
            }
            if (datas.Count <= 0) {
                datas = PersistentSingleton<ConfigManager>.Instance.tasks;
            }
            return datas;
        }

        public void RestartGame() {
        }

        /// <summary>
        /// Sets the refresh cooldown and clears the task id and progress. getNewTask then draws
        /// again once CanUpdateTask is true.
        /// </summary>
        public void DropTask() {
            player.nextTaskTime = DateTime.Now.AddMinutes(getUpdateTaskMinutes());

            player.taskId = 0;
            player.taskCurrentCount = 0;
            saveData();
        }
        public bool CanUpdateTask() {
            if (DateTime.Now >= player.nextTaskTime) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Moves the next refresh time 1800 seconds (30 minutes) earlier. The result may lie in the
        /// past, which CanUpdateTask and GetUpdateTaskCD both treat as ready.
        /// </summary>
        public void ClearnUpdateTaskCD() {
            var time = player.nextTaskTime;
            player.nextTaskTime = time.AddSeconds(-1800);
            PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound();
            PersistentSingleton<UIManager>.Instance.updateTaskUI.OnReduceTime();
            print("ClearnUpdateTaskCD");
            saveData();
        }

        /// <summary>
        /// Remaining cooldown in seconds, never below 0.
        /// </summary>
        public float GetUpdateTaskCD() {
            if (player.nextTaskTime > DateTime.Now) {
                return (float)(player.nextTaskTime - DateTime.Now).TotalSeconds;

            }
            else
                return 0;
        }

        /// <summary>
        /// A completed task can never be dropped. An open task can be dropped only after
        /// DropTaskMinutes since it was taken: taken 10 minutes ago with the default of 12 gives
        /// false.
        /// </summary>
        public bool CanDropTask(bool isComplete) {
            if (!isComplete) {
                var time = (DateTime.Now - player.getTaskTime);
                if (time.TotalMinutes >= DropTaskMinutes) {
                    return true;
                }
            }
            return false;
        }

        public bool CanRewardDayGift() {
            if (DateTime.Now >= player.getDayGiftTime) {
                return true;
            }

            return false;
        }

        /// <summary>
        /// The next gift time is set first, so CanRewardDayGift stays false for DayGiftMinutes.
        /// With the default range Random.Range gives 0..24, so rate 1 pays 25..49 and rate 2 pays
        /// 50..98. addGold saves immediately here.
        /// </summary>
        public void RewardDayGift(int rate = 1) {
            bool isget = CanRewardDayGift();
            if (isget) {
                player.getDayGiftTime = DateTime.Now.AddMinutes(DayGiftMinutes);
                PersistentSingleton<CommonSound>.Instance.PlayUIRewardSound();

                NotifiactionManager.NotificationMessage(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.giftwait"), player.getDayGiftTime, false);
                var rg = UnityEngine.Random.Range((int)dayGiftRange.x, (int)dayGiftRange.y);
                var rgold = (dayGiftGold + rg) * rate;
                PersistentSingleton<GameManager>.Instance.addGold(rgold);
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.gift") + rgold);
            }
            else {

            }
        }

        void OnApplicationPause(bool paused) {
            if (paused) {
                NotifiactionManager.NotificationMessage(PersistentSingleton<LanguageManager>.Instance.getLanguage("Notifiaction.MissYou"), 12, true);
            }
        }

        /// <summary>
        /// While the refresh cooldown runs, the player has no task. With taskId 0, a task is drawn
        /// by weight from getCangetTask. Otherwise the held task is kept, and a once-type task's
        /// progress is set to its target if complete or back to 0 if not.
        /// </summary>
        public void getNewTask() {
            if (!CanUpdateTask()) {
                player.task = null;
                return;
            }
            if (player.taskId == 0) {
                player.task = null;
                List<Task> datas = getCangetTask();

                int _randomWeightTotal = 0;
                for (var i = 0; i < datas.Count; i++) {
                    _randomWeightTotal += datas[i].weight;
                }
                // Example: weights 2 and 6 give a total of 8; values 0..1 pick the first task and
                // 2..7 the second. If every weight is 0, no range matches and index stays 0.
                int randomValue = UnityEngine.Random.Range(0, _randomWeightTotal);
                int randomMin = 0;
                int index = 0;
                for (var i = 0; i < datas.Count; i++) {
                    int weight = datas[i].weight;
                    var randomMax = randomMin + weight;
                    if (randomValue >= randomMin && randomValue < randomMax) {
                        index = i;
                        break;
                    }
                    randomMin += weight;
                }

                player.task = datas[index];
                player.taskId = player.task.id;
                player.taskCurrentCount = 0;
                // getTaskTime marks when the task was taken, and CanDropTask measures from it.
                player.getTaskTime = DateTime.Now;

                if (player.task == null) {
                    player.taskId = 0;
                }
            }
            else if (player.task != null && player.taskId > 0) {
                if (player.task.taskType == TaskType.once) {

                    if (player.task.isComplete(player.taskCurrentCount)) {
                        player.taskCurrentCount = player.task.targetCount;
                    }
                    else {
                        player.taskCurrentCount = 0;
                    }
                }
            }
        }


        /// <summary>
        /// Achievement progress is submitted only when player.addCube returns true.
        /// </summary>
        public bool addCube(int id) {
            var newCube = player.addCube(id);
            if (newCube) {
                PersistentSingleton<AchievementManager>.Instance.SumbitByType(AchievementType.Collection);
            }
            return newCube;
        }

        void OnExitApp() {
            Application.Quit();
        }

        void Update() {
            // Escape, which Unity also raises for the Android back button, asks for confirmation
            // before quitting.
            if (Input.GetKeyDown(KeyCode.Escape)) {
                PersistentSingleton<UIManager>.Instance.messageUI.open("是否退出游戏？", OnExitApp);
            }
        }


        /// <summary>
        /// Loads a prefab from Resources once per name, then serves it from prefabsMap. A failed
        /// load stores null, so the next call tries to load again.
        /// </summary>
        public GameObject getPrefab(string name) {
            if (prefabsMap[name] != null) {
                return (GameObject)prefabsMap[name];
            }

            prefabsMap[name] = Resources.Load<GameObject>(name);
            return (GameObject)prefabsMap[name];
        }
    }
}
