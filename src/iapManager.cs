/*
 * Registers the character and ad-removal products as non-consumable on Start and keeps the
 * controller that OnInitialized hands back. buyCharacter and removeAdds start purchases through
 * that controller, so either one throws NullReferenceException if called before the callback. A
 * purchase that goes through is recorded by ProcessPurchase as a yes string in PlayerPrefs, while
 * a failure is only logged.
 */
using UnityEngine;
using UnityEngine.Purchasing;

public class iapManager : MonoBehaviour, IStoreListener
{
    IStoreController store;
    public string characterProduct = "character";
    public string removeAdsProduct = "remove_ads";

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        builder.AddProduct(characterProduct, ProductType.NonConsumable);
        builder.AddProduct(removeAdsProduct, ProductType.NonConsumable);
        UnityPurchasing.Initialize(this, builder);
    }

    #region buy
    public void buyCharacter()
    {
        store.InitiatePurchase(characterProduct);
    }

    public void removeAdds()
    {
        store.InitiatePurchase(removeAdsProduct);
    }
    #endregion

    #region store listener
    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        store = controller;
    }

    // Only a completed purchase unlocks its product; uiManager reads these keys.
    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e)
    {
        if (e.purchasedProduct.definition.id == characterProduct)
        {
            PlayerPrefs.SetString("character_Bought", "yes");
        }
        else if (e.purchasedProduct.definition.id == removeAdsProduct)
        {
            PlayerPrefs.SetString("ads_removed", "yes");
        }
        // A product id that matches neither field still completes, with nothing saved.
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason reason)
    {
        Debug.Log("purchase of " + product.definition.id + " failed: " + reason);
    }
    #endregion
}
