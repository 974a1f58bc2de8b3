/*
 * Drives the menu side of the game through a running scene and checks both the labels on screen
 * and the JSON files the game writes to saveDir. It covers the save and setting files, tasks and
 * their rewards, the daily gift and its notification, language switching, pause reminders, the
 * quit and rate prompts, menu badges and levelling. Each test clicks named UI paths and advances
 * time with Wait or EngineHost frames, then reads the results back through Text, Shown, Fill and
 * Saved. Assertions such as the gold label reading exactly the reward assume each test begins from
 * an empty save.
 */
using System;
using System.IO;
using System.Linq;
using MagicCube.Data;
using MagicCube.Example;
using MoreMountains.Tools;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.iOS;
using UnityEngine.UI;
using Xunit;

namespace MagicCube.Tests
{
    public class MenuTests : GameTest
    {
        /// <summary>
        /// Task definitions and their level ranges come from this shared singleton, so the helper
        /// below and the level-range test read the same list the game uses.
        /// </summary>
        static ConfigManager Config { get { return PersistentSingleton<ConfigManager>.Instance; } }

        /// <summary>
        /// Single throws when the id is missing or appears twice, so a changed task table fails
        /// loudly here instead of yielding a wrong task.
        /// </summary>
        static MagicCube.Data.Task ConfigTask(int id) { return Config.tasks.Single(t => t.id == id); }

        /// <summary>
        /// Parses the file on disk on every call, so it shows what the game last wrote rather than
        /// the in-memory Player; a missing key makes the int casts in the tests fail rather than
        /// read as zero.
        /// </summary>
        JToken Saved(string file, string key) { return JObject.Parse(File.ReadAllText(Path.Combine(saveDir, file)))[key]; }

        /// <summary>
        /// Reads the experience bar as a 0 to 1 ratio of current experience to the amount the level
        /// needs.
        /// </summary>
        static float Fill(string path) { return Find(path).GetComponent<Image>().fillAmount; }

        /// <summary>The app starts again on the same save folder.</summary>
        static void Restart()
        {
            // Everything in memory goes while saveDir stays, so the rebuilt scene has to load
            // whatever was written before.
            EngineHost.UnloadScene();
            Scene.Build();
            // One frame lets the rebuilt scene run before the tests read any labels.
            EngineHost.Frame();
        }

        /// <summary>Overflows column 0 without a match, then declines the revive.</summary>
        static void EndRound()
        {
            // Destroys each cube's object and clears the cell reference, so FillWell starts from
            // an empty well whatever the round left in it.
            foreach (Grid g in Well())
            {
                if (g.cube) UnityEngine.Object.Destroy(g.cube.gameObject);
                g.cube = null;
            }
            // Seven alternating colours in column 0 never put two equal colours side by side, so
            // nothing vanishes and the column keeps only one free cell, which ends the round.
            FillWell(new[] { 0, 1, 0, 1, 0, 1, 0 }, new int[0]);
            // Two frames give the end-of-round check time to open reliveUI before its cancel
            // button is clicked.
            EngineHost.Frames(2);
            Click("reliveUI/cancelBtn");
        }

        static void Round()
        {
            // A full pass from the menu and back; the rate-prompt test depends on each pass
            // counting as one play.
            Click("gameUI/startBtn");
            Wait(0.5f);
            EndRound();
            Click("gameOverUI/continueBtn");
        }

        [Fact]
        public void StartLoadsSavesAndShowsThemInTheSavedLanguage()
        {
            // Writing the files before Restart makes the startup load read them. Level 3 needs 120
            // experience, so 60 fills the bar to 0.5.
            File.WriteAllText(Path.Combine(saveDir, "player.json"), "{\"gold\":123,\"level\":3,\"experience\":60}");
            File.WriteAllText(Path.Combine(saveDir, "setting.json"), "{\"language\":1}");
            Restart();
            Assert.Equal("123", Text("assetUI/goldLable"));
            Assert.Equal("3", Text("assetUI/levelLable"));
            Assert.Equal(0.5f, Fill("assetUI/expImg"), 3);
            // Language 1 selects the Chinese texts, which also appear in the gift label below
            // without any click in the settings.
            Assert.Equal("语言：Chinese", Text("setupUI/languageLable"));
            Click("gameUI/giftBtn");
            Assert.Equal("礼物已准备好！", Text("giftUI/timeLable"));
        }

