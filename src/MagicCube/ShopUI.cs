/*
 * Lists store products in items; restore shows maskUI and asks PurchaserManager to restore
 * purchases, and close returns to the game menu. CheckPurchase hides each item whose id matches a
 * one-time product the player already owns, going by three Player flags.
 */
using MoreMountains.Tools;
using UnityEngine.UI;
using MagicCube.Data;
namespace MagicCube
{
    /// <summary>
    /// The store's products, filled by PurchaserManager; one-time products already owned are hidden.
    /// </summary>
    public class ShopUI : BaseUI
    {
        public ShopItem[] items;
        public Button restoreBtn;
        public Button closeBtn;

        void Start()
        {
            restoreBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<UIManager>.Instance.maskUI.SetActive(true);
                PersistentSingleton<PurchaserManager>.Instance.RestorePurchases();
            });
            closeBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIBackSound();
                close();
                PersistentSingleton<UIManager>.Instance.gameUI.open();
            });
        }

        public void CheckPurchase()
        {
            Player player = PersistentSingleton<GameManager>.Instance.player;
            foreach (ShopItem item in items)
            {
                // Any other id, or a matching id whose flag is false, stays visible, and an item
                // hidden before is shown again if its flag is false.
                bool owned = (item.id == "com.elmerel.mc.removeads" && player.removeADS)
                    || (item.id == "com.elmerel.mc.freerevive" && player.freerevive)
                    || (item.id == "com.elmerel.mc.taskinfinite" && player.taskinfinite);
                item.gameObject.SetActive(!owned);
            }
        }
    }
}
