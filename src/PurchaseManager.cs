using System;
using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// Registers three products with Unity IAP and applies only the no-ads purchase.
/// </summary>
public class PurchaseManager : MonoBehaviour, IStoreListener
{
    /// <summary>
    /// Generic product ids used by the code; they are mapped to the per-store ids below in
    /// InitializePurchasing.
    /// </summary>
    public static  string inApp_NoAds =    "noAds";
    public static  string inApp_Tier1 =    "get100Coins";
    public static  string inApp_Sub =      "subscription";

    private static string apple_NoAds =    "dontHitMe_NoAds";
    private static string apple_Tier1 =    "dontHitMe_get100Coins";
    private static string apple_Sub =      "dontHitMe_subscription";

    private static string google_NoAds =   "dontHitMe_NoAds";
    private static string google_Tier1 =   "dontHitMe_get100Coins";
    private static string google_Sub =     "dontHitMe_subscription";

    public GameManager gameManager;
    public AdmobManager admobManager;
    
    /// <summary>
    /// Static, so a completed initialization is shared by every instance and survives scene
    /// reloads.
    /// </summary>
    private static IStoreController m_StoreController;          // The Unity Purchasing system.
    private static IExtensionProvider m_StoreExtensionProvider; // The store-specific Purchasing subsystems.

    // Start is called before the first frame update
    void Start()
    {
        // This checks only the controller; InitializePurchasing repeats the full check on both
        // references.
        if (m_StoreController == null)
        {
            InitializePurchasing();
        }
        
    }

    public void InitializePurchasing()
    {
        if (IsInitialized()) { return; }

        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

        
        // As a NonConsumable, no-ads ownership is kept by the store and can come back through
        // ProcessPurchase when purchases are restored.
        builder.AddProduct(inApp_NoAds, ProductType.NonConsumable, new IDs
        {
            {apple_NoAds, AppleAppStore.Name},
            {google_NoAds, GooglePlay.Name},
        });
        
        builder.AddProduct(inApp_Tier1, ProductType.Consumable, new IDs
        {
            {apple_Tier1, AppleAppStore.Name},
            {google_Tier1, GooglePlay.Name},
        });
        
        builder.AddProduct(inApp_Sub, ProductType.Subscription, new IDs
        {
            {apple_Sub, AppleAppStore.Name},
            {google_Sub, GooglePlay.Name},
        });
        
        // Asynchronous. The result arrives through OnInitialized or OnInitializeFailed, and
        // purchases fail the IsInitialized check until then.
        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        // Only say we are initialized if both the Purchasing references are set.
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }
    
    private void BuyProductID(string productId)
    {
        // If Purchasing has been initialized ...
        if (IsInitialized())
        {
            // ... look up the Product reference with the general product identifier and the Purchasing 
            // system's products collection.
            Product product = m_StoreController.products.WithID(productId);

            // If the look up found a product for this device's store and that product is ready to be sold ... 
            if (product != null && product.availableToPurchase)
            {
                Debug.Log(string.Format("TC-InApp-Purchasing product: '{0}'", product.definition.id));
                // ... buy the product. Expect a response either through ProcessPurchase or OnPurchaseFailed 
                // asynchronously.
                m_StoreController.InitiatePurchase(product);
            }
            // Otherwise ...
            else
            {
                Debug.Log("TC-InApp-BuyProductID: FAIL. Product not found or Unavailable");
            }
        }
        // Otherwise ...
        else
        {
            Debug.Log("TC-InApp-BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases()
    {
        // If Purchasing has not yet been set up ...
        if (!IsInitialized())
        {
            // ... report the situation and stop restoring. Consider either waiting longer, or retrying initialization.
            Debug.Log("TC-RestorePurchases FAIL. Not initialized.");
            return;
        }

        // If we are running on an Apple device ... 
        if (Application.platform == RuntimePlatform.IPhonePlayer || 
            Application.platform == RuntimePlatform.OSXPlayer)
        {
            // ... begin restoring purchases
            Debug.Log("TC-InApp-RestorePurchases started ...");

            // Fetch the Apple store-specific subsystem.
            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Begin the asynchronous process of restoring purchases. Expect a confirmation response in 
            // the Action<bool> below, and ProcessPurchase if there are previously purchased products to restore.
            apple.RestoreTransactions((result) => {
                // The first phase of restoration. If no more responses are received on ProcessPurchase then 
                // no purchases are available to be restored.
                Debug.Log("TC-InApp-RestorePurchases continuing: " + result.ToString() + ". If no further messages, no purchases available to restore.");
            });
        }
        // Otherwise ...
        else
        {
            // We are not running on an Apple device. No work is necessary to restore purchases.
            Debug.Log("TC-InApp-RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }
    
    /// <summary>
    /// INTERNAL FUNCTION
    /// <para>Called when Unity IAP is ready to make purchases.</para>
    /// </summary>
    public void OnInitialized (IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("TC-InApp-OnInitialized: PASS");
        // Both references are assigned together, because IsInitialized needs both to be non-null.
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    /// <summary>
    /// INTERNAL FUNCTION
    /// <para>Called when Unity IAP encounters an unrecoverable initialization error.</para>
    /// </summary>
    public void OnInitializeFailed (InitializationFailureReason error)
    {
        Debug.Log("TC-InApp-OnInitializeFailed Reason:" + error);
    }

    /// <summary>
    ///  INTERNAL FUNCTION
    ///  <para>Called when a purchase completes.</para>
    ///  <para>May be called at any time after OnInitialized().</para>
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        // Ordinal match on the generic id. Coin and subscription purchases go to the else branch
        // and only log.
        if (String.Equals(args.purchasedProduct.definition.id, inApp_NoAds, StringComparison.Ordinal))
        {
            Debug.Log(string.Format("TC-ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));

            // noads - for now just turn off ads
            
            PlayerPrefs.SetInt("noads", 1);
            // Saved at once so the flag persists even if the app is closed right after buying.
            // TAdmobManager checks this same key before requesting banners and interstitials.
            PlayerPrefs.Save();
            
            // Disable Offer
            gameManager.removeAds.gameObject.SetActive(false);
            
            // Remove Banner
            admobManager.RemoveBannerAd();
            
        }
        else
        {
            Debug.Log(string.Format("TC-ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        
        // Every product, recognised or not, is acknowledged as Complete, so the store finishes the
        // transaction and will not deliver it again.
        return PurchaseProcessingResult.Complete;
    }

    /// <summary>
    /// INTERNAL FUNCTION
    /// <para>Called when a purchase fails.</para>
    /// </summary>
    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        // Logs the store-specific id, not the generic one used in ProcessPurchase.
        Debug.Log(string.Format("TC-InApp-OnPurchaseFailed: FAIL. Product: '{0}', Reason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public void BuyNoAds()
    {
        BuyProductID(inApp_NoAds);
    }
}
