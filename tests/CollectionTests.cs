using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Lean.Touch;
using MagicCube.Data;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SocialPlatforms;
using UnityEngine.UI;
using Xunit;

namespace MagicCube.Tests
{
    public class CollectionTests : GameTest
    {
        /// <summary>
        /// Builds a separate Player and loads it from storage, so any value read from it is what
        /// the game saved.
        /// </summary>
        static Data.Player Saved()
        {
            var saved = new Data.Player();
            saved.load();
            return saved;
        }

        /// <summary>
        /// Passes a finger with a horizontal swipe delta of dx to LeanTouch.OnFingerSwipe, then
        /// runs one frame so the screen can react before the next assertion.
        /// </summary>
        static void Swipe(float dx)
        {
            LeanTouch.OnFingerSwipe(new LeanFinger { SwipeDelta = new Vector2(dx, 0) });
            EngineHost.Frame();
        }

        static void Buy(string id)
        {
            PersistentSingleton<PurchaserManager>.Instance.ProcessPurchase(new PurchaseEventArgs(
                new Product(new ProductDefinition(id, ProductType.Consumable), new ProductMetadata("", id, ""))));
            EngineHost.Frame();
        }

        static Dictionary<string, IAchievement> Achievements()
        {
            IAchievement[] all = null;
            Social.LoadAchievements(a => all = a);
            return all.ToDictionary(a => a.id);
        }

        [Fact]
        public void DrawChargesGivesUnownedCubesSharesAndSelects()
        {
            // A draw costs 100 coins (299 becomes 199 below), so 99 coins is one short: the draw
            // is refused, gold stays at 99 and only cube 1 is owned.
            Player.gold = 99;
            Click("gameUI/gachaBtn");
            Click("gachaUI/gachaBtn");
            Assert.Equal("Not enough coins!", Text("infoUI/msgLable"));
            Wait(4.5f);
            Assert.Equal(new[] { 1 }, Player.ownerCubeIDs);
            Assert.Equal(99, Player.gold);

            Player.gold = 299;
            Click("gachaUI/gachaBtn");
            // The draw button stays hidden while a draw is running.
            Assert.False(Shown("gachaUI/gachaBtn"));
            Wait(4.5f);
            Assert.Equal(new[] { 1, 17 }, Player.ownerCubeIDs);
            Assert.Equal("Rainbow: every colour at once.", Text("gachaUI/desLable"));
            // 299 - 100 = 199 on disk shows that the cost was saved together with the new cube 17.
            Assert.Equal(199, Saved().gold);
            Assert.Contains(17, Saved().ownerCubeIDs);
            // The shared picture is written to gacha.jpg under saveDir, and its first two bytes
            // must be the JPEG start-of-image marker.
            byte[] jpeg = File.ReadAllBytes(Path.Combine(saveDir, "gacha.jpg"));
            Assert.Equal(new byte[] { 0xFF, 0xD8 }, jpeg.Take(2));
            Assert.True(Shown("gachaUI/shareImg"));
            Assert.NotNull(Find("gachaUI/shareImg").GetComponent<RawImage>().texture);
            Assert.Equal("Coin+200", Text("gachaUI/ShareLable"));

            Click("gachaUI/shareBtn");
            EngineHost.Frames(2);
            // Sharing pays the 200 coins named on the label: 199 + 200 = 399.
            Assert.Equal(399, Player.gold);

            // Owning every id from 1 to 17 except 5 leaves cube 5 as the only one a draw can give,
            // so this draw has a known result.
            Player.ownerCubeIDs = Enumerable.Range(1, 17).Where(id => id != 5).ToList();
            Click("gachaUI/homeBtn");
            Click("gameUI/gachaBtn");
            Click("gachaUI/gachaBtn");
            Wait(4.5f);
            Assert.Contains(5, Player.ownerCubeIDs);
            Click("gachaUI/selectBtn");
            Assert.Equal(5, Saved().cubeID);
            Assert.True(Shown("gameUI"));

            // With all 17 cubes owned, the draw screen hides its button and shows the tip instead.
            Click("gameUI/gachaBtn");
            Assert.False(Shown("gachaUI/gachaBtn"));
            Assert.Equal("You own every cube!", Text("gachaUI/tipLabe"));
        }

