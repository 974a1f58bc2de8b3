/*
 * Runs a weighted lucky wheel. open shows the panel and resets the wheel. Wheel recomputes each
 * LuckItem's working weight for the chosen mode, picks an index and hands it to spineWheel, and
 * OnWheelEnd grants the item at the landed index. A Cube reward is loaded asynchronously through
 * ResManager and shown under cubePos. It is then added to the player, made the current cube and
 * saved. The mode passed to Wheel is kept in _type, and OnWheelEnd reads it to decide which
 * timestamp to write and whether to re-enable the play button.
 */
using System;
using NORDEREN;
using MagicCube.Data;
using MoreMountains.Tools;
using UnityEngine;

namespace MagicCube
{
    /// <summary>
    /// One wheel slot. weight is the base chance and vedioWeight replaces it in mode 1. The three
    /// flags say in which modes the slot can be won at all.
    /// </summary>
    [Serializable]
    public class LuckItem
    {
        public int id;
        public LuckType type;
        /// <summary>
        /// For Gold slots this is the gold amount, and for Cube slots it is the cube ID passed to
        /// hasCube and getCubeItemByID.
        /// </summary>
        public int value;
        public int weight;

        /// <summary>
        /// Scratch value that Wheel rewrites for every slot at the start of each spin, so nothing
        /// carries over between spins.
        /// </summary>
        [HideInInspector]
        public int tmpWeight;
        public int vedioWeight;

        /// <summary>
        /// 免费可用
        /// </summary>
        public bool isFree = true;
        /// <summary>
        /// 视频可用
        /// </summary>
        public bool isVedio = true;
        /// <summary>
        /// 其他可用
        /// </summary>
        public bool isPay = true;

    }

    public class LuckManager : PersistentSingleton<LuckManager>
    {
        private bool isOpen;

        public GameObject luck;
        public GameObject cubePos;
        private GameObject cube;

        public SpineWheel spineWheel;

        public LuckItem[] luckItems;
        /// <summary>
        /// Mode of the latest Wheel call. 0 checks isFree, 1 checks isVedio and uses vedioWeight,
        /// and any other value checks isPay.
        /// </summary>
        private int _type;

        /// <summary>
        /// An index into luckItems, not a LuckItem id. It replaces the weighted pick on the
        /// player's first spin, so it must be below luckItems.Length.
        /// </summary>
        public int firstID = 6;

        private void Start()
        {
        }

        public void open()
        {
            isOpen = true;
            luck.SetActive(true);
            // Hides any cube shown from an earlier Cube reward; OnLoaded turns cubePos back on.
            cubePos.SetActive(false);
            spineWheel.transform.localRotation = Quaternion.Euler(Vector3.zero);
            spineWheel.init(luckItems.Length);
        }

        public void close()
        {
            isOpen = false;
            luck.SetActive(false);
            // Unity's bool conversion is false for a null or destroyed object, so this is skipped
            // when no cube was won since the wheel opened.
            if (cube)
            {
                Destroy(cube);
            }
        }

        /// <summary>
        /// Runs after Wheel has reset tmpWeight. A slot not allowed in the mode drops to 0, mode 1
        /// swaps in vedioWeight, and other modes otherwise keep the current value.
        /// </summary>
        private void setWheelWeightByType(int type, LuckItem item)
        {
            if (type == 0)
            {
                if (item.isFree == false)
                {
                    item.tmpWeight = 0;
                }
            }
            else if (type == 1)
            {
                if (item.isVedio == false)
                {
                    item.tmpWeight = 0;
                }
                else
                {
                    //视频模式
                    item.tmpWeight = item.vedioWeight;
                }
            }
            else
            {
                if (item.isPay == false)
                {
                    item.tmpWeight = 0;
                }
            }
        }