        [Fact]
        public void TaskProgressesAndItsRewardLevelsUpThenTheWaitCanBeCut()
        {
            // Level 1 needs 50 experience, so the task's 20 experience below brings 45 to 65:
            // level 2 with 15 left over, which is what the save must hold.
            Player.experience = 45;
            StartRound();
            MagicCube.Data.Task picked = Player.task;
            // A freshly picked task must suit level 1, meaning miniLevel is at most 1 and maxLevel
            // is above it.
            Assert.InRange(1, picked.miniLevel, picked.maxLevel - 1);
            Assert.Equal("0/" + picked.targetCount, Text("taskUI/progressLable"));
            Assert.Contains(picked.targetCount.ToString(), Text("taskUI/desLable"));

            // Forces task 26, which counts seconds survived in one round, at 58 of 60, so two
            // seconds of play completes it.
            Player.task = ConfigTask(26);
            Player.taskId = 26;
            Player.taskCurrentCount = 58;
            Wait(2f);
            Assert.Equal("60/60", Text("levelUI/taskLable"));
            Assert.Equal("Task complete!", Text("infoUI/msgLable"));
            EndRound();
            Assert.Equal("Last 60 seconds in one round", Text("taskUI/desLable"));
            Assert.Equal("Reward: 30 coins, 20 exp", Text("taskUI/rewardLable"));
            // Once a task is complete it can no longer be dropped.
            Assert.False(Shown("taskUI/dropBtn"));

            Click("taskUI/rewardBtn");
            // Gold and the level display update only after a short animation, hence the wait
            // before reading them.
            Wait(0.6f);
            Assert.Equal("30", Text("assetUI/goldLable"));
            Assert.Equal("Reward: coins +30", Text("infoUI/msgLable"));
            Assert.Equal("2", Text("assetUI/levelLable"));
            Assert.True(Shown("gameOverUI/levelPanel"));
            Wait(0.6f);
            Assert.Equal("2", Text("gameOverUI/levelLable"));
            Assert.Equal(2, (int)Saved("player.json", "level"));
            Assert.Equal(15, (int)Saved("player.json", "experience"));

            Assert.False(Shown("taskUI"));
            // A collected task starts a wait of about ten minutes, and the prefix allows for
            // seconds that pass while the test runs; reduceBtn clears the wait at once.
            Assert.StartsWith("Next task in 00:09:5", Text("updateTaskUI/timeLable"));
            Click("updateTaskUI/reduceBtn");
            Assert.Equal("Next task in 00:00:00", Text("updateTaskUI/timeLable"));
            Click("gameOverUI/continueBtn");
            Click("gameUI/startBtn");
            Assert.True(Shown("taskUI"));
            // A new task shows again at the next start, with its level counter empty until
            // progress is made.
            Assert.Equal("", Text("levelUI/taskLable"));
        }

        [Fact]
        public void TaskIsKeptOverARestartAndDropsOnlyAfterDropMinutes()
        {
            StartRound();
            int id = Player.taskId;
            string des = Text("taskUI/desLable");
            // Eleven minutes after the task was taken the drop button stays hidden; twelve minutes
            // enables it, so the drop time lies between the two.
            Player.getTaskTime = DateTime.Now.AddMinutes(-11);
            EndRound();
            Assert.True(Shown("taskUI"));
            Assert.False(Shown("taskUI/dropBtn"));

            // The task id and its description survive the restart, so they come from the save and
            // not from a new pick.
            Restart();
            Click("gameUI/startBtn");
            Assert.Equal(id, Player.taskId);
            Assert.Equal(des, Text("taskUI/desLable"));
            Wait(0.5f);
            Player.getTaskTime = DateTime.Now.AddMinutes(-12);
            EndRound();
            Click("taskUI/dropBtn");
            Assert.StartsWith("Next task in 00:09:5", Text("updateTaskUI/timeLable"));
            // Dropping writes taskId 0 and starts the same ten-minute wait as collecting a reward,
            // so the next start brings no task and no taskUI.
            Assert.Equal(0, (int)Saved("player.json", "taskId"));

            Click("gameOverUI/continueBtn");
            Click("gameUI/startBtn");
            Assert.Null(Player.task);
            Assert.False(Shown("taskUI"));
        }

