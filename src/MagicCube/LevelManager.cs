/*
 * Runs one round of a falling-block puzzle. A 2x2x2 block of eight cubes is spawned above a grid
 * of cells, turned about the vertical axis in 90-degree steps, and dropped by key, swipe, drag or
 * countdown; four of its cubes land in the lowest free cells of columns 0 and 1 and the other four
 * are destroyed. Update dispatches on gameState. While GAMING, each frame animates the rotation
 * and runs the countdown, and whenever isCheckRemove is set and every grid cube has landed, it
 * removes same-colored groups, checks for game over and lets cubes fall into gaps. Score, combo,
 * per-color counts and task progress live in fields that startGame resets and showGameOver
 * reports, so createGrid must have built grids before any cube or per-frame logic runs.
 */
using System.Collections;
using System.Collections.Generic;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using Random = UnityEngine.Random;

namespace MagicCube
{
    /// <summary>
    /// A single persistent instance holds all round state, and UI, input and game managers reach it
    /// through Instance.
    /// </summary>
    public class LevelManager : PersistentSingleton<LevelManager>
    {
        #region public vars

        /// <summary>
        /// Removal sounds are played in turn: currentAudio advances modulo the array length after
        /// each play, so with three clips the order is 0, 1, 2, 0. The array must be non-empty
        /// before any removal sound plays.
        /// </summary>
        public AudioClip[] removeAudio;
        /// <summary>
        /// Prefab paths indexed by cube color, used when a power effect is attached to a cube of
        /// that color.
        /// </summary>
        public string[] powerPreNames;
        int currentAudio = 0;
        public AudioClip swipeAudio;

        /// <summary>
        /// Parent object of the eight spawned cubes while they hang above the grid; it is null
        /// between a drop and the next spawn and after a relive or clearLevel.
        /// </summary>
        GameObject bigObj;
        
        /// <summary>
        /// targetRotate is the accumulated Euler angle the block is turning toward, and startRotate
        /// is where the current turn began; the per-frame step blends between them over rotateTime
        /// seconds.
        /// </summary>
        Vector3 targetRotate;
        Vector3 startRotate;
        float currentRotateTime;
        /// <summary>
        /// Duration of one 90-degree turn in seconds; it is also the divisor of the blend, so it
        /// must be above zero.
        /// </summary>
        public float rotateTime = 1f;
        bool isRotate = false;
        /// <summary>
        /// Grid dimensions in cells; x is the column and y the row, with row 0 at the bottom.
        /// </summary>
        public int xSize;
        public int ySize;
        /// <summary>
        /// The chance of a random power, in percent, starts at GoldRewardRandomMax each round and
        /// drops by GoldRewardRandomReduce each time one is granted; GoldReward is the coin amount
        /// the ADD_GOLD power pays.
        /// </summary>
        public int GoldRewardRandomMax = 50;
        public int GoldRewardRandomReduce = 5;
        public int GoldReward = 1;

        #endregion

        #region private vars

        /// <summary>
        /// Cell components indexed [x, y]; a cell's cube field is null when the cell is empty.
        /// </summary>
        Grid[,] grids;
        /// <summary>
        /// The eight cubes of the block currently hanging above the grid, in the same order as pos.
        /// </summary>
        List<Cube> bigCube = new List<Cube>();
        /// <summary>
        /// Number of consecutive removal passes that cleared something; it feeds the score bonus
        /// and, when reset, maxCombo.
        /// </summary>
        int combo = 0;
        int maxCombo = 0;
        /// <summary>
        /// Set by every drop so that a drop whose first removal pass clears nothing resets combo,
        /// while empty passes later in the same chain leave it alone.
        /// </summary>
        bool checkCombo = false;
        /// <summary>
        /// One row per quarter turn (0, 90, 180, 270 degrees of y); each row lists the four indices
        /// into pos that land in slots 0 to 3 for that turn. Row 0, {0, 1, 2, 3}, is the z = -0.5
        /// layer.
        /// </summary>
        int[,] cubeIndexRef = {{0, 1, 2, 3}, {1, 5, 3, 7}, {5, 4, 7, 6}, {4, 0, 6, 2}};
        /// <summary>
        /// Each row holds the four cubes opposite the same row of cubeIndexRef; row 0, {4, 5, 6,
        /// 7}, is the z = +0.5 layer.
        /// </summary>
        int[,] cubeBackIndexRef = {{4, 5, 6, 7}, {0, 4, 2, 6}, {1, 0, 3, 2}, {5, 1, 7, 3}};
        /// <summary>
        /// Current percent chance used by RandomRewardGold; with 50 and 5 it goes 50, 45, 40 and so
        /// on, and once it is 0 or less no further power is granted that round.
        /// </summary>
        int CurrentGoldRewardRandom = 0;
        int clearPrize = 0;
        
        /// <summary>
        /// Local corner offsets of the eight cubes. The index bits encode the position, with bit 0
        /// for x, bit 1 for y and bit 2 for z: index 5 (binary 101) is (+0.5, -0.5, +0.5).
        /// </summary>
        Vector3[] pos = new Vector3[]
        {
            new Vector3(-0.5f, -0.5f, -0.5f),
            new Vector3(0.5f, -0.5f, -0.5f),
            new Vector3(-0.5f, 0.5f, -0.5f),
            new Vector3(0.5f, 0.5f, -0.5f),
            new Vector3(-0.5f, -0.5f, 0.5f),
            new Vector3(0.5f, -0.5f, 0.5f),
            new Vector3(-0.5f, 0.5f, 0.5f),
            new Vector3(0.5f, 0.5f, 0.5f),
        };

        /// <summary>
        /// The four pos indices that land for the current targetRotate; entry j goes to grid slot
        /// (j % 2, j / 2), so entry 0 is the lower left and entry 3 the upper right.
        /// </summary>
        int[] cubeIndex;

        int score = 0;
        int gold = 0;
        /// <summary>
        /// Seconds left before the hanging block drops on its own; it is reloaded from the level's
        /// fall time on each spawn.
        /// </summary>
        float countdown = 3f;
        /// <summary>
        /// Lockout after a spawn that blocks fallBigCube until the block has finished moving to
        /// startPos; it counts down only while bigObj exists.
        /// </summary>
        float currentFallBigCD = 0f;
        bool isCountDown = false;
        /// <summary>
        /// Drives Update's dispatch; most input handlers and createBigCube act only while it equals
        /// GAMING.
        /// </summary>
        int gameState = GameState.UNSTART;
        [HideInInspector] public int level = 0;
        /// <summary>
        /// Resting point of a freshly spawned block, recomputed in createBigCube from gridPos and
        /// ySize.
        /// </summary>
        Vector3 startPos = new Vector3(0, 17, 0);
        public Vector3 gridPos = new Vector3(0, 0, 0);
        /// <summary>
        /// Total drops this round; it is never reset between levels, so each levelUP entry is
        /// compared against the running total.
        /// </summary>
        int fallCount = 0;
        /// <summary>
        /// Requests a removal pass; it is set by a drop, a relive, a successful removal or a cube
        /// sliding down, and cleared by a pass that removes nothing.
        /// </summary>
        bool isCheckRemove;
        /// <summary>
        /// Lets a drag trigger at most one action until the finger lifts, a turn finishes, a swipe
        /// ends or the game resumes.
        /// </summary>
        bool isDrag;
        /// <summary>
        /// Relives left this round; overGame offers a relive while it is above zero and decrements
        /// it on every call.
        /// </summary>
        int reliveCount = 1;
        bool isRelive;
        public float countdownTime = 3f;
        /// <summary>
        /// Used both as the iTween duration of the spawn move and as the drop lockout, so the block
        /// cannot drop before it arrives.
        /// </summary>
        public float fallBigCD = 0.2f;
        /// <summary>
        /// Seconds of GAMING time this round; each whole-second boundary adds one second of
        /// lasting-time task progress.
        /// </summary>
        float gameTime;
        int gameTimeSec;

