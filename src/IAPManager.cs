/*
 * Sets up Unity IAP with one non-consumable product and turns ads off when it is bought. Start
 * keeps the first instance across scene loads and starts initialization while the static store
 * controller is null. OnInitialized stores the controller and extension provider, and
 * IsInitialized requires both. RemoveAds goes through BuyProductID, which only logs when the store
 * is not ready or the product is unavailable. ProcessPurchase saves the flag, hides the button,
 * closes the banner and sends the receipt payload to analytics. It returns Complete for every
 * product.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

class IAPManager : MonoBehaviour, IStoreListener
{
    public static string removeAds = "DodgeballNoAds";


    /// <summary>
    /// Static, so the store connection outlives scene reloads and is shared by every instance.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    public static IAPManager manager;


    void Start()
    {

        if (manager == null)
        {
            manager = this;
            DontDestroyOnLoad(gameObject);
        }
        else
        {
            Destroy(gameObject);
        }

        if (m_StoreController == null)
        {
            InitializePurchasing();
        }

    }
    public void InitializePurchasing()
    {
        if (IsInitialized())
        {
            return;
        }
        // Registers the single product with Unity's standard purchasing module before
        // initialization starts.
        var packageProducts = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        packageProducts.AddProduct(removeAds, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, packageProducts);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void RemoveAds()
    {
        BuyProductID(removeAds);
    }

    void BuyProductID(string productId)
    {
        if (IsInitialized())
        {
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("Purchasing product asychronously: '{0}'", product.definition.id));
                m_StoreController.InitiatePurchase(product);
            }
            else
            {
                Debug.Log("BuyProductID: FAIL. Not purchasing product, either is not found or is not available for purchase");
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

        // Restore runs only on iOS and macOS players; on every other platform it just logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer ||
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback receives whether restoring succeeded; restored purchases themselves
            // arrive through ProcessPurchase.
            apple.RestoreTransactions((result) =>
            {
                Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }


    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }


    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        if (String.Equals(args.purchasedProduct.definition.id, removeAds, StringComparison.Ordinal))
        {
            // A value of 1 in the "RemoveAds" key records the purchase across sessions.
            PlayerPrefs.SetInt("RemoveAds", 1);
            UIManager.uiManager.removeAdsButton.SetActive(false);
            GameManager.removeAds = true;

            AnalyticsManager.RemoveAds();

            AdsManager.adsManager.CloseBanner();

            var product = m_StoreController.products.WithID(removeAds);

            string transactionReceiptPayload = product.receipt;
            string isoCurrencyCode = product.metadata.isoCurrencyCode;
            // Converts the price to minor units, truncating toward zero; for example, 1.99 becomes
            // 199.
            var localizedPrice = Decimal.ToInt32(product.metadata.localizedPrice * 100);

            // Parses the Unity IAP receipt envelope, then reads its Payload in the Google Play
            // form, which carries a json and a signature string.
            Receipt receipt = JsonUtility.FromJson<Receipt>(transactionReceiptPayload);
            PayloadAndroid receiptPayload = JsonUtility.FromJson<PayloadAndroid>(receipt.Payload);

            AnalyticsManager.LogPurchased(localizedPrice, isoCurrencyCode, "removeAds", "removeAds", "ads", receiptPayload.json, receiptPayload.signature);


        }

        else
        {
            Debug.Log(string.Format("ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }


        // Complete tells Unity IAP that the purchase needs no pending confirmation.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log(string.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}",
            product.definition.storeSpecificId, failureReason));
    }

    /// <summary>
    /// Field names must match the receipt's JSON keys exactly for JsonUtility to fill them.
    /// </summary>
    [Serializable]
    public class Receipt
    {
        public string Store;
        public string TransactionID;
        public string Payload;
    }

    [Serializable]
    public class PayloadAndroid
    {
        public string json;
        public string signature;
    }

}
