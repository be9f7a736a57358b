/*
 * Sells the real-money shop offers through Unity IAP. Start initializes the store with the
 * starter pack and the permanent double coins. A paid purchase is checked and credited by the
 * server through GsController, and the store purchase is completed only once the server accepts
 * it; a failed purchase shows the error tooltip.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class IapManager : MSingleton<IapManager>, IStoreListener
{
    private static readonly string[] _productIDs = new string[]
    {
        ConstData.IAP_BOOST_STARTER_PACK,
        ConstData.IAP_BOOST_DOUBLE_COINS
    };

    private IStoreController _storeController;

    private void Start()
    {
        InitializePurchasing();
    }

    private bool IsInitialized()
    {
        return _storeController != null;
    }

    private void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (var id in _productIDs)
        {
            builder.AddProduct(id, ProductType.NonConsumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    /// <summary>
    /// Null until the store is initialized or when the store does not know the id.
    /// </summary>
    public Product GetProduct(string id)
    {
        if (!IsInitialized())
        {
            return null;
        }
        return _storeController.products.WithID(id);
    }

    public bool CanBePurchased(string id)
    {
        var product = GetProduct(id);
        return product != null && product.availableToPurchase;
    }

    public void BuyProductByID(string id)
    {
        if (!CanBePurchased(id))
        {
            Debug.Log("IAP: product " + id + " can't be purchased now");
            MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
            return;
        }
        _storeController.InitiatePurchase(GetProduct(id));
    }

    #region STORE LISTENER
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("IAP: initialized");
        _storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.LogError("IAP: initialization failed: " + error);
    }

    /// <summary>
    /// Sends the receipt to the server and keeps the purchase pending until the server answers,
    /// so an unchecked purchase is never completed in the store.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        var product = e.purchasedProduct;
        var shortCode = product.definition.id;
        var receipt = JsonUtility.FromJson<UnifiedReceipt>(product.receipt);

        Action<bool, string> onChecked = delegate(bool success, string error)
        {
            if (success)
            {
                _storeController.ConfirmPendingPurchase(product);
                MSingleton<SoundManager>.Instance.PlaySingleSfx(PribeNex.Sfx_Single.PurchaseComplete);
                MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__ITEM_PURCHASED"));
            }
            else
            {
                Debug.LogError("IAP: the server refused " + shortCode + ": " + error);
                MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
            }
        };

#if UNITY_IOS
        GsController.PurchaseIapGoodsIos(shortCode, receipt.Payload, onChecked);
#else
        var payload = JsonUtility.FromJson<GooglePlayPayload>(receipt.Payload);
        GsController.PurchaseIapGoodsAndroid(shortCode, payload.signature, payload.json, onChecked);
#endif
        return PurchaseProcessingResult.Pending;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("IAP: purchase of " + (product != null ? product.definition.id : "?") + " failed: " + failureReason);
        if (failureReason != PurchaseFailureReason.UserCancelled)
        {
            MSingleton<PopupManager>.Instance.CreateTooltip(Language.Get("__ERROR_TOOLTIP"));
        }
    }
    #endregion

    /// <summary>
    /// Unity IAP's receipt: the store's own receipt is the Payload string.
    /// </summary>
    [Serializable]
    private class UnifiedReceipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    /// <summary>
    /// Google Play's part of the Payload: the signed purchase data and its signature.
    /// </summary>
    [Serializable]
    private class GooglePlayPayload
    {
        public string json;
        public string signature;
    }
}
