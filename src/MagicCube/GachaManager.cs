/*
 * Runs the gacha screen, where the player spends gold on a random cube they do not own yet. gacha
 * checks the gold, shakes the placeholder cube and starts doGache. After two seconds doGache
 * deducts the cost, makes a weighted pick among unowned cubes and asks ResManager to load that
 * cube's prefab. OnLoaded then shows the cube, records ownership and the draw count, and saves. It
 * also chains Photo and ShowInfo, which take a screenshot and bring the buttons back. open and
 * close switch the screen on and off, and selectCube equips the last drawn cube through cubeID.
 */
namespace MagicCube {
    using UnityEngine;
    using System.Collections;
    using System.Collections.Generic;
    using NORDEREN;
    using MoreMountains.Tools;
    using MagicCube.Data;

    public class GachaManager : MoreMountains.Tools.PersistentSingleton<GachaManager> {
        /// <summary>
        /// Gold price of one draw. gacha, EnableGacha, CanCacha and checkGachaEnable test it, and
        /// doGache deducts it.
        /// </summary>
        public int gachaCost = 100;
        public Camera cubeCamera;
        public GameObject gachaCube;
        bool isOpen;
        public GameObject cubePos;
        /// <summary>
        /// Instance of the last drawn cube prefab, parented under cubePos. close destroys it, and
        /// doGache destroys it again before each new draw.
        /// </summary>
        private GameObject cube;
        /// <summary>
        /// Placeholder cube that shakes during the draw and is hidden once the result has loaded.
        /// </summary>
        public GameObject randomCube;

        private Vector3 offset = new Vector3(0, 0, 0);
        /// <summary>
        /// Cube id handed out on the player's first draw (gachaCount &lt;= 0) in place of the
        /// random pick. A value of 0 or less turns this override off.
        /// </summary>
        public int firstCube = 17;
        public AudioClip photoSound;
        public GameObject photoEffect;
        public int SharePrize = 200;
        [HideInInspector]
        public int cubeID;
        // Use this for initialization
        void Start() {

        }
        /// <summary>
        /// Resets the placeholder to unit scale at the origin, because the shake in gacha moves it.
        /// It also hides cubePos so that no earlier result is shown.
        /// </summary>
        public void open() {
            isOpen = true;
            gachaCube.SetActive(true);
            cubePos.SetActive(false);
            checkGachaEnable();
            randomCube.SetActive(true);
            randomCube.transform.localScale = Vector3.one;
            randomCube.transform.localPosition = Vector3.zero;
        }
        /// <summary>
        /// Hides the screen and destroys the drawn cube; the placeholder is reset on the next open.
        /// </summary>
        public void close() {
            isOpen = false;
            gachaCube.SetActive(false);
            if (cube) {
                Object.Destroy(cube);
            }
        }
        /// <summary>
        /// True only when the player has at least gachaCost gold and owns fewer cubes than there
        /// are drawable items. Example: 6 items with weight above zero and 6 owned cubes gives
        /// false, even with enough gold.
        /// </summary>
        public bool EnableGacha() {
            var player = PersistentSingleton<GameManager>.Instance.player;

            bool enable = true;
            if (player.gold < gachaCost) {
                enable = false;
            }


            if (player.ownerCubeIDs.Count >= GetCanCahcaCount()) {
                enable = false;
            }
            return enable;
        }

        /// <summary>
        /// Runs the same two tests as EnableGacha, but returns false when GameManager has no player
        /// yet.
        /// </summary>
        public bool CanCacha() {
            var player = PersistentSingleton<GameManager>.Instance.player;
            if (player == null)
                return false;

            bool enable = true;
            if (player.gold < gachaCost) {
                enable = false;
            }
            if (player.ownerCubeIDs.Count >= GetCanCahcaCount()) {
                enable = false;
            }
            return enable;
        }
        /// <summary>
        /// Pushes the current cost and affordability to the gacha UI. setGachaEnable switches the
        /// button off only when the collection limit is reached. The gold test reaches the UI only
        /// through the flag passed to setCost.
        /// </summary>
        void checkGachaEnable() {
            var player = PersistentSingleton<GameManager>.Instance.player;

            bool enable = true;
            if (player.gold < gachaCost) {
                enable = false;
            }

            if (player.ownerCubeIDs.Count >= GetCanCahcaCount()) {
                enable = false;
                PersistentSingleton<UIManager>.Instance.gachaUI.setGachaEnable(enable);
            }
            PersistentSingleton<UIManager>.Instance.gachaUI.setCost(gachaCost, enable);
        }

