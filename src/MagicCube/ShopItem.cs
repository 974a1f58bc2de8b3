/*
 * One shop entry: SetItem fills its product id, title and price, and the buy button hands that id
 * to PurchaserManager.BuyProductID. The listener reads id when clicked, so a later SetItem changes
 * what gets bought.
 */
using MoreMountains.Tools;
using UnityEngine;
using UnityEngine.UI;
namespace MagicCube
{
    /// <summary>
    /// One product in the shop.
    /// </summary>
    public class ShopItem : MonoBehaviour
    {
        public string id;
        public Text titleLable;
        public Text priceLable;
        public Button buyBtn;

        void Start()
        {
            buyBtn.onClick.AddListener(() => {
                PersistentSingleton<CommonSound>.Instance.PlayUIClickSound();
                PersistentSingleton<PurchaserManager>.Instance.BuyProductID(id);
            });
        }

        public void SetItem(string id, string title, string price)
        {
            this.id = id;
            titleLable.text = title;
            priceLable.text = price;
        }
    }
}
