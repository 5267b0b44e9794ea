/*
 * Connects the Google Play billing plugin to game unlocks. Event handlers are attached in OnEnable
 * and removed in OnDisable. Start initialises billing and queries three SKUs once per process,
 * storing prices by product id. A successful purchase is consumed, mapped to a GameVars unlock
 * that is saved, and the current scene is reloaded so its screens reflect the change.
 */
using System.Collections.Generic;
using Prime31;
using UnityEngine;
using UnityEngine.UI;

public class IAPManager : MonoBehaviour
{
    public static IAPManager Instance;

    /// <summary>
    /// Static so a reloaded scene skips the query; only the success handler sets it, so after a
    /// failed query the next Start tries again.
    /// </summary>
    private static bool productsLoaded = false;
    /// <summary>
    /// Product id to the store's formatted price string, filled by the inventory query.
    /// </summary>
    public static Dictionary<string, string> IAPAmounts = new Dictionary<string, string>();
    private string androidPublicKey = @"YOUR_GOOGLE_PLAY_PUBLIC_KEY";

    private void Awake()
    {
        Instance = this;
    }

    // Use this for initialization
    private void Start()
    {
        if (!productsLoaded)
        {
            LoadProducts();
        }
    }

    private void OnEnable()
    {
        Debug.Log("StoreManager OnEnable");
        GoogleIABManager.queryInventorySucceededEvent += queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent += queryInventoryFailedEvent;
        GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
    }

    public void LoadProducts()
    {
        Debug.Log("Load Products");
        GoogleIAB.init(androidPublicKey);
        Debug.Log("GoogleIAB.init");
        string[] skus = new string[]
            {"traffic_racing_unlock_car1", "traffic_racing_unlock_car2", "unlock_desert_level"};
        GoogleIAB.queryInventory(skus);
        Debug.Log("GoogleIAB.queryInventory");
    }

    public void BuyItem(string purchaseId)
    {
        Debug.Log(string.Format("buy {0}", purchaseId));
        GoogleIAB.purchaseProduct(purchaseId);
    }

    private void purchaseSucceededEvent(GooglePurchase purchase)
    {
        Debug.Log("purchaseSucceededEvent: " + purchase);
        // A consumed product can be bought again on Google Play, so ownership is kept only through
        // the unlock flags saved in GameVars.
        GoogleIAB.consumeProduct(purchase.productId);
        if (purchase.productId == "unlock_desert_level")
        {
            GameVars.SaveUnlockedDesert();
        }

        // The two car SKUs unlock the two cars that are locked by default in GameVars.
        if (purchase.productId == "traffic_racing_unlock_car1")
        {
            GameVars.SaveUnlockedCar("SLS");
        }

        if (purchase.productId == "traffic_racing_unlock_car2")
        {
            GameVars.SaveUnlockedCar("Ferrari");
        }

        // Reloads the current scene so the unlock just saved is read again.
        Application.LoadLevel(Application.loadedLevelName);
    }

    private void purchaseFailedEvent(string error, int response)
    {
        Debug.Log("purchaseFailedEvent: " + error);
    }

    private void queryInventorySucceededEvent(List<GooglePurchase> purchases, List<GoogleSkuInfo> skus)
    {
        Debug.Log(string.Format("queryInventorySucceededEvent. total purchases: {0}, total skus: {1}", purchases.Count,
            skus.Count));
        Utils.logObject(purchases);
        Utils.logObject(skus);
        foreach (GoogleSkuInfo sku in skus)
        {
            IAPAmounts.Add(sku.productId, sku.price);
        }

        productsLoaded = true;
    }

    private void queryInventoryFailedEvent(string reason)
    {
        Debug.Log(string.Format("queryInventoryFailedEvent : {0}", reason));
    }

    private void OnDisable()
    {
        // Remove all event handlers
        GoogleIABManager.queryInventorySucceededEvent -= queryInventorySucceededEvent;
        GoogleIABManager.queryInventoryFailedEvent -= queryInventoryFailedEvent;
        GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
        GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
    }
}