        /// <summary>
        /// Counts config items with weight above zero, which is how many cubes the gacha can ever
        /// hand out. Items with zero weight never enter a draw.
        /// </summary>
        int GetCanCahcaCount() {
            int count = 0;
            for (var i = 0; i < PersistentSingleton<ConfigManager>.Instance.cubeItems.Count; i++) {
                CubeItem item = PersistentSingleton<ConfigManager>.Instance.cubeItems[i];
                if (item.weight > 0) {
                    count++;
                }
            }
            return count;
        }

        IEnumerator doGache() {
            // The two-second wait matches the length of the shake started in gacha.
            yield return new WaitForSeconds(2f);

            var player = PersistentSingleton<GameManager>.Instance.player;

            List<CubeItem> randomCubes = new List<CubeItem>();
            // Removes the previous result before a new one is loaded into cube.
            if (cube) {
                Object.Destroy(cube);
            }

            // Gold is taken without saving; the save happens in OnLoaded after the new cube has
            // been recorded.
            PersistentSingleton<GameManager>.Instance.addGold(-gachaCost, false);

            int _randomWeightTotal = 0;
            // Builds the pool from unowned items with positive weight, so a random pick never
            // repeats an owned cube. The weight total covers only these items.
            for (var i = 0; i < PersistentSingleton<ConfigManager>.Instance.cubeItems.Count; i++) {
                CubeItem item = PersistentSingleton<ConfigManager>.Instance.cubeItems[i];
                if (!player.hasCube(item.id) && item.weight > 0) {
                    randomCubes.Add(item);
                    _randomWeightTotal += item.weight;
                }
            }
            // With an empty pool nothing is loaded and the coroutine ends here.
            if (randomCubes.Count > 0) {
                // The int overload of Random.Range excludes the upper bound, giving 0 to total
                // minus one, as the example below needs.
                int randomValue = Random.Range(0, _randomWeightTotal);
                int randomMin = 0;
                int index = 0;
                for (var i = 0; i < randomCubes.Count; i++) {
                    int weight = randomCubes[i].weight;
                    var randomMax = randomMin + weight;
                    // Example: weights 5 and 3 give a total of 8 and randomValue 0..7. Values 0..4
                    // pick the first cube and 5..7 pick the second.
                    if (randomValue >= randomMin && randomValue < randomMax) {
                        index = i;
                        break;
                    }
                    randomMin += weight;
                }

                var item = randomCubes[index];
                // On the very first draw the weighted pick is replaced by the firstCube item from
                // the config.
                if (firstCube > 0 && player.statistics.gachaCount <= 0) {
                    item = PersistentSingleton<ConfigManager>.Instance.getCubeItemByID(firstCube);
                }

                CreateCube(item);
            }
        }

