/*
 * Registers three products with Unity IAP, maps each generic ID to its Apple and Google store IDs,
 * and acts as the store listener. The controller and extension provider are static and set only in
 * OnInitialized, so a recreated component does not initialize again. Buying or restoring before
 * initialization only logs a failure. ProcessPurchase grants only the no-ads product by saving a
 * noads flag in PlayerPrefs and telling the game manager to remove banner ads.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class TPurchaseManager : MonoBehaviour, IStoreListener
{
    public TGameManager gameManager;
    public TAdmobManager admobManager;

    // The Unity Purchasing system.
    private static IStoreController m_StoreController;          
    private static IExtensionProvider m_StoreExtensionProvider; 

    /// <summary>
    /// Code uses these generic IDs; the store-specific names below are what each store sees.
    /// </summary>
    public static string inApp_NoAds = "noAds";
    public static string inApp_Tier1 = "get100Coins";
    public static string inApp_Sub = "subscription";

    private static string apple_NoAds = "towerbash_noads";
    private static string apple_Tier1 = "dontHitMe_get100Coins";
    private static string apple_Sub = "dontHitMe_subscription";

    private static string google_NoAds = "towerbash_noads";
    private static string google_Tier1 = "dontHitMe_get100Coins";
    private static string google_Sub = "dontHitMe_subscription";
    
    void Start() {
        // Skips a second Initialize when an earlier instance already received the controller.
        if (m_StoreController == null) {
            InitializePurchasing();
        }
    }

    public void InitializePurchasing() { 
        if (IsInitialized()) {
            return;
        }
        
        var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        
        // NonConsumable is bought once and can be restored, Consumable can be bought repeatedly,
        // and Subscription renews through the store.
        builder.AddProduct(inApp_NoAds, ProductType.NonConsumable, new IDs() {{ apple_NoAds, AppleAppStore.Name },{ google_NoAds, GooglePlay.Name }});
        builder.AddProduct(inApp_Tier1, ProductType.Consumable, new IDs() {{ apple_Tier1, AppleAppStore.Name },{ google_Tier1, GooglePlay.Name }});
        builder.AddProduct(inApp_Sub, ProductType.Subscription, new IDs() {{ apple_Sub, AppleAppStore.Name },{ google_Sub, GooglePlay.Name }});
        
        UnityPurchasing.Initialize(this, builder);
        
    }

    private bool IsInitialized() {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    private void BuyProductID(string productId) {
        if (IsInitialized()) {
            // An unknown ID returns null here, which the next check handles together with
            // availability.
            Product product = m_StoreController.products.WithID(productId);

            if (product != null && product.availableToPurchase) {
                Debug.Log("TC-InApp-Purchasing product: '" + product.definition.id + "'");
                // ... buy the product.
                m_StoreController.InitiatePurchase(product);
            } else {
                Debug.Log("TC-InApp-BuyProductID: FAIL. Product not found or Unavailable");
            }
        } else {
            Debug.Log("TC-InApp-BuyProductID FAIL. Not initialized.");
        }
    }

    public void RestorePurchases() {
        if (!IsInitialized()) {
            Debug.Log("TC-RestorePurchases FAIL. Not initialized.");
            return;
        }
        // Restore is only attempted on iPhone and macOS players through the Apple extension; other
        // platforms just log.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer) {
            Debug.Log("TC-InApp-RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // Restored purchases arrive through ProcessPurchase, and this callback only reports
            // that the request finished.
            apple.RestoreTransactions((result) => {
                Debug.Log("TC-InApp-RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore.");
            });
        } else {
            Debug.Log("TC-InApp-RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions) {
        Debug.Log("TC-InApp-OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }

    public void OnInitializeFailed(InitializationFailureReason error) {
        Debug.Log("TC-InApp-OnInitializeFailed Reason:" + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args) {
        // Exact, case-sensitive match on the generic product ID.
        if (String.Equals(args.purchasedProduct.definition.id, inApp_NoAds, StringComparison.Ordinal)) {
            Debug.Log(string.Format("TC-ProcessPurchase: PASS. Product: '{0}'", args.purchasedProduct.definition.id));
            PlayerPrefs.SetInt("noads", 1);
            PlayerPrefs.Save();
            gameManager.RemoveBannerAdsOnPurchase();
        } else {
            Debug.Log(string.Format("TC-ProcessPurchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }
        // Complete tells Unity IAP the purchase is finished and need not be delivered again, even
        // for unrecognized products that grant nothing.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason) {
        Debug.Log(string.Format("TC-InApp-OnPurchaseFailed: FAIL. Product: '{0}', Reason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public void BuyNoAds() {
        BuyProductID(inApp_NoAds);
    }
}
