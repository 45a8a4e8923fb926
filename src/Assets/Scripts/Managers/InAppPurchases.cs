/*
 * Connects the game to Unity IAP: it registers one non-consumable ad-removal product and six
 * consumable currency packs, starts store initialization, and grants rewards when purchases come
 * back. The Purchase methods call BuyProductID, which asks the store controller to start a
 * purchase; the store answers later, asynchronously, through ProcessPurchase or OnPurchaseFailed.
 * Rewards go straight into StatsManager's static fields, are written to PlayerPrefs and are shown
 * through the two Text fields. The controller and extension provider are static, so every instance
 * shares them once initialization succeeds.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

public class InAppPurchases : MonoBehaviour, IStoreListener
{
    private static InAppPurchases instance;
    public static InAppPurchases Instance
    {
        get
        {
            // The lookup runs only while the cache is empty, so after the first hit every read
            // returns the same object; if no object is found, null is returned and the next read
            // searches again.
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(InAppPurchases)) as InAppPurchases;
            }
            return instance;
        }
    }

    public Text coinText;
    public Text haloText;

    public static string SKU_PURCHASE_REMOVEADS = "com.megusgames.runemojirun.removeads";

    public static string SKU_PURCHASE_COINSPACKONE = "com.megusgames.runemojirun.coinspkg1";
    public static string SKU_PURCHASE_COINSPACKTWO = "com.megusgames.runemojirun.coinspkg2";
    public static string SKU_PURCHASE_COINSPACKTHREE = "com.megusgames.runemojirun.coinspkg3";

    public static string SKU_PURCHASE_GEMSPACKONE = "com.megusgames.runemojirun.gemspkg1";
    public static string SKU_PURCHASE_GEMSPACKTWO = "com.megusgames.runemojirun.gemspkg2";
    public static string SKU_PURCHASE_GEMSPACKTHREE = "com.megusgames.runemojirun.gemspkg3";

    /// <summary>
    /// OnInitialized is the only code that sets these two fields, and IsInitialized treats the
    /// store as ready only when both are non-null.
    /// </summary>
    private static IStoreController m_StoreController;
    private static IExtensionProvider m_StoreExtensionProvider;

    private static System.Action<bool> cm;

    void Start()
    {
        // The fields are static, so a later InAppPurchases skips initialization once an earlier
        // one has succeeded.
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

       // Initialization is asynchronous: Initialize returns at once and the result arrives through
       // OnInitialized or OnInitializeFailed, so BuyProductID refuses purchases until then.
       var builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());

       builder.AddProduct(SKU_PURCHASE_REMOVEADS, ProductType.NonConsumable);

       builder.AddProduct(SKU_PURCHASE_COINSPACKONE, ProductType.Consumable);
       builder.AddProduct(SKU_PURCHASE_COINSPACKTWO, ProductType.Consumable);
       builder.AddProduct(SKU_PURCHASE_COINSPACKTHREE, ProductType.Consumable);

       builder.AddProduct(SKU_PURCHASE_GEMSPACKONE, ProductType.Consumable);
       builder.AddProduct(SKU_PURCHASE_GEMSPACKTWO, ProductType.Consumable);
       builder.AddProduct(SKU_PURCHASE_GEMSPACKTHREE, ProductType.Consumable);

        UnityPurchasing.Initialize(this, builder);
    }

    private bool IsInitialized()
    {
        return m_StoreController != null && m_StoreExtensionProvider != null;
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        Debug.Log("OnInitialized: PASS");
        m_StoreController = controller;
        m_StoreExtensionProvider = extensions;
    }
    /// <summary>
    /// The product id is compared ordinally against each SKU, and the matching reward is added to
    /// the static totals and stored in PlayerPrefs. For example, with 1000 coins, buying the second
    /// coin pack gives 8500, which is written under "Coins" before the UI text is refreshed.
    /// </summary>
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {

        // This function is where you check the incoming purchase's ID, and take appropriate action. Eg:
        if (String.Equals(args.purchasedProduct.definition.id, SKU_PURCHASE_REMOVEADS, StringComparison.Ordinal))
        {
            // Ad removal is stored as the flag value 1; _GameManager shows interstitials only
            // while this flag is 0.
            StatsManager._removeAds = 1;
            PlayerPrefs.SetInt("RemoveAds", StatsManager._removeAds);
            Debug.Log(SKU_PURCHASE_REMOVEADS + " Purchased Successfully.");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, SKU_PURCHASE_COINSPACKONE, StringComparison.Ordinal))
        {
            StatsManager._coins += 2500;
            PlayerPrefs.SetInt("Coins", StatsManager._coins);
            UpdateInGameCurrency();
            Debug.Log(SKU_PURCHASE_COINSPACKONE + " Purchased Successfully.");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, SKU_PURCHASE_COINSPACKTWO, StringComparison.Ordinal))
        {
            StatsManager._coins += 7500;
            PlayerPrefs.SetInt("Coins", StatsManager._coins);
            UpdateInGameCurrency();
            Debug.Log(SKU_PURCHASE_COINSPACKTWO + " Purchased Successfully.");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, SKU_PURCHASE_COINSPACKTHREE, StringComparison.Ordinal))
        {
            StatsManager._coins += 15000;
            PlayerPrefs.SetInt("Coins", StatsManager._coins);
            UpdateInGameCurrency();
            Debug.Log(SKU_PURCHASE_COINSPACKTHREE + " Purchased Successfully.");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, SKU_PURCHASE_GEMSPACKONE, StringComparison.Ordinal))
        {
            StatsManager._gems += 20;
            PlayerPrefs.SetInt("Gems", StatsManager._gems);
            UpdateInGameCurrency();
            Debug.Log(SKU_PURCHASE_GEMSPACKONE + " Purchased Successfully.");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, SKU_PURCHASE_GEMSPACKTWO, StringComparison.Ordinal))
        {
            StatsManager._gems += 50;
            PlayerPrefs.SetInt("Gems", StatsManager._gems);
            UpdateInGameCurrency();
            Debug.Log(SKU_PURCHASE_GEMSPACKTWO + " Purchased Successfully.");
        }

        else if (String.Equals(args.purchasedProduct.definition.id, SKU_PURCHASE_GEMSPACKTHREE, StringComparison.Ordinal))
        {
            StatsManager._gems += 100;
            PlayerPrefs.SetInt("Gems", StatsManager._gems);
            UpdateInGameCurrency();
            Debug.Log(SKU_PURCHASE_GEMSPACKTHREE + " Purchased Successfully.");
        }

        else
        {
            // Unknown ids are only logged; nothing is granted, but the method still returns
            // Complete below.
            Debug.Log(String.Format("Purchase: FAIL. Unrecognized product: '{0}'", args.purchasedProduct.definition.id));
        }

        PlayerPrefs.Save();

        // Complete tells the store that the purchase is fully handled, so it is not delivered
        // again; every path returns it, including unrecognized ids.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
       Debug.Log(String.Format("OnPurchaseFailed: FAIL. Product: '{0}', PurchaseFailureReason: {1}", product.definition.storeSpecificId, failureReason));
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("OnInitializeFailed InitializationFailureReason:" + error);
    }

    /// <summary>
    /// The method only logs unless the store is ready and the id maps to a product the store
    /// reports as available. Otherwise it starts the purchase, and the outcome comes back later
    /// through ProcessPurchase or OnPurchaseFailed.
    /// </summary>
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

    public void PurchaseRemoveAds()
    {
        BuyProductID(SKU_PURCHASE_REMOVEADS);
    }

    public void PurchaseCoinsPackOne()
    {
        BuyProductID(SKU_PURCHASE_COINSPACKONE);
    }

    public void PurchaseCoinsPackTwo()
    {
        BuyProductID(SKU_PURCHASE_COINSPACKTWO);
    }

    public void PurchaseCoinsPackThree()
    {
        BuyProductID(SKU_PURCHASE_COINSPACKTHREE);
    }

    public void PurchaseGemsPackOne()
    {
        BuyProductID(SKU_PURCHASE_GEMSPACKONE);
    }

    public void PurchaseGemsPackTwo()
    {
       BuyProductID(SKU_PURCHASE_GEMSPACKTWO);
    }

    public void PurchaseGemsPackThree()
    {
       BuyProductID(SKU_PURCHASE_GEMSPACKTHREE);
    }

    public void RestorePurchases()
    {
        if (!IsInitialized())
        {
            Debug.Log("RestorePurchases FAIL. Not initialized.");
            return;
        }

        // Restore goes through the Apple extension, so it runs only on iPhone and macOS players;
        // on other platforms it only logs.
        if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXPlayer)
        {
            Debug.Log("RestorePurchases started ...");

            var apple = m_StoreExtensionProvider.GetExtension<IAppleExtensions>();
            // The callback only logs the result; any restored product is granted through
            // ProcessPurchase, not here.
            apple.RestoreTransactions((result) => { Debug.Log("RestorePurchases continuing: " + result + ". If no further messages, no purchases available to restore."); });
        }
        else
        {
            Debug.Log("RestorePurchases FAIL. Not supported on this platform. Current = " + Application.platform);
        }
    }

    /// <summary>
    /// Both coinText and haloText must be assigned; haloText shows the gem total.
    /// </summary>
    public void UpdateInGameCurrency()
    {
        // Update In-Game Coin Text
        coinText.text = StatsManager._coins.ToString();

        // Update In-Game Gem Text
        haloText.text = StatsManager._gems.ToString();
    }
}
