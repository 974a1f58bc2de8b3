/*
 * Plays rounds of the falling-cube game and checks them: dropping the cluster named bigObj into
 * the two-column well by key, swipe or pad button, turning it, matches, scoring and combos, coins,
 * the speed-up, pause, revive and game over, along with the static Level helpers. The well is read
 * as Grid[column, row] with row 0 at the bottom and eight rows, and Colors() gives each column's
 * colours, with -1 for an empty cell. Facing predicts from the cluster's cube positions which cube
 * each cell will receive, so landings after turns can be checked cube by cube. Overflow fills
 * column 0 to end a round without any match.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using Lean.Touch;
using UnityEngine;
using Xunit;

namespace MagicCube.Tests
{
    public class RoundTests : GameTest
    {
        /// <summary>
        /// Empty cells read as -1, so this counts the cubes now in the well.
        /// </summary>
        static int Landed() { return Colors().SelectMany(c => c).Count(c => c >= 0); }

        /// <summary>
        /// Parsed with the invariant culture so the decimal point is read the same on any machine.
        /// </summary>
        static float Countdown() { return float.Parse(Text("levelUI/timeLable"), CultureInfo.InvariantCulture); }

        /// <summary>
        /// Returns raw text, so the tests match the serializer's exact spacing, as in "\"gold\":
        /// 1,".
        /// </summary>
        string Saved(string file) { return File.ReadAllText(Path.Combine(saveDir, file)); }

        static void ClearWell()
        {
            // Destroys each cube's object and clears the cell reference, so FillWell and later
            // landings start from an empty well.
            foreach (Grid g in Well())
            {
                if (g.cube) UnityEngine.Object.Destroy(g.cube.gameObject);
                g.cube = null;
            }
        }

        /// <summary>Fills column 0 up to one free cell, without a match, and runs the scan.</summary>
        static void Overflow()
        {
            ClearWell();
            // Seven alternating colours in eight rows leave one free cell and no matching pair;
            // one frame is enough for reliveUI to open.
            FillWell(new[] { 0, 1, 0, 1, 0, 1, 0 }, new int[0]);
            EngineHost.Frame();
        }

        static void EndRound()
        {
            Overflow();
            Click("reliveUI/cancelBtn");
        }

        /// <summary>
        /// The cluster's cubes that face the player (in front of its centre), by the cell each should
        /// take: left or right column, the lower or upper of that column's two lowest free cells.
        /// </summary>
        static Dictionary<Grid, Cube> Facing()
        {
            GameObject big = GameObject.Find("bigObj");
            Grid[,] well = Well();
            var cells = new Dictionary<Grid, Cube>();
            foreach (Cube cube in big.GetComponentsInChildren<Cube>(true))
            {
                Vector3 p = cube.transform.position - big.transform.position;
                // Cubes behind the centre are skipped; the rest sort left or right by their x
                // offset.
                if (p.z > 0) continue;
                int x = p.x < 0 ? 0 : 1;
                // Below the centre takes the column's lowest free row and above it the next one,
                // since the front pair lands stacked.
                int y = Enumerable.Range(0, 8).Where(r => !well[x, r].cube).ElementAt(p.y < 0 ? 0 : 1);
                cells[well[x, y]] = cube;
            }
            // Exactly four cubes must face the player and land in four different cells; fewer
            // means two were mapped to the same cell.
            Assert.Equal(4, cells.Count);
            return cells;
        }

        static void AssertLanded(Dictionary<Grid, Cube> cells)
        {
            foreach (KeyValuePair<Grid, Cube> cell in cells) Assert.Same(cell.Value, cell.Key.cube);
        }

        [Theory]
        [InlineData(true)]
        [InlineData(false)]
        public void FirstStartAsksForControlsThatStartTheRoundAndAreSaved(bool pad)
        {
            Click("gameUI/startBtn");
            Assert.True(Shown("ctrSelectUI"));
            Assert.False(Shown("gameUI"));

            Click(pad ? "ctrSelectUI/dpadBtn" : "ctrSelectUI/touchBtn");
            Assert.False(Shown("ctrSelectUI"));
            Assert.True(Shown("levelUI"));
            // The pad shows only when pad controls were chosen, and setting.json stores dpad 0 for
            // pad and 1 for touch.
            Assert.Equal(pad, Shown("levelUI/pad/downBtn"));
            Assert.Contains("\"dpad\": " + (pad ? 0 : 1), Saved("setting.json"));

            Wait(0.5f);
            // A downward swipe drops the cluster only under touch controls; with the pad, nothing
            // lands until downBtn is clicked.
            LeanTouch.OnFingerDrag(new LeanFinger { DeltaScreenPosition = new Vector2(0, -100) });
            LeanTouch.OnFingerUp(new LeanFinger());
            EngineHost.Frame();
            Assert.Equal(pad ? 0 : 4, Landed());
            if (pad)
            {
                Click("levelUI/pad/downBtn");
                Assert.Equal(4, Landed());
            }
        }

        [Fact]
        public void ARoundDropsByKeyTurnsChangeTheLandingAndTheCountdownDrops()
        {
            StartRound();
            Dictionary<Grid, Cube> front = Facing();
            // The down key drops the cluster at once, and each facing cube lands in the cell
            // Facing predicted.
            Key(KeyCode.DownArrow);
            Assert.Equal(4, Landed());
            AssertLanded(front);

            Wait(0.5f);
            Dictionary<Grid, Cube> unturned = Facing();
            Key(KeyCode.LeftArrow);
            // The turn animates, so 1.1 s passes before reading the new facing cubes, which must
            // differ from the ones before the turn.
            Wait(1.1f);
            Dictionary<Grid, Cube> turned = Facing();
            Assert.False(turned.Values.ToHashSet().SetEquals(unturned.Values));
            Key(KeyCode.DownArrow);
            AssertLanded(turned);

            Wait(0.5f);
            float start = Countdown();
            Dictionary<Grid, Cube> next = Facing();
            GameObject big = GameObject.Find("bigObj");
            int frames = 0;
            // Left alone, the cluster drops when the countdown runs out and a new bigObj replaces
            // it; counting frames until then checks the label against real time within 0.2 s, with
            // 300 frames as the limit.
            for (; frames < 300 && GameObject.Find("bigObj") == big; frames++) EngineHost.Frame();
            Assert.InRange(frames * EngineHost.FrameTime, start - 0.2f, start + 0.2f);
            AssertLanded(next);
        }

        [Fact]
        public void MatchesVanishAndScoreWithComboAndClearBonus()
        {
            StartRound();
            // Column 0 holds 0, 1, 2 and column 1 holds 0, 0, 1, 1, 2, 2. The first group of three
            // scores 3 with no combo; after falls the next group brings 6 and Combo x2; the last
            // group empties the well with Combo x3, a bonus and the all-clear label, for 14.
            FillWell(new[] { 0, 1, 2 }, new[] { 0, 0, 1, 1, 2, 2 });
            EngineHost.Frame();
            Assert.Equal("3", Text("levelUI/scoreLable"));
            Assert.Equal("", Text("levelUI/comboLable"));

            // Waits up to 30 frames for the second match instead of a fixed time.
            for (int i = 0; i < 30 && Text("levelUI/scoreLable") == "3"; i++) EngineHost.Frame();
            Assert.Equal("6", Text("levelUI/scoreLable"));
            Assert.Equal("Combo x2", Text("levelUI/comboLable"));
            Assert.Equal("", Text("levelUI/prizeLable"));

            Wait(0.5f);
            Assert.Equal("14", Text("levelUI/scoreLable"));
            Assert.Equal("Combo x3", Text("levelUI/comboLable"));
            Assert.Equal("Bonus +1", Text("levelUI/prizeLable"));
            Assert.Equal("All clear!", Text("levelUI/cleanAllLable"));
            Assert.Equal(0, Landed());
        }

        [Fact]
        public void CubesFallIntoTheGapBeforeTheNextMatch()
        {
            StartRound();
            // The three 0s in column 1 vanish in the first frame and the 2 above them falls to the
            // bottom; half a second later nothing else has scored, so column 0 is untouched and
            // the score stays 3.
            FillWell(new[] { 1, 2, 2, 3 }, new[] { 0, 0, 0, 2 });
            EngineHost.Frame();
            Assert.Equal(new[] { 2, -1 }, Colors()[1].Take(2));
            Wait(0.5f);
            Assert.Equal("3", Text("levelUI/scoreLable"));
            Assert.Equal(new[] { 1, 2, 2, 3 }, Colors()[0].Take(4));
        }

        [Fact]
        public void SpeedLevelRisesAtTheCumulativeFallCounts()
        {
            StartRound();
            // Countdown expected after a given number of drops: 6 s up to the ninth, 5 s from the
            // tenth, 4.5 s from the 25th. Drops count over the whole round, and the range allows
            // 0.15 s that has already run off.
            var countdowns = new Dictionary<int, float> { [9] = 6f, [10] = 5f, [24] = 5f, [25] = 4.5f };
            for (int fall = 1; fall <= 25; fall++)
            {
                ClearWell();
                Key(KeyCode.DownArrow);
                EngineHost.Frame();
                Assert.Equal(4, Landed());
                if (countdowns.TryGetValue(fall, out float seconds)) Assert.InRange(Countdown(), seconds - 0.15f, seconds);
                Wait(0.25f);
            }
        }

        [Fact]
        public void ACoinOnAVanishingCubePaysGold()
        {
            StartRound();
            // A first match with no coin pays nothing, which separates the coin's gold from the
            // match itself.
            FillWell(new[] { 0, 0 }, new[] { 0 });
            EngineHost.Frame();
            Assert.Equal(0, Player.gold);

            FillWell(new[] { 0, 0 }, new[] { 0 });
            // Putting a coin on one vanishing cube pays 1 gold: the +1 label shows at once, and
            // the balance and save follow after a short animation.
            Well()[1, 0].cube.setPower(new GameObject("coin"));
            EngineHost.Frame();
            Assert.Equal(0, Landed());
            Assert.Equal("+1", Text("assetUI/goldAddLable"));
            Wait(0.6f);
            Assert.Equal("1", Text("assetUI/goldLable"));
            Assert.Contains("\"gold\": 1,", Saved("player.json"));
        }

        [Fact]
        public void PauseStopsTheRoundUntilResumed()
        {
            StartRound();
            Click("levelUI/pauseBtn");
            Assert.True(Shown("pauseUI"));
            string time = Text("levelUI/timeLable");
            // While paused, 8 s pass and the down key does nothing; the countdown label stays
            // frozen and no cube lands.
            Wait(8f);
            Key(KeyCode.DownArrow);
            Assert.Equal(time, Text("levelUI/timeLable"));
            Assert.Equal(0, Landed());

            Click("pauseUI/resumeBtn");
            Assert.False(Shown("pauseUI"));
            // After resuming the countdown runs on and the down key works again.
            Assert.True(Countdown() < float.Parse(time, CultureInfo.InvariantCulture));
            Key(KeyCode.DownArrow);
            Assert.Equal(4, Landed());
        }

        [Fact]
        public void ReviveIsRefusedWithoutGoldPaidWithGoldAndOfferedOnceARound()
        {
            StartRound();
            Overflow();
            Assert.True(Shown("reliveUI"));
            Assert.Equal("Revive for 100 coins", Text("reliveUI/costLable"));
            // Without 100 gold the revive is refused, with a message in infoUI and reliveUI left
            // open.
            Click("reliveUI/reliveBtn");
            Assert.True(Shown("reliveUI"));
            Assert.True(Shown("infoUI"));
            Assert.Equal("Not enough coins!", Text("infoUI/msgLable"));

            Game.addGold(100);
            Click("reliveUI/reliveBtn");
            Assert.False(Shown("reliveUI"));
            Assert.Contains("\"gold\": 0,", Saved("player.json"));
            Wait(0.5f);
            Assert.True(Shown("levelUI"));
            // A paid revive removes some of the seven cubes in column 0 so play can go on, and
            // saves the balance of 0.
            Assert.True(Landed() < 7);
            Key(KeyCode.DownArrow);
            Assert.True(Landed() > 0);

            // Only one revive is offered per round: a second overflow goes straight to gameOverUI.
            Overflow();
            Assert.False(Shown("reliveUI"));
            Assert.True(Shown("gameOverUI"));
        }

        [Fact]
        public void FreeReviveCostsNothing()
        {
            Player.freerevive = true;
            StartRound();
            Overflow();
            Assert.Equal("Free revive", Text("reliveUI/costLable"));
            Click("reliveUI/reliveBtn");
            Assert.False(Shown("reliveUI"));
            Assert.True(Shown("levelUI"));
            Assert.Equal(0, Player.gold);
        }

        [Fact]
        public void DecliningTheReviveCountsTheScoreUpKeepsAndReportsANewBest()
        {
            StartRound();
            // This match scores 6 before the round ends, giving a best score to report.
            FillWell(new[] { 2, 2 }, new[] { 2 });
            EngineHost.Frame();
            Overflow();
            string log = Log(() => Click("reliveUI/cancelBtn"));
            Assert.True(Shown("gameOverUI"));
            Assert.False(Shown("levelUI"));
            Assert.Equal("0", Text("gameOverUI/scoreLable"));
            // The game-over score counts up from 0 over about 45 frames; a new best is saved,
            // shown and reported through Social, which Log captures.
            EngineHost.Frames(45);
            Assert.Equal("6", Text("gameOverUI/scoreLable"));
            Assert.Equal("6", Text("gameOverUI/maxScoreLable"));
            Assert.Contains("Social.ReportScore 6 to score", log);
            Assert.Contains("\"maxScore\": 6,", Saved("player.json"));
        }

        [Fact]
        public void GameOverButtonsRankShareRestartContinueAndDraw()
        {
            StartRound();
            FillWell(new[] { 2, 2 }, new[] { 2 });
            EngineHost.Frame();
            EndRound();
            Assert.Contains("Social.ShowLeaderboardUI", Log(() => Click("gameOverUI/rankBtn")));
            Assert.Contains("I scored 6 points", Log(() => Click("gameOverUI/sharedBtn")));
            Assert.True(Shown("gameOverUI"));

            // Restart clears the well and score and spawns a new cluster without going through the
            // menu.
            Click("gameOverUI/restartBtn");
            Assert.False(Shown("gameOverUI"));
            Assert.True(Shown("levelUI"));
            Assert.Equal("0", Text("levelUI/scoreLable"));
            Assert.Equal(0, Landed());
            Assert.NotNull(GameObject.Find("bigObj"));
            // A score of 0 does not beat the best of 6, so nothing is reported and the best stays.
            string log = Log(EndRound);
            Assert.Equal("6", Text("gameOverUI/maxScoreLable"));
            Assert.DoesNotContain("ReportScore", log);

            Click("gameOverUI/continueBtn");
            Assert.False(Shown("gameOverUI"));
            Assert.True(Shown("gameUI"));
            // Continue back to the menu removes every cube and the cluster.
            Assert.Empty(GameObject.FindGameObjectsWithTag("Cube"));
            Assert.Null(GameObject.Find("bigObj"));

            Click("gameUI/startBtn");
            Assert.True(Shown("levelUI"));
            EndRound();
            Click("gameOverUI/gachaBtn");
            Assert.True(Shown("gachaUI"));
            Assert.False(Shown("gameUI"));
            Assert.False(Shown("gameOverUI"));
        }

        [Fact]
        public void CheckColorCountsSameColourOrthogonalGroups()
        {
            StartRound();
            // Column 0 holds 0, 0, 1, 2, 2 and column 1 holds 0, 1, 0, 2, 2. Groups join only
            // across shared sides: the 0s at (0,0), (0,1) and (1,0) make 3, while the 0 at (1,2)
            // touches (0,1) only at a corner and stands alone; the four 2s at the top make 4.
            FillWell(new[] { 0, 0, 1, 2, 2 }, new[] { 0, 1, 0, 2, 2 });
            int Group(int x, int y)
            {
                var set = new HashSet<string>();
                // Level.checkColor takes (column, row) and adds one entry to the set per cube in
                // the group, so the group size must equal the set count.
                int size = Level.checkColor(x, y, set);
                Assert.Equal(size, set.Count);
                return size;
            }
            Assert.Equal(3, Group(0, 0));
            Assert.Equal(3, Group(1, 0));
            Assert.Equal(1, Group(0, 2));
            Assert.Equal(1, Group(1, 1));
            Assert.Equal(1, Group(1, 2));
            Assert.Equal(4, Group(1, 4));
            Assert.Equal(4, Group(0, 3));
        }

        [Fact]
        public void AColumnWithUnderTwoFreeCellsEndsTheRound()
        {
            // A null well is not over; a 2×2 well of empty cells is.
            Assert.False(Level.isGameOver(null));
            Assert.True(Level.isGameOver(new Grid[2, 2]));

            StartRound();
            // Four cubes plus the drop's two per column make 6 of 8, which leaves two free cells
            // and no game over.
            FillWell(new[] { 3, 3, 0, 3 }, new int[0]);
            EngineHost.Frame();
            Key(KeyCode.DownArrow);
            Wait(0.5f);
            Assert.Equal(6, Colors()[0].Count(c => c >= 0));
            Assert.False(Shown("reliveUI"));

            ClearWell();
            // Five cubes plus two make 7 of 8, which leaves one free cell and brings up the
            // revive.
            FillWell(new int[0], new[] { 3, 3, 0, 3, 3 });
            EngineHost.Frame();
            Key(KeyCode.DownArrow);
            Wait(0.5f);
            Assert.True(Shown("reliveUI"));
        }

        [Fact]
        public void TurnsDecideWhichCubesLandInWhichCell()
        {
            StartRound();
            KeyCode l = KeyCode.LeftArrow, r = KeyCode.RightArrow;
            // Turn sequences include a full cycle and more of left turns, three rights, and a left
            // cancelled by a right; each is checked against Facing's prediction.
            foreach (KeyCode[] turns in new[] { new[] { l }, new[] { l, l }, new[] { r }, new[] { r, r, r }, new[] { l, l, l, l, l }, new[] { l, r } })
            {
                ClearWell();
                foreach (KeyCode key in turns) Key(key);
                Wait(1.1f);
                Dictionary<Grid, Cube> front = Facing();
                Key(KeyCode.DownArrow);
                AssertLanded(front);
                Wait(0.3f);
            }
        }
    }
}
