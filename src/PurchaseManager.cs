/*
 * Sells the coin packs in the app store. Start sets the store up with the three consumables; a
 * pack button calls BuyConsumable, and a completed purchase raises OnPurchaseConsumable, which
 * GameController answers by crediting the coins.
 */
using System;
using UnityEngine;
using UnityEngine.Purchasing;

public class PurchaseManager : MonoBehaviour, IStoreListener
{
    public static event Action<PurchaseEventArgs> OnPurchaseConsumable;

    // Index order matches the pack buttons: 100, 250 and 600 coins.
    public string[] consumableProducts = { "coins_100", "coins_250", "coins_600" };

    IStoreController storeController;

    void Start()
    {
        ConfigurationBuilder builder = ConfigurationBuilder.Instance(StandardPurchasingModule.Instance());
        foreach (string product in consumableProducts)
        {
            builder.AddProduct(product, ProductType.Consumable);
        }
        UnityPurchasing.Initialize(this, builder);
    }

    public void BuyConsumable(int index)
    {
        if (storeController == null)
        {
            Debug.Log("Purchase failed: the store is not set up");
            return;
        }
        storeController.InitiatePurchase(consumableProducts[index]);
    }

    public void OnInitialized(IStoreController controller, IExtensionProvider extensions)
    {
        storeController = controller;
    }

    public void OnInitializeFailed(InitializationFailureReason error)
    {
        Debug.Log("Store setup failed: " + error);
    }

    public PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs args)
    {
        OnPurchaseConsumable?.Invoke(args);
        return PurchaseProcessingResult.Complete;
    }

    public void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason)
    {
        Debug.Log("Purchase of " + product.definition.id + " failed: " + failureReason);
    }
}
