// Stand-in for Unity IAP (a billing service): the store starts with no receipts and answers every
// purchase unpaid (failed); only a test's own setting of purchasesGoThrough lets one through.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Purchasing;

public enum ProductType { NonConsumable }

public enum PurchaseFailureReason { PaymentDeclined }

public class Product
{
    public string id;
    public bool hasReceipt;
}

public interface IStoreListener
{
    void OnInitialized(StoreController controller);
    void ProcessPurchase(Product product);
    void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
}

public class ConfigurationBuilder
{
    internal List<Product> products = new List<Product>();

    public void AddProduct(string id, ProductType type) => products.Add(new Product { id = id });
}

public static class UnityPurchasing
{
    public static bool purchasesGoThrough;

    /// <summary>
    /// Calls the listener's OnInitialized at once, inside Initialize, unlike Unity IAP, which
    /// initializes asynchronously and calls back later.
    /// </summary>
    public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => listener.OnInitialized(new StoreController(listener, builder.products));
}

public class StoreController
{
    readonly IStoreListener listener;
    readonly List<Product> products;

    internal StoreController(IStoreListener listener, List<Product> products) => (this.listener, this.products) = (listener, products);

    public Product WithID(string id) => products.First(product => product.id == id);

    public void InitiatePurchase(string productId)
    {
        Product product = WithID(productId);
        product.hasReceipt = UnityPurchasing.purchasesGoThrough;
        if (product.hasReceipt) listener.ProcessPurchase(product);
        else listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
    }
}