        /// <summary>
        /// Per-round counters that the end-of-round tasks read to decide whether "only" and "no
        /// color" tasks were met.
        /// </summary>
        int rotateLeftCount;
        int rotateRightCount;
        int redRemoveCount;
        int yellowRemoveCount;
        int greenRemoveCount;
        int blueRemoveCount;
        int cubeRemoveCount;
        int cleanUpCount;

        /// <summary>
        /// Row of cubeIndexRef and cubeBackIndexRef that matches the current rotation.
        /// </summary>
        int indexRef = 0;
        /// <summary>
        /// Folder name under "cube/" from which the four color prefabs are loaded.
        /// </summary>
        public string cubeName = "cube";

        public int reviveCost = 100;

        /// <summary>
        /// Pool of explosion effects; InitExplodeEffect points it at the prefab of the chosen cube
        /// set.
        /// </summary>
        public SimpleObjectPooler ExplodePooler;

        #endregion

        void Start()
        {
        }

        public void startFirstGame()
        {
            UIManager.Instance.ctrSelectUI.open();
        }

        /// <summary>
        /// Resets every per-round field, picks the cube set, builds the grid and the first block,
        /// and opens the level UI; a call while already GAMING does nothing.
        /// </summary>
        public void startGame()
        {
            //start game only when the game is not start,if game is gaming do nothing.
            if (gameState == GameState.GAMING)
                return;

            // The state has to be GAMING before createBigCube runs, since that method returns
            // without spawning in any other state.
            gameState = GameState.GAMING;
            gameTime = 0f;
            gameTimeSec = 0;
            gold = 0;
            score = 0;
            level = 0;
            fallCount = 0;
            reliveCount = 1;
            isRelive = false;
            combo = 0;
            maxCombo = 0;
            clearPrize = 0;
            rotateRightCount = 0;
            rotateLeftCount = 0;
            redRemoveCount = 0;
            yellowRemoveCount = 0;
            greenRemoveCount = 0;
            blueRemoveCount = 0;
            cubeRemoveCount = 0;
            cleanUpCount = 0;
            currentFallBigCD = 0f;
            // The power chance restarts at its maximum each round.
            CurrentGoldRewardRandom = GoldRewardRandomMax;
            
            // A negative cubeID means a random set from the player's owned IDs, so ownerCubeIDs
            // must then hold at least one entry.
            int useCubeID = GameManager.Instance.player.cubeID;

            if (useCubeID < 0)
            {
                int index = Random.Range(0, GameManager.Instance.player.ownerCubeIDs.Count);
                useCubeID = GameManager.Instance.player.ownerCubeIDs[index];
            }

            // The set's name selects the cube prefab folder and its explode field selects the
            // removal effect.
            Data.CubeItem def = ConfigManager.Instance.getCubeItemByID(useCubeID);
            cubeName = def.name;
            InitExplodeEffect(def);

            GameManager.Instance.getNewTask();
            // The grid is created before the block because createBigCube derives startPos from
            // gridPos and ySize, and every later scan indexes grids.
            createGrid();
            createBigCube();
            UIManager.Instance.levelUI.open();
            UIManager.Instance.assetUI.showLevelItem(false);
            UIManager.Instance.levelUI.setScore(0);
            UIManager.Instance.taskUI.open(1);
        }

        /// <summary>
        /// Repoints the pooler at "explode/" plus the item's explode name and rebuilds it, so the
        /// old pool contents are replaced by this set's effect.
        /// </summary>
        public void InitExplodeEffect(Data.CubeItem item)
        {
            ExplodePooler.GameObjectToPool = GameManager.Instance.getPrefab("explode/" + item.explode);
            ExplodePooler.Init();
        }

        /// <summary>
        /// Only a running game can pause; the per-frame step stops because Update runs nothing in
        /// PAUSE.
        /// </summary>
        public void pauseGame()
        {
            if (gameState != GameState.GAMING)
                return;
            gameState = GameState.PAUSE;
            UIManager.Instance.pauseUI.open();
        }

        /// <summary>
        /// Switches to GAMING from any other state, including UNSTART and OVER. isDrag is cleared
        /// so the first drag after resuming is accepted.
        /// </summary>
        public void resumeGame()
        {
            if (gameState == GameState.GAMING)
                return;
            gameState = GameState.GAMING;
            isDrag = false;
        }

        /// <summary>
        /// Hands the decline of a relive to the relive UI, which decides what follows.
        /// </summary>
        public void cancelRelive()
        {
            UIManager.Instance.reliveUI.CancelRelive();
        }

        /// <summary>
        /// Continues a finished round: the hanging block is destroyed, about half the landed cubes
        /// are removed without score, and a new block is spawned.
        /// </summary>
        public void reliveGame()
        {
            isRelive = true;
            //remove all
            if (bigCube != null)
            {
                // The block's cubes are destroyed one by one and then bigObj itself; the list is
                // cleared so fallBigCube and removeAllCube see no stale entries.
                for (int i = 0; i < bigCube.Count; i++)
                {
                    Cube cube = bigCube[i];
                    if (cube != null)
                    {
                        Destroy(cube.gameObject);
                    }
                }

                bigCube.Clear();
                Destroy(bigObj);
                bigObj = null;
            }

            UIManager.Instance.levelUI.open();
            int cubeColor = Random.Range(0, CubeColor.Colors.Length - 1);
            Vector3 removePos = Vector3.zero;

            HashSet<string> set = new HashSet<string>();

            // Random.Range(0, 100) yields 0 to 99, so rand <= 50 keeps 51 of 100 values, giving
            // each occupied cell a 51% chance of being cleared.
            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    Grid grid = grids[x, y];
                    int rand = Random.Range(0, 100);
                    if (grid.cube && rand <= 50)
                    {
                        string key = getKey(x, y);
                        set.Add(key);
                    }
                }
            }

            // Each key is parsed back to x and y; removePos ends as the last cell visited, and the
            // sound below plays only when that cell is not (0, 0).
            foreach (string key in set)
            {
                int[] xys = gridXYBySet(key);
                int x = xys[0];
                int y = xys[1];
                removePos.x = x;
                removePos.y = y;

                if (grids[x, y].cube)
                {
                    StartCoroutine(
                        createRemoveEffect(
                            grids[x, y].transform.position,
                            grids[x, y].cube.cubeColor
                        )
                    );
                    Destroy(grids[x, y].cube.gameObject);
                    grids[x, y].cube = null;
                }
            }

            if (!removePos.Equals(Vector3.zero))
            {
                SoundManager.Instance.PlaySound(removeAudio[currentAudio], removePos, 1f);
                currentAudio = ++currentAudio % removeAudio.Length;
            }