        public void gacha() {
            var player = PersistentSingleton<GameManager>.Instance.player;

            if (player.gold >= gachaCost) {
                // The shake uses a 0.2 by 0.3 offset for two seconds. The gacha and home buttons
                // stay hidden until ShowInfo calls ShowBtns.
                iTween.ShakePosition(randomCube, new Vector3(0.2f, 0.3f, 0), 2f);
                PersistentSingleton<UIManager>.Instance.gachaUI.gachaBtn.gameObject.SetActive(false);
                PersistentSingleton<UIManager>.Instance.gachaUI.homeBtn.gameObject.SetActive(false);
                StartCoroutine(doGache());
            }
            else {
                // Not enough gold: only an info message is shown and no coroutine starts.
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.enoughCoin"));
            }
        }
        private void CreateCube(CubeItem data) {
            string name = data.name;

            // The prefab path repeats the item name as both folder and file, so an item named Red
            // loads cube/Red/Red. The item is passed through as the callback parameter for
            // OnLoaded.
            PersistentSingleton<ResManager>.Instance.LoadAsync("cube/" + name + "/" + name, OnLoaded, data);
        }
        private void OnLoaded(GameObject go, object param) {
            var cubeItem = param as CubeItem;
            // Runs when the asynchronous load finishes. The loaded object becomes cube and
            // replaces the placeholder on screen.
            randomCube.SetActive(false);
            cube = go;

            cube.transform.parent = cubePos.transform;
            // The cube is shown at one tenth scale, turned 35 degrees about Y, and given
            // GachaCubeRotation.
            cube.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            cube.transform.localPosition = Vector3.zero;
            cube.transform.localRotation = Quaternion.Euler(0f, 35, 0);
            cube.AddComponent<GachaCubeRotation>();
            cubePos.SetActive(true);

            // Ownership and the draw count are updated before the saveData call below, which also
            // stores the gold deducted in doGache. Raising gachaCount ends the firstCube override.
            PersistentSingleton<GameManager>.Instance.addCube(cubeItem.id);
            PersistentSingleton<GameManager>.Instance.player.statistics.AddGachaCount();
            cubeID = cubeItem.id;
            PersistentSingleton<SoundManager>.Instance.playGachaSound();

            PersistentSingleton<UIManager>.Instance.gachaUI.setDes(PersistentSingleton<LanguageManager>.Instance.getLanguage(cubeItem.des));
            // Photo, then ShowInfo, run in sequence one second apart.
            StartCoroutine(Photo(1));
            PersistentSingleton<AchievementManager>.Instance.SumbitByType(AchievementType.Gacha);

            PersistentSingleton<GameManager>.Instance.saveData();
        }

        /// <summary>
        /// After the delay, shows the optional flash effect and sound, then schedules ShowInfo one
        /// second later.
        /// </summary>
        public IEnumerator Photo(float time) {
            yield return new WaitForSeconds(time);
            if (photoEffect != null) {
                photoEffect.SetActive(true);
            }
            if (photoSound != null) {
                PersistentSingleton<SoundManager>.Instance.PlaySound(photoSound, Vector3.zero);
            }

            StartCoroutine(ShowInfo(1f));

        }

        public IEnumerator ShowInfo(float time) {
            yield return new WaitForSeconds(time);
            // Captures a square as wide as the screen, centred vertically, to gacha.jpg. Example:
            // on a 1080 by 1920 screen the rect starts at y = 960 - 540 = 420 and is 1080 by 1080.
            StartCoroutine(PersistentSingleton<CaptureManager>.Instance.CaptureByRect(new Rect(0, Screen.height / 2 - Screen.width / 2, Screen.width, Screen.width), UnityEngine.Application.persistentDataPath + "/gacha.jpg"));


            // checkGachaEnable refreshes the cost for the new gold and collection size. The gacha
            // button is then switched off regardless of that result.
            checkGachaEnable();
            PersistentSingleton<UIManager>.Instance.gachaUI.setGachaEnable(false);
            PersistentSingleton<UIManager>.Instance.gachaUI.setTip(string.Empty);
            PersistentSingleton<UIManager>.Instance.gachaUI.ShowBtns();
        }
        /// <summary>
        /// Equips the cube from the last draw. Before any draw, cubeID holds its default of 0.
        /// </summary>
        public void selectCube() {
            setCube(cubeID);
        }

        /// <summary>
        /// Sets the player's active cube and saves at once.
        /// </summary>
        void setCube(int cubeID) {
            PersistentSingleton<GameManager>.Instance.player.setCubeID(cubeID);
            PersistentSingleton<GameManager>.Instance.saveData();
        }

        // Update is called once per frame
        public void Update() {

        }
    }
}
