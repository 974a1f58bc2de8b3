/*
 * Registers six consumable App Store products with Unity IAP, keeps the returned controller in
 * static fields, and turns each completed purchase into a game reward. Start begins initialization
 * once. OnInitialized then stores the controller and fills the shop slots in product order, after
 * which BuyProductID and RestorePurchases can act. Buying and restoring show maskUI, which
 * ProcessPurchase, OnPurchaseFailed or a failed restore hide again.
 */
using System;
using cn.sharesdk.unity3d;
using UnityEngine;
using UnityEngine.Purchasing;
using MoreMountains.Tools;

namespace MagicCube
{
    public class PurchaserManager : PersistentSingleton<PurchaserManager>, IStoreListener
    {
        /// <summary>
        /// Static, so the controller outlives this component and a later instance's Start skips
        /// initialization.
        /// </summary>
        private static IStoreController m_StoreController;

        private static IExtensionProvider m_StoreExtensionProvider;

        private Action<Product[]> onInitProducts;

        private void Start()
        {
            if (m_StoreController == null)
            {
                InitializePurchasing();
            }
        }

        public void InitializePurchasing()
        {
            print("InitializePurchasing");
            // Stops a repeated call from registering products again once both store objects exist.
            if (IsInitialized())
            {
                return;
            }

            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

            // Each ID maps to itself for the App Store. Any ID added here also needs a branch in
            // ProcessPurchase, or buying it grants nothing.
            builder.AddProduct("com.elmerel.mc.removeads", ProductType.Consumable, new IDs()
            {
                {"com.elmerel.mc.removeads", AppleAppStore.Name}
            });
            builder.AddProduct("com.elmerel.mc.freerevive", ProductType.Consumable, new IDs()
            {
                {"com.elmerel.mc.freerevive", AppleAppStore.Name}
            });
            builder.AddProduct("com.elmerel.mc.taskinfinite", ProductType.Consumable, new IDs()
            {
                {"com.elmerel.mc.taskinfinite", AppleAppStore.Name}
            });
            builder.AddProduct("com.elmerel.mc.coin1", ProductType.Consumable, new IDs()
            {
                {"com.elmerel.mc.coin1", AppleAppStore.Name}
            });
            builder.AddProduct("com.elmerel.mc.coin2", ProductType.Consumable, new IDs()
            {
                {"com.elmerel.mc.coin2", AppleAppStore.Name}
            });
            builder.AddProduct("com.elmerel.mc.coin3", ProductType.Consumable, new IDs()
            {
                {"com.elmerel.mc.coin3", AppleAppStore.Name}
            });

            // Asynchronous: the outcome arrives in OnInitialized or OnInitializeFailed.
            UnityPurchasing.Initialize(this, builder);
        }

        /// <summary>
        /// Keeps the callback in onInitProducts and starts an initialization whose builder adds no
        /// products.
        /// </summary>
        private void Initialize(Action<Product[]> onInitProductFun)
        {
            onInitProducts = onInitProductFun;
            var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            UnityPurchasing.Initialize(this, builder);
        }

        private bool IsInitialized()
        {
            // Both are set together in OnInitialized, so either being null means initialization
            // has not succeeded.
            return m_StoreController != null && m_StoreExtensionProvider != null;
        }

        public void BuyProductID(string productId)
        {
            if (IsInitialized())
            {
                // The mask goes up before the product lookup, blocking input until ProcessPurchase
                // or OnPurchaseFailed hides it.
                PersistentSingleton<UIManager>.Instance.maskUI.SetActive(true);


                Product product = m_StoreController.products.WithID(productId);


                // WithID gives null for an ID not in the catalogue; availableToPurchase is false
                // when the store knows the product but will not sell it.
                if (product != null && product.availableToPurchase)
                {
                    Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                    m_StoreController.InitiatePurchase(product);
                }
                else
                {
                    Debug.Log(
                        "BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
                }
            }
            else
            {
                Debug.Log("BuyProductID FAIL. Not initialized.");
            }
        }

        public void RestorePurchases()
        {
            if (!IsInitialized())
            {
                Debug.Log("RestorePurchases FAIL. Not initialized.");
                return;
            }

            // Restore runs only on iOS and macOS players, and restored transactions are delivered
            // through ProcessPurchase.
            if (Application.platform == RuntimePlatform.IPhonePlayer ||
                Application.platform == RuntimePlatform.OSXPlayer)
            {
                Debug.Log("RestorePurchases started ...");
                var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
                apple.RestoreTransactions((result) =>
                {
                    // A true result leaves the mask for ProcessPurchase to hide; only a false
                    // result hides it here.
                    if (!result)
                    {
                        PersistentSingleton<UIManager>.Instance.maskUI.SetActive(false);
                    }

                    Debug.Log("RestorePurchases continuing: " + result +
                              ". If no further messages, no purchases available to restore.");
                });
            }
            else
            {
                PersistentSingleton<UIManager>.Instance.maskUI.SetActive(false);
                Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
            }
        }


        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            Debug.Log("OnInitialized: PASS");
            // Stored first so IsInitialized turns true before the shop is filled.
            m_StoreController = controller;
            m_StoreExtensionProvider = extensions;
            print("OnInitialized 商品信息");
            int i = 0;
            foreach (Product item in m_StoreController.products.all)
            {
                print(item.definition.id);
                print(item.metadata.localizedTitle);
                print(item.metadata.localizedDescription);
                print(item.metadata.localizedPriceString);
                // Slots are filled by position: the i-th entry of products.all goes into
                // shopUI.items[i], so the shop needs at least as many slots as there are products.
                PersistentSingleton<UIManager>.Instance.shopUI.items[i].SetItem(item.definition.id, item.metadata.localizedTitle,
                    item.metadata.localizedPriceString);
                i++;
            }
        }


