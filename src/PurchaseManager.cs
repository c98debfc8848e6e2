/*
 * Registers one non-consumable no-ads product with the store at Start and tells GameManager
 * whether the player owns it: once at initialization from its receipt, and again after a purchase
 * goes through. Awake keeps a single instance in the static field, which Program's noads command
 * calls.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener
{
    public static PurchaseManager instance = null;
    private const string noAdsProductId = "no_ads";
    private StoreController storeController;

    void Awake()
    {
        if (instance == null)
            instance = this;
        else if (instance != this)
            Destroy(gameObject);

        DontDestroyOnLoad(gameObject);
    }

    void Start()
    {
        ConfigurationBuilder builder = new ConfigurationBuilder();
        builder.AddProduct(noAdsProductId, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    public void OnInitialized(StoreController controller)
    {
        storeController = controller;
        GameManager.instance.updateBoughtNoAd(controller.WithID(noAdsProductId).hasReceipt);
    }

    public void BuyNoAds()
    {
        // storeController is set only in OnInitialized, so this needs the store to have been
        // initialized from Start first.
        storeController.InitiatePurchase(noAdsProductId);
    }

    public void ProcessPurchase(Product product)
    {
        GameManager.instance.updateBoughtNoAd(true);
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("Purchase of " + product.id + " failed: " + reason);
    }
}