        //根据权重获取id位置
        public void Wheel(int type)
        {
            _type = type;
            int weightSum = 0;
            for (int i = 0; i < luckItems.Length; i++)
            {
                luckItems[i].tmpWeight = luckItems[i].weight;
                // Cube slots whose cube the player already owns are zeroed here, before the mode
                // rules run.
                if (luckItems[i].type == LuckType.Cube &&
                    PersistentSingleton<GameManager>.Instance.player.hasCube(luckItems[i].value))
                {
                    luckItems[i].tmpWeight = 0;
                }
                setWheelWeightByType(type, luckItems[i]);
                weightSum += luckItems[i].tmpWeight;
            }

            // The int overload excludes the upper bound, so rand falls in [0, weightSum). If every
            // weight is 0 it returns 0, nothing below matches, and id stays 0.
            int rand = UnityEngine.Random.Range(0, weightSum);

            // Each slot owns the half-open range [left, left + weight). For example, tmpWeights
            // 10, 0, 30 give [0,10), [10,10) and [10,40); rand 25 lands in slot 2, and the
            // zero-weight slot can never match.
            int left = 0;
            int id = 0;
            for (int i = 0; i < luckItems.Length; i++)
            {
                int weight = luckItems[i].tmpWeight;
                int right = left + weight;

                if (rand >= left && rand < right)
                {
                    id = i;
                    break;
                }

                left += weight;
            }

            //如果是第一次幸运转盘直接送道具
            if (PersistentSingleton<GameManager>.Instance.player.statistics.luckCount <= 0)
            {
                id = firstID;
            }

            spineWheel.Wheel(id);
        }

        /// <summary>
        /// Mode 1 stamps vedioLuckTime; every other mode stamps luckTime, using local time.
        /// </summary>
        void SetLuckTimeByType()
        {
            if (_type == 0)
            {
                PersistentSingleton<GameManager>.Instance.player.luckTime = DateTime.Now;
            }
            else if (_type == 1)
            {
                PersistentSingleton<GameManager>.Instance.player.vedioLuckTime = DateTime.Now;
            }
            else
            {
                PersistentSingleton<GameManager>.Instance.player.luckTime = DateTime.Now;
            }
        }
        //结束幸运，随机获得道具
        public void OnWheelEnd(int index)
        {
            // Counted first for every outcome, including Again.
            PersistentSingleton<GameManager>.Instance.player.statistics.AddLuckCount();
            LuckItem item = luckItems[index];
            if (item.type.Equals(LuckType.Gold))
            {
                // Gold and Cube rewards stamp the luck time. Again does not, so that spin leaves
                // both timestamps unchanged.
                SetLuckTimeByType();
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.rewared") + item.value);
                PersistentSingleton<GameManager>.Instance.addGold(item.value, true);
            }
            else if (item.type.Equals(LuckType.Cube))
            {
                SetLuckTimeByType();
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.getLuck"));
                CubeItem cubeItem = PersistentSingleton<ConfigManager>.Instance.getCubeItemByID(item.value);
                CreateCube(cubeItem);
            }
            else if (item.type.Equals(LuckType.Again))
            {
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.again"));
                // Outside mode 1, landing on Again re-enables the play button so another spin can
                // be taken at once.
                if (_type != 1)
                {
                    PersistentSingleton<UIManager>.Instance.luckUI.playBtn.gameObject.SetActive(true);
                }
            }

            PersistentSingleton<UIManager>.Instance.luckUI.CheckPlayBtn();

            PersistentSingleton<AchievementManager>.Instance.SumbitByType(AchievementType.LuckWheel);
        }

        /// <summary>
        /// data.name is used as both folder and asset name, so a cube named X loads from Resources
        /// path cube/X/X. The reward is applied only if that load succeeds.
        /// </summary>
        public void CreateCube(CubeItem data)
        {
            string name = data.name;
            PersistentSingleton<ResManager>.Instance.LoadAsync("cube/" + name + "/" + name, OnLoaded, data);
        }

        private void OnLoaded(GameObject go, object param)
        {
            // param is the CubeItem passed through CreateCube.
            CubeItem data = param as CubeItem;
            cube = go;
            cube.transform.parent = cubePos.transform;
            cube.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            cube.transform.localPosition = Vector3.zero;
            cube.transform.localRotation = Quaternion.Euler(0, 35, 0);
            cube.AddComponent<GachaCubeRotation>();
            cubePos.SetActive(true);

            // Ownership, sound and saving happen only once the model has loaded.
            PersistentSingleton<GameManager>.Instance.addCube(data.id);
            PersistentSingleton<SoundManager>.Instance.playGachaSound();
            setCube(data.id);
        }

        private void setCube(int cubeID)
        {
            // Saves straight after making the won cube current, so the reward persists.
            PersistentSingleton<GameManager>.Instance.player.setCubeID(cubeID);
            PersistentSingleton<GameManager>.Instance.saveData();
        }

        public void Update()
        {
        }
    }
}
