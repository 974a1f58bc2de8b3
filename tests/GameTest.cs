using System;
using System.IO;
using System.Linq;
using System.Reflection;
using MagicCube.Example;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace MagicCube.Tests
{
    /// <summary>
    /// Each test starts the example's scene anew, with its own save folder and a fixed seed, and
    /// unloads it afterwards.
    /// </summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly string saveDir = Path.Combine(Path.GetTempPath(), "magiccube-test-" + Guid.NewGuid().ToString("N"));

        protected GameTest()
        {
            Application.persistentDataPath = saveDir;
            UnityEngine.Random.InitState(7);
            // A new scene is a new start of the app: the store's statics are empty again.
            foreach (FieldInfo f in typeof(PurchaserManager).GetFields(BindingFlags.Static | BindingFlags.NonPublic))
            {
                f.SetValue(null, null);
            }
            Scene.Build();
            EngineHost.Frame();
        }

        public void Dispose()
        {
            EngineHost.UnloadScene();
            Directory.Delete(saveDir, true);
        }

        protected static GameManager Game { get { return PersistentSingleton<GameManager>.Instance; } }
        protected static Data.Player Player { get { return Game.player; } }
        protected static LevelManager Level { get { return PersistentSingleton<LevelManager>.Instance; } }
        protected static UIManager UI { get { return PersistentSingleton<UIManager>.Instance; } }

        protected static GameObject Find(string path)
        {
            GameObject go = GameObject.Find("UIManager/" + path);
            Assert.True(go != null, "no object at " + path);
            return go;
        }

        protected static bool Shown(string path) { return Find(path).activeInHierarchy; }

        protected static string Text(string path) { return Find(path).GetComponent<Text>().text; }

        /// <summary>Clicks an active button under UIManager, then runs a frame.</summary>
        protected static void Click(string path)
        {
            Assert.True(Shown(path), path + " is not shown");
            Find(path).GetComponent<Button>().onClick.Invoke();
            EngineHost.Frame();
        }

        protected static void Key(KeyCode key)
        {
            EngineHost.HoldKey(key);
            EngineHost.Frame();
        }

        protected static void Wait(float seconds) { EngineHost.Wait(seconds); }

        protected static string Log(Action action)
        {
            TextWriter old = Console.Out;
            var log = new StringWriter();
            Console.SetOut(log);
            try { action(); }
            finally { Console.SetOut(old); }
            return log.ToString();
        }

        /// <summary>Starts a round from the menu with pad or touch controls.</summary>
        protected static void StartRound(bool pad = true)
        {
            Click("gameUI/startBtn");
            Click(pad ? "ctrSelectUI/dpadBtn" : "ctrSelectUI/touchBtn");
            Wait(0.5f);
        }

        /// <summary>The well's cells, as LevelManager holds them.</summary>
        protected static Grid[,] Well()
        {
            return (Grid[,])typeof(LevelManager).GetField("grids", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Level);
        }

        /// <summary>
        /// Fills the well from the bottom, column by column, with cubes of these colours (-1: empty),
        /// and marks it for the next scan, as a landing does.
        /// </summary>
        protected static void FillWell(int[] column0, int[] column1)
        {
            Grid[,] well = Well();
            int[][] columns = { column0, column1 };
            for (int x = 0; x < 2; x++)
            {
                for (int y = 0; y < columns[x].Length; y++)
                {
                    if (columns[x][y] < 0) continue;
                    var cube = new GameObject("cube").AddComponent<Cube>();
                    cube.tag = "Cube";
                    cube.setColor(columns[x][y]);
                    cube.setGrid(well[x, y], 0f);
                }
            }
            typeof(LevelManager).GetField("isCheckRemove", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(Level, true);
        }

        /// <summary>The colour in each cell of the well, -1 for empty, by column.</summary>
        protected static int[][] Colors()
        {
            Grid[,] well = Well();
            return Enumerable.Range(0, 2).Select(x => Enumerable.Range(0, well.GetLength(1))
                .Select(y => well[x, y].cube ? well[x, y].cube.cubeColor : -1).ToArray()).ToArray();
        }
    }
}