        [Fact]
        public void WheelGivesFirstCubeThenGoldOrAgainOnceADay()
        {
            Click("gameUI/luckBtn");
            // The first spin gives a new cube, 3 here. The play button then stays hidden, because
            // the day's spin is used up.
            Click("luckUI/playBtn");
            Assert.False(Shown("luckUI/playBtn"));
            Wait(4.5f);
            Assert.Equal("You won a new cube!", Text("infoUI/msgLable"));
            Assert.Equal(3, Player.cubeID);
            Assert.Contains(3, Saved().ownerCubeIDs);
            Assert.False(Shown("luckUI/playBtn"));

            LuckItem[] items = PersistentSingleton<LuckManager>.Instance.luckItems;
            // Only id 2 keeps a weight (1), so the next spin must land on it. The message below
            // shows that item 2 grants another spin.
            foreach (LuckItem item in items) item.weight = item.id == 2 ? 1 : 0;
            // Moving luckTime back one day makes a new spin available.
            Player.luckTime = DateTime.Now.AddDays(-1);
            Click("luckUI/closeBtn");
            Click("gameUI/luckBtn");
            Click("luckUI/playBtn");
            Wait(4.5f);
            Assert.Equal("One more spin!", Text("infoUI/msgLable"));
            Assert.True(Shown("luckUI/playBtn"));

            // Now only id 1 can come up. It pays 100 coins, and the saved total of 100 shows the
            // player had 0 before. The button hides again.
            foreach (LuckItem item in items) item.weight = item.id == 1 ? 1 : 0;
            Click("luckUI/playBtn");
            Wait(4.5f);
            Assert.Equal("Reward: coins +100", Text("infoUI/msgLable"));
            Assert.Equal(100, Saved().gold);
            Assert.False(Shown("luckUI/playBtn"));
        }

        [Fact]
        public void PickerPagesCubesAndSelectsOnlyOwnedOnes()
        {
            // Cube 17 is marked as owned, so it can be selected once the picker reaches it.
            Player.ownerCubeIDs.Add(17);
            Click("gameUI/cubeBtn");
            GameObject input = PersistentSingleton<InputManager>.Instance.gameObject;
            input.SetActive(false);
            input.SetActive(true);
            Assert.Equal("Classic: the cube you started with.", Text("cubeUI/desLable"));
            Assert.True(Shown("cubeUI/selectBtn"));

            // A swipe of -200 moves forward one page to Wood, which is not owned, so the lock
            // button replaces the select button.
            Swipe(-200);
            Assert.Equal("Wood: warm grain, solid as a tree.", Text("cubeUI/desLable"));
            Assert.True(Shown("cubeUI/lockBtn"));
            Assert.False(Shown("cubeUI/selectBtn"));

            // The first +200 goes back to Classic, and the second wraps around to Rainbow (cube
            // 17), so paging wraps from the first page to the last.
            Swipe(200);
            Swipe(200);
            Assert.Equal("Rainbow: every colour at once.", Text("cubeUI/desLable"));
            Assert.False(Shown("cubeUI/lockBtn"));
            Click("cubeUI/selectBtn");
            Assert.Equal(17, Saved().cubeID);
            Assert.False(Shown("cubeUI"));
            Assert.True(Shown("gameUI"));
        }

        [Fact]
        public void ShopFillsItemsDeclinesPurchasesAndGrantsProcessedOnes()
        {
            Click("gameUI/shopBtn");
            Assert.Equal("com.elmerel.mc.removeads", Text("shopUI/item0/titleLable"));
            Assert.Equal("com.elmerel.mc.coin3", Text("shopUI/item5/titleLable"));

            Click("shopUI/item3/buyBtn");
            Assert.False(Shown("maskUI"));
            Assert.Equal(0, Player.gold);
            Assert.Contains("RestorePurchases continuing", Log(() => Click("shopUI/restoreBtn")));
            Assert.False(Shown("maskUI"));

            Buy("com.elmerel.mc.coin1");
            Assert.Equal(1000, Saved().gold);
            Assert.Equal("Purchase complete: coins +1000", Text("infoUI/msgLable"));

            // After removeads is processed, its shop entry (item0) hides while the other items
            // still show.
            Buy("com.elmerel.mc.removeads");
            Assert.True(Saved().removeADS);
            Assert.False(Shown("shopUI/item0"));
            Assert.True(Shown("shopUI/item1"));
        }

