using System.Collections;
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
namespace MagicCube
{
    /// <summary>
    /// Gold counter and player level, shown over every screen; the level item hides during a round.
    /// </summary>
    public class AssetUI : BaseUI
    {
        public Text goldLable;
        public Text goldAddLable;
        public Text goldEffectLable;
        public GameObject levelItem;
        public Text levelLable;
        public Image expImg;

        public float goldingTime = 0.5f;
        private int shownGold;

        public void setGold(int gold)
        {
            shownGold = gold;
            goldLable.text = gold.ToString();
        }

        /// <summary>
        /// Counts the label from the shown value to gold over goldingTime; a new call restarts
        /// from wherever the count stands.
        /// </summary>
        public void setGolding(int gold)
        {
            StopAllCoroutines();
            if (!gameObject.activeInHierarchy)
            {
                setGold(gold);
                return;
            }
            StartCoroutine(goldingCor(shownGold, gold));
        }

        private IEnumerator goldingCor(int from, int to)
        {
            for (float t = 0; t < goldingTime; t += Time.deltaTime)
            {
                setGold(from + (int)((to - from) * t / goldingTime));
                yield return null;
            }
            setGold(to);
        }

        /// <summary>
        /// "+value" starts at pos and flies to the gold counter.
        /// </summary>
        public void GoldEffect(Vector3 pos, int value)
        {
            goldEffectLable.text = "+" + value;
            goldEffectLable.transform.position = pos;
            iTween.MoveTo(goldEffectLable.gameObject, goldLable.transform.position, 0.5f);
        }

        public void setGoldAdd(int value)
        {
            goldAddLable.text = "+" + value;
            PersistentSingleton<UIManager>.Instance.UIScaleTo(goldAddLable.gameObject, 0.5f);
        }

        public void setLevel(int level)
        {
            levelLable.text = level.ToString();
        }

        public void setExpFill(int exp, int max)
        {
            expImg.fillAmount = (float)exp / max;
        }

        public void showLevelItem(bool on)
        {
            levelItem.SetActive(on);
        }
    }
}