        [Fact]
        public void DailyGiftPays25To49GoldThenWaitsSixMinutes()
        {
            // Counted first so the test can check that the gift adds exactly one local
            // notification.
            int scheduled = NotificationServices.scheduledLocalNotifications.Length;
            Click("gameUI/giftBtn");
            Assert.Equal("Your gift is ready!", Text("giftUI/timeLable"));
            Click("giftUI/getBtn");
            Wait(0.6f);
            int gold = Player.gold;
            // A fresh save starts at 0 gold, so the balance equals the random payout of 25 to 49.
            Assert.InRange(gold, 25, 49);
            Assert.Equal(gold.ToString(), Text("assetUI/goldLable"));
            Assert.Equal("Daily gift: coins +" + gold, Text("infoUI/msgLable"));
            Assert.Equal(gold, (int)Saved("player.json", "gold"));
            LocalNotification note = NotificationServices.scheduledLocalNotifications.Last();
            Assert.Equal(scheduled + 1, NotificationServices.scheduledLocalNotifications.Length);
            Assert.Equal("Your gift is ready! Come and collect it.", note.alertBody);
            // The reminder is one-shot, set about six minutes ahead, matching the "Next gift in
            // 00:05:5" countdown checked below.
            Assert.InRange((note.fireDate - DateTime.Now).TotalMinutes, 5.9, 6);
            Assert.Equal(CalendarUnit.None, note.repeatInterval);

            Assert.False(Shown("giftUI/getBtn"));
            Assert.StartsWith("Next gift in 00:05:5", Text("giftUI/timeLable"));
            // A direct call during the wait pays nothing, so the button is not the only guard.
            Game.RewardDayGift();
            Assert.Equal(gold, Player.gold);

            // Forty draws sample the random payout range. Setting getDayGiftTime a second into the
            // past makes the gift available again, and the frame lets getBtn come back before it
            // is clicked.
            for (int i = 0; i < 40; i++)
            {
                Player.getDayGiftTime = DateTime.Now.AddSeconds(-1);
                EngineHost.Frame();
                Click("giftUI/getBtn");
                Assert.InRange(Player.gold - gold, 25, 49);
                gold = Player.gold;
            }
        }

        [Fact]
        public void SwitchingLanguageChangesTextsAndIsSaved()
        {
            Click("gameUI/setupBtn");
            Assert.Equal("Language: English", Text("setupUI/languageLable"));
            // Each switch updates labels already on screen and writes the language index to
            // setting.json: 1 for Chinese, 0 for English.
            Click("setupUI/chineseBtn");
            Assert.Equal("语言：Chinese", Text("setupUI/languageLable"));
            Assert.Equal(1, (int)Saved("setting.json", "language"));
            Click("gameUI/giftBtn");
            Assert.Equal("礼物已准备好！", Text("giftUI/timeLable"));
            Click("setupUI/englishBtn");
            Assert.Equal("Your gift is ready!", Text("giftUI/timeLable"));
            Assert.Equal(0, (int)Saved("setting.json", "language"));
        }

        [Fact]
        public void PlayerAndSettingSurviveANewScene()
        {
            // pad: false picks touch controls, so after the restart the start button must skip the
            // control choice and show levelUI without the pad.
            StartRound(pad: false);
            EndRound();
            Click("gameOverUI/continueBtn");
            Click("gameUI/giftBtn");
            Click("giftUI/getBtn");
            Click("gameUI/setupBtn");
            Click("setupUI/chineseBtn");
            int gold = Player.gold;

            Restart();
            Assert.Equal(gold.ToString(), Text("assetUI/goldLable"));
            Assert.Equal(1, Player.statistics.playCount);
            Assert.Equal("语言：Chinese", Text("setupUI/languageLable"));
            // The gift claimed before the restart stays claimed, so its time is saved.
            Assert.False(Game.CanRewardDayGift());
            Click("gameUI/startBtn");
            Assert.False(Shown("ctrSelectUI"));
            Assert.True(Shown("levelUI"));
            Assert.False(Shown("levelUI/pad"));
        }

        [Fact]
        public void PausingSchedulesTheDailyReminderAndResumingClearsIt()
        {
            int scheduled = NotificationServices.scheduledLocalNotifications.Length;
            // Pausing schedules a reminder at 12:00 today that repeats every day.
            EngineHost.SendApplicationPause(true);
            Assert.Equal(scheduled + 1, NotificationServices.scheduledLocalNotifications.Length);
            LocalNotification note = NotificationServices.scheduledLocalNotifications.Last();
            Assert.Equal("The cubes miss you! Come back and play.", note.alertBody);
            Assert.Equal(DateTime.Today.AddHours(12), note.fireDate);
            Assert.Equal(CalendarUnit.Day, note.repeatInterval);
            EngineHost.SendApplicationPause(false);
            // Resuming removes every scheduled notification, not only the one pausing added.
            Assert.Empty(NotificationServices.scheduledLocalNotifications);
        }