        [Fact]
        public void DrawSpinAndNewCubeReportAchievements()
        {
            // start is taken before the draw, so a lastReportedDate at or after it proves the
            // report came from this test.
            DateTime start = DateTime.Now;
            Player.gold = 100;
            Click("gameUI/gachaBtn");
            Click("gachaUI/gachaBtn");
            Wait(4.5f);
            var reported = Achievements();
            Assert.Equal(100, reported["gacha_1"].percentCompleted);
            Assert.True(reported["gacha_5"].lastReportedDate >= start);
            Assert.True(reported["collection_5"].lastReportedDate >= start);
            // 40% matches owning 2 of 5 cubes after one draw; after the spin's new cube, 3 of 5
            // gives the 60% checked below.
            Assert.True(reported["collection_5"].percentCompleted >= 40);

            DateTime spin = DateTime.Now;
            Click("gachaUI/homeBtn");
            Click("gameUI/luckBtn");
            Click("luckUI/playBtn");
            Wait(4.5f);
            reported = Achievements();
            Assert.Equal(100, reported["luckwheel_1"].percentCompleted);
            Assert.True(reported["luckwheel_10"].lastReportedDate >= spin);
            Assert.True(reported["collection_5"].lastReportedDate >= spin);
            Assert.True(reported["collection_5"].percentCompleted >= 60);
        }

        [Fact]
        public void WeightedPicksSkipWeightZeroAndFavourNoItem()
        {
            const int draws = 20;
            var config = PersistentSingleton<ConfigManager>.Instance;
            // Cubes, tasks and wheel items each get weights 0, 1, 1, so the first item must never
            // be picked and the other two should share the picks.
            config.cubeItems = new[] { 0, 1, 1 }.Select((w, i) => new CubeItem { id = i + 1, name = "cube" + (i + 1), des = "Cube.1", weight = w }).ToList();
            config.tasks = new[] { 0, 1, 1 }.Select((w, i) => new Data.Task { id = i + 1, des = "Task.rotateCube", targetType = 1, targetCount = 5, miniLevel = 1, maxLevel = 100, weight = w }).ToList();
            var luck = PersistentSingleton<LuckManager>.Instance;
            // Wheel item i pays 100^i coins (1, 100, 10000), so the final gold total records how
            // often each item came up.
            luck.luckItems = new[] { 0, 1, 1 }.Select((w, i) => new LuckItem { id = i, type = LuckType.Gold, value = (int)Math.Pow(100, i), weight = w }).ToArray();

            var cubes = new int[4];
            Player.statistics.gachaCount = 1;
            for (int i = 0; i < draws; i++)
            {
                // Clearing the owned list every round keeps all cubes unowned, so the single owned
                // cube after a draw is that round's pick.
                Player.ownerCubeIDs.Clear();
                Player.gold = 100;
                PersistentSingleton<GachaManager>.Instance.gacha();
                Wait(2.1f);
                cubes[Player.ownerCubeIDs.Single()]++;
            }

            var tasks = new int[4];
            for (int i = 0; i < draws; i++)
            {
                Player.taskId = 0;
                Game.getNewTask();
                tasks[Player.taskId]++;
            }

            Player.gold = 0;
            Player.statistics.luckCount = 1;
            // A very short wheel time lets each spin finish within one frame.
            luck.spineWheel.wheelTime = 0.01f;
            for (int i = 0; i < draws; i++)
            {
                luck.Wheel(0);
                EngineHost.Frame();
            }
            // Gold is split into base-100 digits, one per wheel item, moved to indexes 1 to 3 to
            // match the cube and task ids. For example, 11 spins on item 1 and 9 on item 2 give
            // 1100 + 90000 = 91100, which becomes {0, 0, 11, 9}. This only holds while every count
            // stays below 100.
            int[] spins = { 0, Player.gold % 100, Player.gold / 100 % 100, Player.gold / 10000 };

            foreach (int[] counts in new[] { cubes, tasks, spins })
            {
                Assert.Equal(0, counts[1]);
                // Each weighted item must get between 5 and 15 of the 20 picks, while the
                // zero-weight item must get none.
                Assert.InRange(counts[2], draws / 4, draws * 3 / 4);
                Assert.InRange(counts[3], draws / 4, draws * 3 / 4);
            }
        }
    }
}
