/*
 * Scene singleton that routes purchases to a service provider and rebroadcasts the provider's
 * results as events. Awake registers the instance and creates an empty product collection. It
 * obtains the provider, which is always DummyServiceProvider here, and calls Setup with this
 * manager as listener. The provider then reports back through the On methods, and each one raises
 * its event only when there are subscribers.
 */
using System;
using UnityEngine;

namespace Gravity.Platform
{
    public class ServiceProviderManager : MonoBehaviour, IServiceProviderListener
    {

        public event Action<Product> PurchaseSucceeded;
        public event Action<Product, string> PurchaseFailed;
        public event Action<Product> RestoreProductItem;
        public event Action<bool> GameExit;

        public event Action ShowGameExit;

        private IServiceProvider currentSP;
        private ProductDataCollection products;

        /// <summary>
        /// The collection is empty when created; callers add entries through AddProductData.
        /// </summary>
        public ProductDataCollection Products
        {
            get { return products; }
        }

        private static ServiceProviderManager instance;

        /// <summary>
        /// Falls back to a scene search when Awake has not run or OnDisable cleared the field. It
        /// logs and returns null if nothing is found.
        /// </summary>
        public static ServiceProviderManager Instance
        {
            get
            {
                if (!instance)
                {
                    instance = FindObjectOfType(typeof(ServiceProviderManager)) as ServiceProviderManager;
                    if (!instance)
                    {
                        Debug.Log("Can not find PlatformManager instance");
                    }
                }
                return instance;
            }
        }

        private void OnDisable()
        {
            instance = null;
        }

        void Awake()
        {
            instance = this;

            products = new ProductDataCollection();
            currentSP = CreateServiceProvider();
            currentSP.Setup(this, products);
        }

        IServiceProvider CreateServiceProvider()
        {
            IServiceProvider serviceProvider = null;

            serviceProvider = DummyServiceProvider.Instance;

            return serviceProvider;
        }

        /// <summary>
        /// When the provider is not ready, this fails synchronously with a fixed message. Otherwise
        /// the outcome comes back through the listener callbacks.
        /// </summary>
        public void Purchase(Product product)
        {
            if (!currentSP.IsReady)
            {
                OnPurchaseFailed(product, "初始化失败，请稍后再试。");
                return;
            }

            currentSP.Purchase(product);
        }

        /// <summary>
        /// Purchase also calls this directly, so PurchaseFailed can fire before Purchase returns.
        /// </summary>
        public void OnPurchaseFailed(Product product, string error)
        {
            if (PurchaseFailed != null)
            {
                PurchaseFailed(product, error);
            }
        }

        public void OnPurchaseSucceeded(Product product)
        {
            if (PurchaseSucceeded != null)
            {
                PurchaseSucceeded(product);
            }
        }

        public void OnRestoreProductItem(Product product)
        {
            if (RestoreProductItem != null)
            {
                RestoreProductItem(product);
            }
        }

        /// <summary>
        /// Passes through the provider's value, which is null with the dummy provider.
        /// </summary>
        public string GetGamePersonalConfig()
        {
            return currentSP.GetGamePersonalConfig();
        }

        /// <summary>
        /// The quit flag is forwarded unchanged, while OnShowGameExit carries no data.
        /// </summary>
        public void OnGameExit(bool quit)
        {
            if (GameExit != null)
            {
                GameExit(quit);
            }
        }

        public void OnShowGameExit()
        {
            if (ShowGameExit != null)
            {
                ShowGameExit();
            }
        }

        #region SDK Callback

        public void SyncGameMsg(int coin, int diamond, int heart) {
        }

        public void ToLevel(string levelID) {
        }

        public void ExitLevel(string levelID, bool isSuccess) {
        }

        public void ToStore() {
        }

        public void ExitStore() {
        }

        public void ToSettlement() {
        }

        public void ExitSettlement() {
        }

        public void ToMainView() {
        }

        public void ExitMainView() {
        }

        public void GetEquipment(string equipmentId, int getType) {
        }

        public void ConsumeEquipment(string equipmentId, int remainQty) {
        }

        public void PopupSale(string popupId) {
        }

        #endregion

    }
}
