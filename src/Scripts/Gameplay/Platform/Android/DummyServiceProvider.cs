/*
 * Purchase provider that always reports ready and approves every purchase without contacting any
 * store. Purchase stores the success call, and the next Update delivers it to the listener given
 * in Setup. Success therefore arrives one frame later, and Setup must have run first.
 */
using System;
using Gravity.IxvoVia;
using UnityEngine;

namespace Gravity.Platform
{
    public class DummyServiceProvider : MonoBehaviour, IServiceProvider
    {
        public bool IsReady
        {
            get { return true; }
        }

        private IServiceProviderListener listener;
        private ProductDataCollection productCollection;

        /// <summary>
        /// This is a single slot: two Purchase calls in one frame keep only the later one, so the
        /// first product never gets a success callback.
        /// </summary>
        private Action pendingAction;
        private bool enableDebug = false;

        private static DummyServiceProvider instance;

        public static DummyServiceProvider Instance
        {
            get
            {
                if (!instance)
                {
                    instance = CreateInstance();
                }

                return instance;
            }
        }

        private void Awake()
        {
            // Logs regardless of enableDebug.
            Debug.Log("Created DummyServiceProvider");

            DontDestroyOnLoad(gameObject);
        }

        private static DummyServiceProvider CreateInstance()
        {
            GameObject gameObject = new GameObject("DummyServiceProvider");
            var instance = gameObject.AddComponent<DummyServiceProvider>();

            return instance;
        }

        void Update()
        {
            // The slot is cleared after running, so each stored purchase is reported once.
            if(null != pendingAction)
            {
                pendingAction();
                pendingAction = null;
            }
        }

        public void Setup(IServiceProviderListener listener, ProductDataCollection collection)
        {
            this.listener = listener;
            productCollection = collection;
        }

        public void Purchase(Product product)
        {
            if (enableDebug)
            {
                Debug.LogFormat("Purchase product={0}", product.ToJson());
            }
            pendingAction = () => {
                listener.OnPurchaseSucceeded(product);
            };
        }

        /// <summary>
        /// Always null; the manager passes it straight through.
        /// </summary>
        public string GetGamePersonalConfig()
        {
            return null;
        }

    }
}