        [Fact]
        public void EscapeAsksThenQuitsOnConfirm()
        {
            // Escape opens messageUI; cancel only hides it, and okBtn is what sets QuitRequested.
            Key(KeyCode.Escape);
            Assert.Equal("是否退出游戏？", Text("messageUI/msgLable"));
            Click("messageUI/cancelBtn");
            Assert.False(Shown("messageUI"));
            Assert.False(EngineHost.QuitRequested);
            Key(KeyCode.Escape);
            Click("messageUI/okBtn");
            Assert.True(EngineHost.QuitRequested);
        }

        [Fact]
        public void RatePromptEveryThirdPlayUntilAgreed()
        {
            // The first round takes playCount to 1, which brings no prompt.
            StartRound();
            EndRound();
            Click("gameOverUI/continueBtn");
            Assert.False(Shown("messageUI"));

            // Each Round adds one play, so 2, 5 and 8 become 3, 6 and 9, multiples of three. The
            // prompt shows for 3 and 6 but not for 9, because okBtn saved isEvaluat as true.
            Player.statistics.playCount = 2;
            Round();
            Assert.Equal("Enjoying MagicCube? Please give us a rating!", Text("messageUI/msgLable"));
            Click("messageUI/cancelBtn");
            Player.statistics.playCount = 5;
            Round();
            Click("messageUI/okBtn");
            Assert.True((bool)Saved("setting.json", "isEvaluat"));
            Player.statistics.playCount = 8;
            Round();
            Assert.False(Shown("messageUI"));
        }

        [Fact]
        public void MenuBadgesShowWhatIsReady()
        {
            // Badges are only refreshed as frames run, so 35 frames pass before they are read and
            // again after each change.
            EngineHost.Frames(35);
            Assert.True(Shown("gameUI/giftBtn/sign"));
            Assert.True(Shown("gameUI/luckBtn/sign"));
            Assert.False(Shown("gameUI/gachaBtn/gachaSign"));

            Click("gameUI/giftBtn");
            Click("giftUI/getBtn");
            // Setting luckTime to now hides the luck badge, the same way claiming the gift hides
            // the gift badge.
            Player.luckTime = DateTime.Now;
            EngineHost.Frames(35);
            Assert.False(Shown("gameUI/giftBtn/sign"));
            Assert.False(Shown("gameUI/luckBtn/sign"));

            // With 100 gold the gacha badge appears once the menu has been left and reopened
            // through gachaUI.
            Game.addGold(100);
            Click("gameUI/gachaBtn");
            Click("gachaUI/homeBtn");
            Assert.True(Shown("gameUI/gachaBtn/gachaSign"));
        }

        [Fact]
        public void ConnectTextMirrorsAndGachaRotationsTurn()
        {
            Text source = new GameObject("source").AddComponent<Text>();
            source.text = "a";
            ConnectText mirror = new GameObject("mirror").AddComponent<ConnectText>();
            mirror.text = source;
            // ConnectText copies its source's text into its own Text on each frame, so a change
            // shows only after a frame.
            EngineHost.Frame();
            Assert.Equal("a", mirror.GetComponent<Text>().text);
            source.text = "b";
            EngineHost.Frame();
            Assert.Equal("b", mirror.GetComponent<Text>().text);

            var cube = new GameObject("gachaCube");
            cube.transform.localScale = Vector3.zero;
            cube.AddComponent<GachaCubeRotation>();
            GachaEffectRotation effect = new GameObject("effect").AddComponent<GachaEffectRotation>();
            effect.speed = new Vector3(0, 0, 30);
            // After 1.5 s the cube has grown from zero scale to full size and turned about 15
            // degrees around y. The effect's speed is in degrees per second: 30 × 1.5 = 45 degrees
            // around z.
            Wait(1.5f);
            Assert.Equal(Vector3.one, cube.transform.localScale);
            Assert.InRange(cube.transform.rotation.eulerAngles.y, 13f, 17f);
            Assert.InRange(effect.transform.rotation.eulerAngles.z, 44f, 46f);
        }

        [Fact]
        public void TaskLevelRangeIncludesMiniLevelExcludesMaxLevel()
        {
            // The level range includes miniLevel and excludes maxLevel: task 1 is offered at level
            // 4 but not at 5, while tasks 2 and 8 start at 5.
            Player.level = 4;
            var ids = Game.getCangetTask().Select(t => t.id).ToList();
            Assert.Contains(1, ids);
            Assert.DoesNotContain(2, ids);
            Assert.DoesNotContain(8, ids);
            Player.level = 5;
            ids = Game.getCangetTask().Select(t => t.id).ToList();
            Assert.Contains(2, ids);
            Assert.Contains(8, ids);
            Assert.DoesNotContain(1, ids);
            Assert.All(Game.getCangetTask(), t => Assert.InRange(5, t.miniLevel, t.maxLevel - 1));
            Player.level = 1000;
            // At level 1000 every configured task is offered, in config order.
            Assert.Equal(Config.tasks, Game.getCangetTask());
        }

