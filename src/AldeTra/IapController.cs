using System;
using UnityEngine;
using UnityEngine.Purchasing;

namespace AldeTra
{
    /// <summary>
    /// In-app purchase of credit packs through Unity IAP. The store is set up once with the packs'
    /// device ids; a bought pack's receipt is sent to the server as a new order, and the purchase is
    /// confirmed to the store only once the server accepts it.
    /// </summary>
    public class IapController : MonoBehaviour, IStoreListener
    {
        public Action OnInitComplete;
        public Action OnInitFailed;

        private IStoreController _controller;

        public void Init(ProductVO[] products)
        {
            if (IsInitialized())
                return;

            ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
            foreach (ProductVO product in products)
                builder.AddProduct(product.deviceId(), ProductType.Consumable);

            UnityPurchasing.Initialize(this, builder);
        }

        public bool IsInitialized()
        {
            return _controller != null;
        }

        public void BuyProductID(string productId)
        {
            Product product = IsInitialized() ? _controller.products.WithID(productId) : null;
            if (product == null || !product.availableToPurchase)
            {
                PurchaseFailed(productId + " is not available");
                return;
            }

            Log.doLog("IAP buy: " + productId);
            _controller.InitiatePurchase(product);
        }

        public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
        {
            _controller = controller;
            OnInitComplete.SafeInvoke();
        }

        public void OnInitializeFailed(InitializationFailureReason error)
        {
            Log.doLog("IAP init failed: " + error);
            OnInitFailed.SafeInvoke();
        }

        /// <summary>
        /// Kept pending until the server has checked the receipt and stored the order.
        /// </summary>
        public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
        {
            Product product = e.purchasedProduct;
            Core.main.API.user.IapNewOrder(product.receipt, product.definition.storeSpecificId, delegate (GenericResponseVO response)
            {
                if (response.code != 0)
                {
                    PurchaseFailed("order refused, code " + response.code);
                    return;
                }

                _controller.ConfirmPendingPurchase(product);
                Core.main.API.user.GetCredits();
                Core.notify.Show(NotifyType.Info, MultiLangText.Translate("purchase"), MultiLangText.Translate("purchase_success"));
            });
            return PurchaseProcessingResult.Pending;
        }

        public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
        {
            PurchaseFailed((product == null ? "no product" : product.definition.id) + ": " + reason);
        }

        private void PurchaseFailed(string why)
        {
            Log.doLog("IAP purchase failed: " + why);
            Core.notify.Show(NotifyType.Info, MultiLangText.Translate("purchase"), MultiLangText.Translate("purchase_failed"));
        }
    }
}