            // Clearing cubes leaves gaps, so a removal pass is requested; it also runs checkFall,
            // which lets the cubes above drop.
            isCheckRemove = true;
            // The state is set back to GAMING before createBigCube, which spawns nothing in any
            // other state.
            gameState = GameState.GAMING;
            createBigCube();
            processTaskUseRelive();
        }

        /// <summary>
        /// Posts the round's play time, best combo, removal and clean-up counts, score and one play
        /// to the player statistics, runs the end-of-round tasks, shows the result screen and
        /// saves.
        /// </summary>
        public void showGameOver()
        {
            int gameSecounds = (int) gameTime;

            GameManager.Instance.player.statistics.AddPlayTime(gameSecounds);
            
            GameManager.Instance.player.statistics.setMaxCombo(maxCombo);
            GameManager.Instance.player.statistics.AddEliminateCount(cubeRemoveCount);
            GameManager.Instance.player.statistics.AddCleanUpCount(cleanUpCount);
            GameManager.Instance.player.statistics.AddTotalScore(score);
            GameManager.Instance.player.statistics.AddPlayCount(1);

            // These tasks are judged once per round: for example, rotate-left-only advances when
            // no right turn was counted, which includes a round with no turns at all.
            processTaskMaxCombo(maxCombo);
            processTaskRotateLeftOnly();
            processTaskRotateRightOnly();
            processTaskNoRedRemove();
            processTaskNoYellowRemove();
            processTaskNoGreenRemove();
            processTaskNoBlueRemove();
            processTaskNoCubeRemove();
            processTaskStartGameTimes();

            // The per-color counts and the round's coin total are passed to the result screen
            // before gold is reset below.
            UIManager.Instance.gameOverUI.open(score, redRemoveCount, yellowRemoveCount, greenRemoveCount, blueRemoveCount,
                gold);
            UIManager.Instance.taskUI.open(0);
            UIManager.Instance.levelUI.close();
            GameManager.Instance.saveData();
            AchievementManager.Instance.SumbitAll();

            // Coins were already credited through GameManager.addGold as they were collected, so
            // this only clears the per-round total.
            if (gold > 0)
            {
                gold = 0;
            }
        }

        /// <summary>
        /// Ends play once; repeat calls while OVER return at once.
        /// </summary>
        void overGame()
        {
            if (gameState == GameState.OVER)
                return;

            gameState = GameState.OVER;

            //relive before over game
            if (reliveCount > 0)
            {
                // The relive screen opens in mode 1 when the player has a free revive and in mode
                // 0 otherwise.
                if (GameManager.Instance.player.freerevive)
                {
                    UIManager.Instance.reliveUI.open(1);
                }
                else
                {
                    UIManager.Instance.reliveUI.open(0);
                }
            }
            else
            {
                showGameOver();
            }

            // Decremented after either branch, so reliveCount starts at 1, the first game over
            // offers a relive and the next one goes straight to showGameOver.
            reliveCount--;
        }

        /// <summary>
        /// Clears every grid cube and every block cube with an effect, awarding no score; the
        /// block's slots are set to null in place and bigObj is left in the scene.
        /// </summary>
        public void removeAllCube()
        {
            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    if (grids[x, y].cube)
                    {
                        StartCoroutine(
                            createRemoveEffect(
                                grids[x, y].transform.position,
                                grids[x, y].cube.cubeColor
                            )
                        );
                        Destroy(grids[x, y].cube.gameObject);
                        grids[x, y].cube = null;
                    }
                }
            }

            for (int i = 0; i < bigCube.Count; i++)
            {
                if (bigCube[i])
                {
                    StartCoroutine(
                        createRemoveEffect(
                            bigCube[i].transform.position,
                            bigCube[i].cubeColor
                        )
                    );
                    Destroy(bigCube[i].gameObject);
                    bigCube[i] = null;
                }
            }

            // One sound plays at the origin for the whole clear.
            SoundManager.Instance.PlaySound(removeAudio[currentAudio], Vector3.zero, 1f);
            currentAudio = ++currentAudio % removeAudio.Length;
        }

        /// <summary>
        /// Takes the four slots from getFreeGrids and reports the game as over when any slot is
        /// empty, meaning column 0 or 1 has fewer than two free cells. A null array counts as not
        /// over.
        /// </summary>
        public bool isGameOver(Grid[,] gs)
        {
            if (gs == null)
                return false;
            for (int i = 0; i < 2; i++)
            {
                for (int j = 0; j < 2; j++)
                {
                    if (gs[i, j] == null)
                    {
                        return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Counts a drop and raises the level when the running total reaches
        /// CubeLevel.levelUP[level]. Example with levelUP {5, 12, 20}: the cap is 2, level 1 starts
        /// on the 5th drop and level 2 on the 12th, after which the method returns early and stops
        /// counting.
        /// </summary>
        public void addFallCount()
        {
            int levelCounts = CubeLevel.levelUP.Length - 1;
            if (level >= levelCounts)
            {
                level = levelCounts;
                return;
            }

            // levelUP is read at the current level before fallCount increases, so the drop that
            // reaches the threshold is the one that raises the level.
            int count = CubeLevel.levelUP[level];
            fallCount++;
            if (fallCount >= count)
            {
                level++;
                if (level >= levelCounts)
                {
                    level = levelCounts;
                }
            }
        }

        /// <summary>
        /// Drops the hanging block: its four cubes for the current rotation are handed to the
        /// lowest free cells of columns 0 and 1, the rest are destroyed, and a new block is
        /// spawned.
        /// </summary>
        public void fallBigCube()
        {
            // A drop is refused during the spawn lockout or while any grid cube is still moving; a
            // countdown that hit zero then retries every frame until one of these clears.
            if (currentFallBigCD > 0)
                return;
            if (!isCubeAllStand())
                return;

            Grid[,] gs = getFreeGrids();
            // Marks the start of a new chain so the first removal pass after this drop can reset
            // combo.
            checkCombo = true;
            // A full column means the block cannot land, so nothing moves; the per-frame step
            // detects the same state and calls overGame.
            if (isGameOver(gs)) return;

            addFallCount();
            
            int[] cubeCurrentIndex = new int[4];
            for (var i = 0; i < cubeCurrentIndex.Length; i++)
            {
                cubeCurrentIndex[i] = cubeBackIndexRef[indexRef, i];
            }

            // The block is snapped to the target angle so a drop made mid-turn uses the
            // orientation that cubeIndex was computed for.
            bigObj.transform.rotation = Quaternion.Euler(targetRotate);
            for (int i = 0; i < bigCube.Count; i++)
            {
                Cube ce = bigCube[i];
                bool noFall = true;

                // Each cube is detached before bigObj is destroyed below, so landed cubes survive
                // it.
                ce.transform.parent = null;
                for (int j = 0; j < cubeIndex.Length; j++)
                {
                    // Slot j is fed by cube cubeIndex[j]; slot j's column is j % 2 and its height
                    // is j / 2. Example at rotation 0: cube 2 (upper left) matches j = 2 and goes
                    // to gs[0, 1], the second free cell of column 0.
                    int cIndex = cubeIndex[j];
                    if (cIndex == i)
                    {
                        int xIndex = getGridX(j);
                        int yIndex = getGridY(j);

                        Grid g = gs[xIndex, yIndex];

                        // The "Cube" tag lets clearLevel find landed cubes after they leave
                        // bigObj.
                        ce.name = "cube:" + xIndex + "," + yIndex;
                        ce.tag = "Cube";
                        ce.setGrid(g, 0.2f);
                        noFall = false;
                    }
                }

                // Cubes that are not in cubeIndex belong to the other layer and are discarded.
                if (noFall)
                {
                    Destroy(ce.gameObject);
                }
            }

            SoundManager.Instance.PlaySound(swipeAudio, bigObj.transform.position, 1f);

            if (isGameOver(gs))
                return;

            // The list is cleared and the parent destroyed before createBigCube replaces both.
            bigCube.Clear();
            Destroy(bigObj);
            bigObj = null;
            isCheckRemove = true;
            processTaskFallCube();
            createBigCube();
        }

        /// <summary>
        /// Gathers, per column, the two lowest empty cells from the bottom up into a 2x2 array
        /// indexed [column, slot]; only columns 0 and 1 are read. Example with ySize 6 and column 0
        /// filled at rows 0 to 3: gs[0,0] is row 4 and gs[0,1] is row 5; with only row 5 free,
        /// gs[0,1] stays null.
        /// </summary>
        Grid[,] getFreeGrids()
        {
            Grid[,] gs = new Grid[2, 2];

            int ax = 0;
            for (int i = 0; i < ySize; i++)
            {
                Grid g = grids[0, i];
                if (g.cube == null)
                {
                    gs[0, ax] = g;
                    ax++;
                    if (ax > 1)
                    {
                        break;
                    }
                }
            }

            int ay = 0;
            for (int i = 0; i < ySize; i++)
            {
                Grid g = grids[1, i];
                if (g.cube == null)
                {
                    gs[1, ay] = g;
                    ay++;
                    if (ay > 1)
                    {
                        break;
                    }
                }
            }

            return gs;
        }

        /// <summary>
        /// Random.Range with int bounds excludes the maximum, so a colorCount of 3 yields colors 0
        /// to 2. createBigCube loads only four color prefabs, so colorCount must not exceed 4.
        /// </summary>
        int randomCubeColor()
        {
            int colorCount = CubeLevel.colorCount[level];
            return Random.Range(0,colorCount);
        }

        /// <summary>
        /// Drop countdown for the current level, read once per spawn.
        /// </summary>
        float getFallTime()
        {
            return CubeLevel.fallTime[level];
        }

        /// <summary>
        /// Spawns a new block of eight random-colored cubes, moves it into place, resets rotation
        /// and restarts the countdown; it does nothing unless the state is GAMING.
        /// </summary>
        public void createBigCube()
        {
            if (gameState != GameState.GAMING)
                return;

            // The block rests 1.5 units above the top row. Example: gridPos.y 0 and ySize 6 give a
            // y of 7.5, with the spawn point 5 units higher at 12.5.
            startPos.x = gridPos.x;
            startPos.y = gridPos.y + ySize + 1.5f;
            startPos.z = gridPos.z;
            bigCube = new List<Cube>();
            GameObject[] patterns = new GameObject[4];
            for (int i = 0; i < patterns.Length; i++)
            {
                // Prefab paths are "cube/<cubeName>/color0" to "color3", indexed by color number.
                patterns[i] = GameManager.Instance.getPrefab(
                    "cube/" + cubeName + "/color" + i
                );
            }

            // The parent starts at the origin, so each cube instantiated at pos[i] keeps pos[i] as
            // its local offset once it is parented.
            bigObj = new GameObject();
            for (int i = 0; i < pos.Length; i++)
            {
                int color = randomCubeColor();

                GameObject cube = Instantiate(
                    patterns[color],
                    pos[i],
                    Quaternion.identity
                );

                Cube ce = cube.AddComponent<Cube>();
                ce.setColor(color);
                ce.name = "cube:" + i;
                bigCube.Add(ce);

                ce.transform.parent = bigObj.transform;
                bigObj.name = "bigObj";
            }

            // The block appears 5 units above startPos, and moveBigObj slides it down over
            // fallBigCD seconds.
            bigObj.transform.position = startPos + new Vector3(0, 5, 0);
            moveBigObj(bigObj);
            targetRotate = Vector3.zero;
            // A new block starts unrotated, so cubeIndex is reset to row 0.
            setCubeIndexByRotate(new Vector3(0, 0, 0));
            startCountDown();
            isDrag = false;
            isRotate = false;
            // The drop lockout equals the spawn move time, so the block cannot drop before it
            // arrives.
            currentFallBigCD = fallBigCD;
        }

        void moveBigObj(GameObject obj)
        {
            iTween.MoveTo(obj, startPos, fallBigCD);
        }

        void startCountDown()
        {
            countdown = getFallTime();
            isCountDown = true;
        }

        /// <summary>
        /// Builds xSize by ySize cells from the "grid" prefab. Cell centers sit at x = gridPos.x -
        /// 0.5 + x and y = gridPos.y + 1 + y, so columns 0 and 1 are at -0.5 and +0.5, matching the
        /// block's corner offsets.
        /// </summary>
        public void createGrid()
        {
            grids = new Grid[xSize, ySize];
            GameObject pattern = GameManager.Instance.getPrefab("grid");
            Vector3 gridBegin = new Vector3(0, 0, 0);
            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    gridBegin.x = gridPos.x + (-0.5f + x * 1);
                    gridBegin.y = gridPos.y + 1 + y * 1;
                    gridBegin.z = gridPos.z;

                    GameObject gridObj = Instantiate(pattern, gridBegin, Quaternion.identity);
                    grids[x, y] = gridObj.GetComponent<Grid>();

                    gridObj.name = "gird " + x + "_" + y;
                }
            }
        }

        /// <summary>
        /// Starts a turn by angle; the sound plays only when no turn is in progress. The new turn
        /// begins at the previous target, not at the angle currently shown, so a turn made
        /// mid-animation continues from where the last one was headed.
        /// </summary>
        void rotateBigObj(Vector3 angle)
        {
            if (!isRotate)
            {
                SoundManager.Instance.PlaySound(swipeAudio, bigObj.transform.position, 1f);
            }

            startRotate = targetRotate;
            targetRotate += angle;
            currentRotateTime = 0;
            isRotate = true;
            // cubeIndex is updated at once, so a drop during the animation already uses the new
            // orientation.
            setCubeIndexByRotate(targetRotate);

            processTaskRotateCube();
            // Positive y turns count as left and negative as right, matching the arrow keys and
            // swipe directions.
            if (angle.y < 0)
            {
                rotateRightCount++;
            }
            else if (angle.y > 0)
            {
                rotateLeftCount++;
            }
        }

        /// <summary>
        /// Normalizes the y angle to 0 to 359 and picks the matching row of cubeIndexRef. Example:
        /// -90 becomes -90 % 360 = -90, then 270, giving row 3, {4, 0, 6, 2}, the x = -0.5 face.
        /// Angles that are not multiples of 90 fall back to row 0.
        /// </summary>
        void setCubeIndexByRotate(Vector3 angle)
        {
            cubeIndex = new int[4];
            indexRef = 0;
            // The cast truncates, and C# % keeps the sign of the dividend, hence the correction
            // for negatives below.
            int yrotate = (int) (angle.y);
            yrotate %= 360;
            if (yrotate < 0)
            {
                yrotate = 360 + yrotate;
            }

            if (yrotate == 0 || yrotate == 360)
            {
                indexRef = 0;
            }
            else if (yrotate == 90)
            {
                indexRef = 1;
            }
            else if (yrotate == 180)
            {
                indexRef = 2;
            }
            else if (yrotate == 270)
            {
                indexRef = 3;
            }

            for (var i = 0; i < cubeIndex.Length; i++)
            {
                cubeIndex[i] = cubeIndexRef[indexRef, i];
            }
        }

        /// <summary>
        /// Takes an effect from the pool, activates it and places it at pos; the work runs before
        /// the first yield, so the effect appears in the same frame StartCoroutine is called.
        /// </summary>
        IEnumerator createRemoveEffect(Vector3 pos, int cubeColor = 0)
        {
            GameObject effect = ExplodePooler.GetPooledGameObject();
            effect.SetActive(true);
            effect.transform.position = pos;
            yield return true;
        }

        void createPower(Cube cube)
        {
            StartCoroutine(createPowerEffect(cube));
        }

        /// <summary>
        /// Instantiates the prefab named by the cube's color in powerPreNames and hands it to the
        /// cube, which then carries a power that checkRemove reads when the cube is removed.
        /// </summary>
        IEnumerator createPowerEffect(Cube cube)
        {
            GameObject pre = GameManager.Instance.getPrefab(
                powerPreNames[cube.cubeColor]
            );

            GameObject effect = Instantiate(pre);
            cube.setPower(effect);
            yield return true;
        }

        /// <summary>
        /// Linear search returning the first index holding value, or -1 when it is absent.
        /// </summary>
        int removeIndexOf(List<int> list, int value)
        {
            for (int i = 0; i < list.Count; i++)
            {
                if (list[i] == value)
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// For every empty cell, pulls down the nearest cube above it in the same column; later
        /// cells in the scan see the updated column.
        /// </summary>
        void checkFall()
        {
            for (int xi = 0; xi < xSize; xi++)
            {
                for (int yi = 0; yi < ySize; yi++)
                {
                    if (grids[xi, yi].cube == null)
                    {
                        findFall(xi, yi);
                    }
                }
            }
        }

        /// <summary>
        /// Walks up past empty cells to the first occupied one and moves it into the empty cell.
        /// Moving a cube sets isCheckRemove so the new stacking is scanned for matches.
        /// </summary>
        public void findFall(int x, int y)
        {
            // Example: cubes at rows 0 and 3 with row 1 empty: yindex skips row 2 and stops at 3,
            // that cube moves to row 1, and row 3 is emptied.
            int yindex = y + 1;
            while (yindex < ySize && grids[x, yindex].cube == null)
            {
                yindex++;
            }
            if (yindex < ySize)
            {
                grids[x, yindex].cube.setGrid(grids[x, y], 0.1f);
                grids[x, yindex].cube = null;
                isCheckRemove = true;
            }
        }

        /// <summary>
        /// Slot index to column for the 2-wide layout: i = 3 gives x = 1.
        /// </summary>
        public int getGridX(int i)
        {
            return i % 2;
        }

        /// <summary>
        /// Slot index to row: i = 3 gives y = 1.
        /// </summary>
        public int getGridY(int i)
        {
            return i / 2;
        }

        /// <summary>
        /// Inverse of getGridX and getGridY: (1, 1) gives 3.
        /// </summary>
        public int getGridIndex(int x, int y)
        {
            return x + y * 2;
        }

        /// <summary>
        /// Cell key "x_y" used in the hash sets; gridXYBySet parses it back.
        /// </summary>
        string getKey(int x, int y)
        {
            return x + "_" + y;
        }

        /// <summary>
        /// Flood fill over the four neighbors: every cell joined to (x, y) through same-colored
        /// neighbors is added to set. Each cell is marked before recursing, so none is entered
        /// twice and the return value counts the cells reached, the start included.
        /// </summary>
        public int checkColor(int x, int y, HashSet<string> set)
        {
            set.Add(getKey(x, y));
            int left = 0;

            // A neighbor qualifies only when it is inside the grid, not yet visited, and both
            // cells hold cubes of the same color.
            if (
                x > 0 &&
                !set.Contains(
                        getKey(x - 1, y)
                    )
                &&
                grids[x - 1, y].cube &&
                grids[x, y].cube &&
                grids[x - 1, y].cube.cubeColor == grids[x, y].cube.cubeColor
            )
            {
                set.Add(getKey(x - 1, y));
                left = checkColor(x - 1, y, set);
            }

            int right = 0;
            if (
                x < xSize - 1 &&
                !set.Contains(
                        getKey(x + 1, y)
                    )
                &&
                grids[x + 1, y].cube &&
                grids[x, y].cube &&
                grids[x + 1, y].cube.cubeColor == grids[x, y].cube.cubeColor
            )
            {
                set.Add(getKey(x + 1, y));
                right = checkColor(x + 1, y, set);
            }

            int top = 0;
            if (
                y > 0 &&
                !set.Contains(
                        getKey(x, y - 1)
                    )
                &&
                grids[x, y - 1].cube &&
                grids[x, y].cube &&
                grids[x, y - 1].cube.cubeColor == grids[x, y].cube.cubeColor
            )
            {
                set.Add(getKey(x, y - 1));
                top = checkColor(x, y - 1, set);
            }

            int bottom = 0;
            if (
                y < ySize - 1 &&
                !set.Contains(
                        getKey(x, y + 1)
                    )
                &&
                grids[x, y + 1].cube &&
                grids[x, y].cube &&
                grids[x, y + 1].cube.cubeColor == grids[x, y].cube.cubeColor
            )
            {
                set.Add(getKey(x, y + 1));
                bottom = checkColor(x, y + 1, set);
            }

            // Example: a straight vertical run of three same-colored cells started from the middle
            // returns 1 from each end plus 1 for itself, so 3.
            return left + right + top + bottom + 1;
        }

        /// <summary>
        /// Parses "x_y" back into {x, y}: "1_4" gives {1, 4}.
        /// </summary>
        public int[] gridXYBySet(string key)
        {
            int[] vs = new int[2];
            string[] keySplit = key.Split('_');
            vs[0] = int.Parse(keySplit[0]);
            vs[1] = int.Parse(keySplit[1]);
            return vs;
        }

        /// <summary>
        /// Refreshes the level UI with the current task's progress; with no active task it shows
        /// nothing.
        /// </summary>
        private void setTaskProgress()
        {
            Data.Player player = GameManager.Instance.player;
            if (player.task == null)
                return;

            UIManager.Instance.levelUI.setTaskProgress(
                player.taskCurrentCount,
                player.task.targetCount
            );
        }

        private void processTaskRotateCube()
        {
            int type = Data.TargetType.rotateCube;
            GameManager.Instance.processTask(type, 1);
            setTaskProgress();
        }

        /// <summary>
        /// End-of-round check: counts when no right turn was made this round.
        /// </summary>
        private void processTaskRotateLeftOnly()
        {
            int type = Data.TargetType.rotateLeftOnly;
            if (rotateRightCount <= 0)
            {
                GameManager.Instance.processTask(type, 1);
            }
        }

        private void processTaskRotateRightOnly()
        {
            int type = Data.TargetType.rotateRightOnly;
            if (rotateLeftCount <= 0)
            {
                GameManager.Instance.processTask(type, 1);
            }
        }

        private void processTaskNoRedRemove()
        {
            int type = Data.TargetType.noRedRemove;
            if (redRemoveCount <= 0)
            {
                GameManager.Instance.processTask(type, 1);
            }
        }

        private void processTaskNoYellowRemove()
        {
            int type = Data.TargetType.noYellowRemove;
            if (yellowRemoveCount <= 0)
            {
                GameManager.Instance.processTask(type, 1);
            }
        }

        private void processTaskNoGreenRemove()
        {
            int type = Data.TargetType.noGreenRemove;
            if (greenRemoveCount <= 0)
            {
                GameManager.Instance.processTask(type, 1);
            }
        }

        private void processTaskNoBlueRemove()
        {
            int type = Data.TargetType.noBlueRemove;
            if (blueRemoveCount <= 0)
            {
                GameManager.Instance.processTask(type, 1);
            }
        }

        /// <summary>
        /// Counts when nothing at all was removed this round.
        /// </summary>
        private void processTaskNoCubeRemove()
        {
            int type = Data.TargetType.noCubeRemove;
            if (cubeRemoveCount <= 0)
            {
                GameManager.Instance.processTask(type, 1);
            }
        }

        private void processTaskFallCube()
        {
            int type = Data.TargetType.fallCube;
            GameManager.Instance.processTask(type, 1);
            setTaskProgress();
        }

        private void processTaskRemoveCube()
        {
            int type = Data.TargetType.removeCube;
            GameManager.Instance.processTask(type, 1);
            setTaskProgress();
        }
        
        private void processTaskStartGameTimes()
        {
            int type = Data.TargetType.totalGamesTimes;
            GameManager.Instance.processTask(type, 1);
        }

        private void processTaskLastingTime(int sec)
        {
            int type = Data.TargetType.lastingTime;
            GameManager.Instance.processTask(type, sec);
            setTaskProgress();
        }

        private void processTaskCollecteCoin()
        {
            int type = Data.TargetType.collecteCoin;
            GameManager.Instance.processTask(type, 1);
            setTaskProgress();
        }

        private void processTaskRemove6OneTime()
        {
            int type = Data.TargetType.remove6OneTime;
            GameManager.Instance.processTask(type, 1);
            setTaskProgress();
        }

        private void processTaskMaxCombo(int combo)
        {
            int type = Data.TargetType.combo;
            GameManager.Instance.processTask(type, combo);
        }

        private void processTaskUseRelive()
        {
            int type = Data.TargetType.useRelive;
            GameManager.Instance.processTask(type, 1);
        }

        public void processTaskShare()
        {
            int type = Data.TargetType.share;
            GameManager.Instance.processTask(type, 1);
        }

        private void processTaskScored(int scoreADD)
        {
            int type = Data.TargetType.scored;
            GameManager.Instance.processTask(type, scoreADD);
            setTaskProgress();
        }

        private void processTasCleanAll()
        {
            int type = Data.TargetType.clearAll;
            GameManager.Instance.processTask(type, 1);
            setTaskProgress();
        }

        private void processTaskRemove8OneTime()
        {
            int type = Data.TargetType.remove8OneTime;
            GameManager.Instance.processTask(type, 1);
            setTaskProgress();
        }

        /// <summary>
        /// Maps colors 0 to 3 to the red, yellow, green and blue removal tasks; any other color is
        /// passed as type 0.
        /// </summary>
        private void processTaskByRemoveCube(int cubeColor)
        {
            int type = 0;

            if (cubeColor == 0)
            {
                type = Data.TargetType.removeRed;
            }
            else if (cubeColor == 1)
            {
                type = Data.TargetType.removeYellow;
            }
            else if (cubeColor == 2)
            {
                type = Data.TargetType.removeGreen;
            }
            else if (cubeColor == 3)
            {
                type = Data.TargetType.removeBlue;
            }

            GameManager.Instance.processTask(type, 1);
            setTaskProgress();
        }


        /// <summary>
        /// Colors 0 to 3 each have their own counter, while cubeRemoveCount counts every removed
        /// cube of any color.
        /// </summary>
        void addRemoveCount(int cubeColor)
        {
            if (cubeColor == 0)
            {
                redRemoveCount++;
            }
            else if (cubeColor == 1)
            {
                yellowRemoveCount++;
            }
            else if (cubeColor == 2)
            {
                greenRemoveCount++;
            }
            else if (cubeColor == 3)
            {
                blueRemoveCount++;
            }

            cubeRemoveCount++;
        }

        /// <summary>
        /// Rolls 0 to 99 against the current percent chance; on success a random grid cube gets a
        /// power and the chance is lowered for the rest of the round.
        /// </summary>
        void RandomRewardGold()
        {
            int rand = Random.Range(0, 100);
            if (rand < CurrentGoldRewardRandom)
            {
                randomCreatePower();
                CurrentGoldRewardRandom -= GoldRewardRandomReduce;
            }
        }

        /// <summary>
        /// One removal pass: finds every same-colored group of three or more cells, destroys them,
        /// scores the pass with combo and clean-board bonuses, and fires any power found on a
        /// removed cube. It returns whether any cell was marked.
        /// </summary>
        bool checkRemove()
        {
            HashSet<string> set = new HashSet<string>();
            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    Grid grid = grids[x, y];
                    var key = getKey(x, y);
                    // Cells already marked for removal are skipped; cells from smaller groups are
                    // flooded again from each start but add nothing.
                    if (
                        (grid) &&
                        (grid.cube) &&
                        !set.Contains(key)
                    )
                    {
                        HashSet<string> check = new HashSet<string>();
                        checkColor(x, y, check);
                        // A group needs at least three connected cells; pairs stay on the board.
                        if (check.Count > 2)
                        {
                            foreach (string s in check)
                            {
                                set.Add(s);
                            }
                        }
                    }
                }
            }

            Vector3 removePos = Vector3.zero;
            int removeCount = 0;
            int powerID = -1;
            foreach (string key in set)
            {
                int[] xys = gridXYBySet(key);
                int x = xys[0];
                int y = xys[1];
                removePos.x = x;
                removePos.y = y;

                if (grids[x, y].cube)
                {
                    // Only the first removed cube that yields a power ID of 0 or more decides the
                    // power used for this pass.
                    if (powerID <= -1)
                    {
                        powerID = grids[x, y].cube.getPowerID();
                    }

                    int cubeColor = grids[x, y].cube.cubeColor;
                    addRemoveCount(cubeColor);
                    processTaskByRemoveCube(cubeColor);
                    processTaskRemoveCube();

                    StartCoroutine(
                        createRemoveEffect(
                            grids[x, y].transform.position,
                            grids[x, y].cube.cubeColor
                        )
                    );
                    Destroy(grids[x, y].cube.gameObject);
                    grids[x, y].cube = null;
                }

                removeCount++;
            }

            if (removeCount > 0)
            {
                // Each pass that removes something extends the combo, whether it follows a drop or
                // a fall within the same chain.
                combo++;
                if (combo >= 2)
                {
                    UIManager.Instance.levelUI.setCombo(combo);

                    // From the third consecutive pass, combo - 2 is added as bonus. Example: combo
                    // 3 with 3 cubes removed gives removeCount 4, so score rises by 4, and by 8 if
                    // the board is also empty afterwards.
                    int endCombo = combo - 2;
                    removeCount += endCombo;
                    if (endCombo > 0)
                    {
                        UIManager.Instance.levelUI.setPrize(endCombo);
                    }
                }

                score += removeCount;
                // An empty board doubles this pass's score and counts one clean-up.
                if (isCleanAll())
                {
                    UIManager.Instance.levelUI.setCleanAll();
                    processTasCleanAll();
                    cleanUpCount++;

                    score += removeCount;
                }
                RandomRewardGold();

                UIManager.Instance.levelUI.setScore(score);
                // The power fires before isCheckRemove is set, so cubes it recolors are scanned
                // again on the next pass.
                if (powerID >= 0)
                {
                    userPower(powerID);
                }

                isCheckRemove = true;

                //run score task
                processTaskScored(removeCount);
                //is reset combo
                if (checkCombo)
                {
                    // Clearing the flag keeps later empty passes in this chain from resetting
                    // combo.
                    checkCombo = false;
                }
            }
            else
            {
                isCheckRemove = false;
                //reset combo=0
                if (checkCombo)
                {
                    // maxCombo is updated only here, when a combo is reset.
                    if (combo > maxCombo)
                    {
                        maxCombo = combo;
                    }

                    combo = 0;
                }
            }

            // The 8 and 6 thresholds count marked cells, so a pass of 8 advances both tasks.
            if (set.Count >= 8)
            {
                processTaskRemove8OneTime();
            }

            if (set.Count >= 6)
            {
                processTaskRemove6OneTime();
            }

            // As elsewhere, the sound plays only when the last key visited is not cell (0, 0).
            if (!removePos.Equals(Vector3.zero))
            {
                SoundManager.Instance.PlaySound(removeAudio[currentAudio], removePos, 1f);
                currentAudio = ++currentAudio % removeAudio.Length;
            }

            return set.Count > 0;
        }

        /// <summary>
        /// Picks one occupied cell uniformly at random and attaches a power to its cube; an empty
        /// board gets nothing.
        /// </summary>
        void randomCreatePower()
        {
            List<Grid> gl = new List<Grid>();
            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    if (grids[x, y].cube)
                    {
                        gl.Add(grids[x, y]);
                    }
                }
            }

            if (gl.Count > 0)
            {
                int c = Random.Range(0, gl.Count);
                createPower(gl[c].cube);
            }
        }

        /// <summary>
        /// Picks a random color among all CubeColor.Colors and repaints every grid cube of that
        /// color with a second random color, which may equal the first; nothing happens when no
        /// cube has the first color.
        /// </summary>
        void randomColorPower()
        {
            int r = Random.Range(0, CubeColor.Colors.Length);
            List<Grid> gs = new List<Grid>();
            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    if (grids[x, y].cube && grids[x, y].cube.cubeColor == r)
                    {
                        gs.Add(grids[x, y]);
                    }
                }
            }

            if (gs.Count > 0)
            {
                r = Random.Range(0, CubeColor.Colors.Length);
                for (int i = 0; i < gs.Count; i++)
                {
                    gs[i].cube.setColor(r);

                    StartCoroutine(
                        createRemoveEffect(
                            gs[i].transform.position,
                            r
                        )
                    );
                }
            }
        }

        /// <summary>
        /// Applies a power only while GAMING: ADD_GOLD pays GoldReward coins, GREEN_KILL and
        /// RED_KILL both run randomColorPower, and TIME_STOP halts the drop countdown until the
        /// next spawn restarts it.
        /// </summary>
        void userPower(int id)
        {
            if (gameState != GameState.GAMING)
                return;
            if (id == PowerID.ADD_GOLD)
            {
                gold += GoldReward;
                GameManager.Instance.addGold(GoldReward, true);
                UIManager.Instance.assetUI.setGoldAdd(GoldReward);
                SoundManager.Instance.playGoldSound();

                processTaskCollecteCoin();
            }
            else if (id == PowerID.GREEN_KILL)
            {
                randomColorPower();
            }
            else if (id == PowerID.RED_KILL)
            {
                randomColorPower();
            }
            else if (id == PowerID.TIME_STOP)
            {
                stopCountdown();
            }
        }

        public void stopCountdown()
        {
            isCountDown = false;
        }

        /// <summary>
        /// Removes every grid cube of one color and adds one point per cube, without combo, tasks,
        /// effects on counters or a follow-up removal pass.
        /// </summary>
        public void removeByColor(int cubeColor)
        {
            Vector3 removePos = Vector3.zero;
            int removeCount = 0;
            HashSet<string> set = new HashSet<string>();
            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    Grid grid = grids[x, y];
                    if (grid.cube && grid.cube.cubeColor == cubeColor)
                    {
                        string key = getKey(x, y);
                        set.Add(key);
                    }
                }
            }

            foreach (string key in set)
            {
                int[] xys = gridXYBySet(key);
                int x = xys[0];
                int y = xys[1];
                removePos.x = x;
                removePos.y = y;

                if (grids[x, y].cube)
                {
                    StartCoroutine(
                        createRemoveEffect(
                            grids[x, y].transform.position,
                            grids[x, y].cube.cubeColor
                        )
                    );
                    Destroy(grids[x, y].cube.gameObject);
                    grids[x, y].cube = null;
                }

                removeCount++;
            }

            // removeCount counts the keys, which here all held a cube, so it equals the number
            // destroyed.
            if (removeCount > 0)
            {
                score += removeCount;
                UIManager.Instance.levelUI.setScore(score);
            }

            if (!removePos.Equals(Vector3.zero))
            {
                SoundManager.Instance.PlaySound(removeAudio[currentAudio], removePos, 1f);
                currentAudio = ++currentAudio % removeAudio.Length;
            }
        }

        //是否已清屏
        public bool isCleanAll()
        {
            // Returns true only when no cell holds a cube; checkRemove uses it to award the
            // clean-board bonus.
            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    if (grids[x, y].cube && grids[x, y].cube != null)
                    {
                        return false;
                    }
                }
            }

            return true;
        }

        //是否所有的方块都已落下
        public bool isCubeAllStand()
        {
            // True when every grid cube reports it is standing, so a board with no cubes also
            // counts as settled; drops and removal passes wait on this.
            int standCount = 0;
            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    if (grids[x, y].cube && grids[x, y].cube.isStand())
                    {
                        standCount++;
                    }
                }
            }

            return standCount >= getCount();
        }

        /// <summary>
        /// Number of occupied cells, the target that isCubeAllStand compares its standing count
        /// against.
        /// </summary>
        int getCount()
        {
            int count = 0;

            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    if (grids[x, y].cube)
                    {
                        count++;
                    }
                }
            }

            return count;
        }

        /// <summary>
        /// Keyboard control, active only while GAMING with a block hanging: the left arrow turns
        /// +90, the right arrow -90, and the down arrow drops.
        /// </summary>
        public void OnKeyDonw(KeyCode code)
        {
            if (gameState != GameState.GAMING)
                return;

            if (bigObj)
            {
                if (code == KeyCode.LeftArrow)
                {
                    rotateBigObj(new Vector3(0, 90, 0));
                }

                if (code == KeyCode.RightArrow)
                {
                    rotateBigObj(new Vector3(0, -90, 0));
                }

                // The up arrow clears every cube of color 1 through removeByColor.
                if (code == KeyCode.UpArrow)
                {
                    removeByColor(1);
                }

                if (code == KeyCode.DownArrow)
                {
                    if (bigObj)
                    {
                        fallBigCube();
                    }
                }
            }
        }

        /// <summary>
        /// Lifting the finger rearms drag handling for the next gesture.
        /// </summary>
        public void OnFingerUp(Lean.Touch.LeanFinger finger)
        {
            isDrag = false;
        }

        /// <summary>
        /// Turns or drops the block from a drag, acting at most once per drag and only when the
        /// dpad setting is not 0.
        /// </summary>
        public void OnFingerDrag(Lean.Touch.LeanFinger finger)
        {
            if (gameState != GameState.GAMING)
                return;

            if (bigObj == null)
                return;

            if (isDrag)
                return;
            //setting close DPAD
            if (GameManager.Instance.setting.dpad == 0)
                return;


            // Frame movements under 200 squared pixels, about 14.1 pixels, are ignored.
            if (finger.DeltaScreenPosition.sqrMagnitude < 200) return;

            Vector3 dragVector = finger.DeltaScreenPosition.normalized;
            // dot is the cosine between the drag and straight up. Leftward or rightward drags with
            // dot >= -0.5, within 120 degrees of up, turn the block, and dot <= -0.8, within about
            // 37 degrees of straight down, drops it. Example: delta (-10, -12) normalizes to
            // (-0.64, -0.77), dot -0.77, so nothing happens, yet the drag is still used up.
            float dot = Vector2.Dot(dragVector, Vector2.up);
            if (dragVector.x < 0 && dot >= -0.5f)
            {
                rotateBigObj(new Vector3(0, 90, 0));
            }
            else if (dragVector.x > 0 && dot >= -0.5f)
            {
                rotateBigObj(new Vector3(0, -90, 0));
            }
            else if (dot <= -0.8f)
            {
                fallBigCube();
            }

            // Set even when no branch acted, so the rest of this drag is ignored.
            isDrag = true;
        }

        /// <summary>
        /// Acts on the dominant axis of a finished swipe: mostly down drops and mostly left or
        /// right turns. The tests are strict, so an exact diagonal matches none of them.
        /// </summary>
        public void OnFingerSwipe(Lean.Touch.LeanFinger finger)
        {
            if (gameState != GameState.GAMING)
                return;

            if (bigObj)
            {
                Vector2 delta = finger.SwipeDelta;
                // delta.y below -|delta.x| means the swipe went down more than sideways.
                if (delta.y < -Mathf.Abs(delta.x))
                {
                    if (bigObj)
                    {
                        fallBigCube();
                    }
                }

                if (delta.x < -Mathf.Abs(delta.y))
                {
                    rotateBigObj(new Vector3(0, 90, 0));
                }

                if (delta.x > Mathf.Abs(delta.y))
                {
                    rotateBigObj(new Vector3(0, -90, 0));
                }

                isDrag = false;
            }
        }

        /// <summary>
        /// Unlike GAMING, the OVER, PAUSE and UNSTART states have no per-frame work, so timers,
        /// rotation and removal all stop.
        /// </summary>
        void GameState_Over()
        {
            
        }

        void GameState_Pasue()
        {
        }

        void GameState_UnStart()
        {
        }

        /// <summary>
        /// Per-frame step of a running round: animate the turn, tick the countdown and spawn
        /// lockout, run a removal pass when requested and the board has settled, then track play
        /// time.
        /// </summary>
        void GameState_Gaming()
        {
            if (bigObj)
            {
                if (isRotate)
                {
                    currentRotateTime += Time.deltaTime;

                    Vector3 roa = bigObj.transform.rotation.eulerAngles;

                    // Clamping currentRotateTime makes the last frame land exactly on
                    // targetRotate; finishing a turn also rearms drag input.
                    if (currentRotateTime >= rotateTime)
                    {
                        currentRotateTime = rotateTime;
                        isRotate = false;
                        isDrag = false;
                    }

                    // Linear blend of Euler angles. Example with rotateTime 1: halfway through a
                    // turn from 0 to 90, y is 45.
                    roa = startRotate + (targetRotate - startRotate) * currentRotateTime / rotateTime;
                    bigObj.transform.rotation = Quaternion.Euler(roa);
                }

                if (isCountDown)
                {
                    countdown -= Time.deltaTime;
                    // On expiry the countdown stays at 0 and fallBigCube is called every frame
                    // until a drop succeeds, since the next spawn is what reloads the countdown.
                    if (countdown <= 0f)
                    {
                        countdown = 0f;
                        currentAudio = 0;
                        fallBigCube();
                    }

                    if (UIManager.Instance.levelUI)
                    {
                        UIManager.Instance.levelUI.setTime(countdown);
                        // The clock shakes during the last 1.5 seconds.
                        if (countdown <= 1.5f)
                        {
                            UIManager.Instance.levelUI.ShakeClock();
                        }
                    }
                }

                if (currentFallBigCD > 0f)
                {
                    currentFallBigCD -= Time.deltaTime;
                    if (currentFallBigCD <= 0f)
                    {
                        currentFallBigCD = 0f;
                    }
                }
            }


            // Removal waits until every cube has landed, so groups are judged on final positions.
            if (isCheckRemove && isCubeAllStand())
            {
                checkRemove();
                // After removal, a column 0 or 1 with fewer than two free cells ends the game
                // before gaps are filled.
                Grid[,] gs = getFreeGrids();
                if (isGameOver(gs))
                {
                    overGame();
                    return;
                }

                // Cubes slide into gaps after the removal; any move sets isCheckRemove, so the
                // next settled frame runs another pass and chains form.
                checkFall();
            }

            // Progress is added once per whole-second change: if one frame moves gameTime from 4.9
            // to 6.1, only one second is added.
            gameTime += Time.deltaTime;
            int gameTimeSecNow = (int) gameTime;
            if (gameTimeSec != gameTimeSecNow)
            {
                processTaskLastingTime(1);
                gameTimeSec = gameTimeSecNow;
            }
        }

        /// <summary>
        /// Tears down a round: destroys landed cubes found by their "Cube" tag, every cell, and the
        /// hanging block, then empties the effect pool; a second call returns at once because grids
        /// is null.
        /// </summary>
        public void clearLevel()
        {
            if (grids == null)
                return;

            gameState = GameState.UNSTART;

            // Landed cubes are found by tag because they no longer have a parent to destroy them
            // with.
            GameObject[] allCubes = GameObject.FindGameObjectsWithTag("Cube");
            for (int i = 0; i < allCubes.Length; i++)
            {
                Destroy(allCubes[i]);
            }

            for (int x = 0; x < xSize; x++)
            {
                for (int y = 0; y < ySize; y++)
                {
                    Destroy(grids[x, y].gameObject);
                }
            }

            // Block cubes are still children of bigObj and are not yet tagged, so destroying
            // bigObj removes them.
            if (bigObj)
            {
                Destroy(bigObj);
                bigObj = null;
            }

            grids = null;
            ExplodePooler.Clean();
        }

        /// <summary>
        /// Dispatches on gameState each frame; only GAMING has per-frame work.
        /// </summary>
        void Update()
        {
            if (gameState == GameState.UNSTART)
            {
                GameState_UnStart();
            }
            else if (gameState == GameState.GAMING)
            {
                GameState_Gaming();
            }
            else if (gameState == GameState.PAUSE)
            {
                GameState_Pasue();
            }
            else if (gameState == GameState.OVER)
            {
                GameState_Over();
            }
        }
    }
}