        public void getProducts(Action<Product[]> onInitProductsFun)
        {
            if (IsInitialized())
            {
                // When ready, the callback runs at once with the full catalogue; otherwise the
                // request is handed to Initialize.
                onInitProductsFun(m_StoreController.products.all);
            }
            else
            {
                Initialize(onInitProductsFun);
            }
        }

        public Product[] productMetadata()
        {
            // Needs prior initialization. Before OnInitialized, m_StoreController is null and this
            // access throws NullReferenceException.
            return m_StoreController.products.all;
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
        }


        /// <summary>
        /// Matches the product ID exactly. Coin packs add gold and report to UmManager.Pay, while
        /// the other products set flags on GameManager. An unknown ID grants nothing but still
        /// refreshes the shop, hides the mask and completes.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Debug.Log("Purchase OK: " + e.purchasedProduct.definition.id);
            Debug.Log("Receipt: " + e.purchasedProduct.receipt);
            string mid = e.purchasedProduct.definition.id;
            if (mid.Equals("com.elmerel.mc.coin1"))
            {
                // The gold granted and the number shown in the message are written separately for
                // each pack and must change together: coin1 gives 1000, coin2 5000 and coin3
                // 12000.
                PersistentSingleton<GameManager>.Instance.addGold(1000, true);
                PersistentSingleton<UmManager>.Instance.Pay(6, 1000);
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.purchaseCoin") + "1000");
            }
            else if (mid.Equals("com.elmerel.mc.coin2"))
            {
                PersistentSingleton<GameManager>.Instance.addGold(5000, true);
                PersistentSingleton<UmManager>.Instance.Pay(18, 5000);
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.purchaseCoin") + "5000");
            }
            else if (mid.Equals("com.elmerel.mc.coin3"))
            {
                PersistentSingleton<GameManager>.Instance.addGold(12000, true);
                PersistentSingleton<UmManager>.Instance.Pay(30, 12000);
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.purchaseCoin") + "12000");
            }
            else if (mid.Equals("com.elmerel.mc.removeads"))
            {
                PersistentSingleton<GameManager>.Instance.SetRemoveAds(true);
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.removeads"));
            }
            else if (mid.Equals("com.elmerel.mc.freerevive"))
            {
                PersistentSingleton<GameManager>.Instance.SetFreerevive(true);
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.freerevive"));
            }
            else if (mid.Equals("com.elmerel.mc.taskinfinite"))
            {
                PersistentSingleton<GameManager>.Instance.SetTaskinfinite(true);
                PersistentSingleton<UIManager>.Instance.infoUI.open(PersistentSingleton<LanguageManager>.Instance.getLanguage("InfoUI.taskinfinite"));
            }

            PersistentSingleton<UIManager>.Instance.shopUI.CheckPurchase();
            PersistentSingleton<UIManager>.Instance.maskUI.SetActive(false);
            // Complete tells Unity IAP the reward has been delivered, so the transaction is not
            // pending on the next launch.
            return PurchaseProcessingResult.Complete;
        }


        public void OnPurchaseFailed(Product item, PurchaseFailureReason r)
        {
            Debug.Log("Purchase failed: " + item.definition.id);
            Debug.Log(r);
            // Only hides the mask; no reward is given and no message is shown.
            PersistentSingleton<UIManager>.Instance.maskUI.SetActive(false);
        }
    }
}