        [Fact]
        public void GetLanguageReplacesPlaceholdersInOrder()
        {
            LanguageManager language = PersistentSingleton<LanguageManager>.Instance;
            // Arguments replace {0}, {1} and so on by their index; placeholders without an
            // argument stay as they are, and an unknown key comes back unchanged.
            Assert.Equal("Reward: 5 coins, 7 exp", language.getLanguage("TaskUI.reward", new[] { "5", "7" }));
            Assert.Equal("Reward: 5 coins, {1} exp", language.getLanguage("TaskUI.reward", new[] { "5" }));
            Assert.Equal("Reward: {0} coins, {1} exp", language.getLanguage("TaskUI.reward"));
            Assert.Equal("No.such", language.getLanguage("No.such", new[] { "5" }));
        }

        [Fact]
        public void TaskCountsOnlyItsTypeCompletesOnceAndOnceTasksRestartEachRound()
        {
            // Task 17 counts fallCube with a target of 20: rotateCube is ignored, 18 + 1 gives 19,
            // and adding 5 stops at 20 and returns true only on that completing call.
            Player.task = ConfigTask(17);
            Player.taskId = 17;
            Player.taskCurrentCount = 18;
            Assert.False(Player.processTask(TargetType.rotateCube, 5));
            Assert.False(Player.processTask(TargetType.fallCube, 1));
            Assert.Equal(19, Player.taskCurrentCount);
            Assert.True(Player.processTask(TargetType.fallCube, 5));
            Assert.Equal(20, Player.taskCurrentCount);
            Assert.False(Player.processTask(TargetType.fallCube, 1));
            Assert.Equal(20, Player.taskCurrentCount);
            // A completed task keeps its count through clearTaskCount and getNewTask.
            Player.clearTaskCount();
            Game.getNewTask();
            Assert.Equal(20, Player.taskCurrentCount);

            Player.taskCurrentCount = 7;
            // With task 17 incomplete, both getNewTask and clearTaskCount reset the count to 0, so
            // it restarts every round.
            Game.getNewTask();
            Assert.Equal(0, Player.taskCurrentCount);
            Player.taskCurrentCount = 7;
            Player.clearTaskCount();
            Assert.Equal(0, Player.taskCurrentCount);

            // Task 1 keeps its 7 through both calls, so its progress carries across rounds.
            Player.task = ConfigTask(1);
            Player.taskId = 1;
            Player.taskCurrentCount = 7;
            Player.clearTaskCount();
            Game.getNewTask();
            Assert.Equal(7, Player.taskCurrentCount);

            Player.taskCurrentCount = 50;
            // rewardTask(2) turns the empty purse into 60 gold and clears the task.
            Game.rewardTask(2);
            Assert.Equal(60, Player.gold);
            Assert.Null(Player.task);
        }

        [Fact]
        public void ExperienceCarriesOverSeveralLevels()
        {
            UI.gameOverUI.open();
            EngineHost.Frame();
            // 140 experience from level 1: 50 reaches level 2, 80 reaches level 3, and 10 remain
            // out of the 120 level 3 needs.
            Game.addExp(50 + 80 + 10);
            Assert.Equal("3", Text("assetUI/levelLable"));
            Assert.Equal(10f / 120, Fill("assetUI/expImg"), 3);
            // The game-over panel counts levels up one at a time, about one per second, then
            // closes itself.
            Assert.Equal("1", Text("gameOverUI/levelLable"));
            Wait(1.1f);
            Assert.Equal("2", Text("gameOverUI/levelLable"));
            Wait(1.1f);
            Assert.Equal("3", Text("gameOverUI/levelLable"));
            Wait(1.1f);
            Assert.False(Shown("gameOverUI/levelPanel"));
            Assert.Equal(10, (int)Saved("player.json", "experience"));

            // 10 + 110 fills level 3's 120 exactly, leaving level 4 with 0.
            Game.addExp(110);
            Assert.Equal(4, Player.level);
            Assert.Equal(0, Player.experience);
            Player.level = 15;
            // From level 15, 2500 experience leaves level 17 with 500, so levels 15 and 16
            // together need 2000.
            Game.addExp(2500);
            Assert.Equal(17, Player.level);
            Assert.Equal(500, Player.experience);
        }
    }
}
