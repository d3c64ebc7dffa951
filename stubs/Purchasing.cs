// Stand-in for Unity IAP (UnityEngine.Purchasing), a billing service: the store it hands to the
// listener fails every purchase, as nothing is ever paid.
namespace UnityEngine.Purchasing;

public interface IExtensionProvider { }

public interface IStoreController
{
    void InitiatePurchase(string productId);
}

public interface IStoreListener
{
    void OnInitialized(IStoreController controller, IExtensionProvider extensions);
    PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
    void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
}

public enum ProductType { NonConsumable }
public enum PurchaseProcessingResult { Complete }
public enum PurchaseFailureReason { PaymentDeclined }

public class ProductDefinition
{
    public string id;
}

public class Product
{
    public ProductDefinition definition;
    public Product(string id) => definition = new ProductDefinition { id = id };
}

public class PurchaseEventArgs
{
    public Product purchasedProduct;
    public PurchaseEventArgs(Product purchasedProduct) => this.purchasedProduct = purchasedProduct;
}

public class StandardPurchasingModule
{
    public static StandardPurchasingModule Instance() => new();
}

public class ConfigurationBuilder
{
    public static ConfigurationBuilder Instance(StandardPurchasingModule module) => new();
    public ConfigurationBuilder AddProduct(string id, ProductType type) => this;
}

public static class UnityPurchasing
{
    /// <summary>
    /// Here OnInitialized comes at once, inside Initialize, with null extensions; Unity IAP calls
    /// back only later, after the store answers.
    /// </summary>
    public static void Initialize(IStoreListener listener, ConfigurationBuilder builder) => listener.OnInitialized(new UnpaidStore(listener), null);
}

class UnpaidStore(IStoreListener listener) : IStoreController
{
    public void InitiatePurchase(string productId) => listener.OnPurchaseFailed(new Product(productId), PurchaseFailureReason.PaymentDeclined);
}
