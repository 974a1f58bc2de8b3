using Lean.Touch;
using MagicCube.Data;
using MoreMountains.Tools;
using NORDEREN;
using UnityEngine;

namespace MagicCube
{
    /// <summary>
    /// The cube picker: shows one cube of the config at a time under cubePos; swipes page
    /// through all of them, owned or not.
    /// </summary>
    public class CubesManager : PersistentSingleton<CubesManager>
    {
        public GameObject cubePos;
        private GameObject cube;
        private bool isOpen;
        private int index;

        /// <summary>
        /// Starts at the player's cube, or at the first one when cubeID matches none (negative).
        /// </summary>
        public void open()
        {
            isOpen = true;
            index = 0;
            var cubeItems = PersistentSingleton<ConfigManager>.Instance.cubeItems;
            for (int i = 0; i < cubeItems.Count; i++)
            {
                if (cubeItems[i].id == PersistentSingleton<GameManager>.Instance.player.cubeID)
                {
                    index = i;
                }
            }

            showCube();
        }

        public void close()
        {
            isOpen = false;
            if (cube)
            {
                Destroy(cube);
            }
        }

        /// <summary>
        /// The id of the cube at index i of the config; -1 gives the cube shown.
        /// </summary>
        public int getCubeIDByIndex(int i)
        {
            if (i < 0)
            {
                i = index;
            }

            return PersistentSingleton<ConfigManager>.Instance.cubeItems[i].id;
        }

        public void OnFingerSwipe(LeanFinger finger)
        {
            if (!isOpen)
                return;

            int count = PersistentSingleton<ConfigManager>.Instance.cubeItems.Count;
            if (finger.SwipeDelta.x < 0)
            {
                index = (index + 1) % count;
            }
            else if (finger.SwipeDelta.x > 0)
            {
                index = (index + count - 1) % count;
            }
            else
            {
                return;
            }

            showCube();
        }

        void showCube()
        {
            if (cube)
            {
                Destroy(cube);
            }

            CubeItem item = PersistentSingleton<ConfigManager>.Instance.cubeItems[index];
            cube = PersistentSingleton<ResManager>.Instance.Load("cube/" + item.name + "/" + item.name);
            cube.transform.parent = cubePos.transform;
            cube.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            cube.transform.localPosition = Vector3.zero;
            cube.transform.localRotation = Quaternion.Euler(0, 35, 0);
            cube.AddComponent<GachaCubeRotation>();

            PersistentSingleton<UIManager>.Instance.cubeUI.setLockState();
            PersistentSingleton<UIManager>.Instance.cubeUI.setDes(PersistentSingleton<LanguageManager>.Instance.getLanguage(item.des));
        }
    }
}
