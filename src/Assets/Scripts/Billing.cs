/*
 * Sells in-game money packs through the OpenIAB plugin for the Google store and adds them to the
 * saved player_money balance. Awake subscribes the handlers and OnDestroy removes them. Start maps
 * the four SKUs and initialises the plugin. Its billing-supported callback queries the inventory
 * and consumes any owned purchases, so packs can be bought again. UI buttons call buy_button with
 * an index, and a successful purchase adds the pack's amount to the stored balance.
 */
using UnityEngine;
using OnePF;

public class Billing : MonoBehaviour {

	public const string SKU_money_10k = "money_10k";
	public const string SKU_money_50k = "money_50k";
	public const string SKU_money_400k = "money_400k";
	public const string SKU_money_1000k = "money_1000k";
    
	public const string googleKey = "YOUR_GOOGLE_PLAY_PUBLIC_KEY";

	// Use this for initialization
	void Awake () {

		// Subscribing here, before Start calls init, makes every handler live before the plugin
		// can raise any callback.
		OpenIABEventManager.billingSupportedEvent += OnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent += OnBillingNotSupported;
		OpenIABEventManager.purchaseSucceededEvent += OnPurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent += OnPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent += OnConsumePurchaseSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent += OnConsumePurchaseFailed;
		OpenIABEventManager.transactionRestoredEvent += OnTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent += OnRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent += OnRestoreFailed;
		OpenIABEventManager.queryInventorySucceededEvent += ProductDataReceived;
	}

	/// <summary>
	/// Removes each handler added in Awake, so the static events keep no reference to a destroyed
	/// object.
	/// </summary>
	void OnDestroy()
	{
		OpenIABEventManager.billingSupportedEvent -= OnBillingSupported;
		OpenIABEventManager.billingNotSupportedEvent -= OnBillingNotSupported;
		OpenIABEventManager.purchaseSucceededEvent -= OnPurchaseSucceded;
		OpenIABEventManager.purchaseFailedEvent -= OnPurchaseFailed;
		OpenIABEventManager.consumePurchaseSucceededEvent -= OnConsumePurchaseSucceeded;
		OpenIABEventManager.consumePurchaseFailedEvent -= OnConsumePurchaseFailed;
		OpenIABEventManager.transactionRestoredEvent -= OnTransactionRestored;
		OpenIABEventManager.restoreSucceededEvent -= OnRestoreSucceeded;
		OpenIABEventManager.restoreFailedEvent -= OnRestoreFailed;
		OpenIABEventManager.queryInventorySucceededEvent -= ProductDataReceived;
	}

	void Start () {
		
		// Each SKU maps to the same identifier in the Google store. These constants are used again
		// both to buy and to credit.
		OpenIAB.mapSku(SKU_money_10k,       OpenIAB_Android.STORE_GOOGLE, SKU_money_10k);
		OpenIAB.mapSku(SKU_money_50k,       OpenIAB_Android.STORE_GOOGLE, SKU_money_50k);
		OpenIAB.mapSku(SKU_money_400k,       OpenIAB_Android.STORE_GOOGLE, SKU_money_400k);
		OpenIAB.mapSku(SKU_money_1000k,       OpenIAB_Android.STORE_GOOGLE, SKU_money_1000k);
		
		OnePF.Options options = new OnePF.Options();
		options.storeKeys.Add(OpenIAB_Android.STORE_GOOGLE, googleKey);
		//Init OpenIAB
		OpenIAB.init(options);
	}

	/// <summary>
	/// Index 0 to 3 picks the 10k, 50k, 400k or 1000k pack. Any other index does nothing.
	/// </summary>
	public void buy_button(int id_button){
        
        if(id_button == 0){
			OpenIAB.purchaseProduct(SKU_money_10k, string.Empty);
		}
        if(id_button == 1){
			OpenIAB.purchaseProduct(SKU_money_50k, string.Empty);
		}
		if(id_button == 2){
			OpenIAB.purchaseProduct(SKU_money_400k, string.Empty);
		}
		if(id_button == 3){
			OpenIAB.purchaseProduct(SKU_money_1000k, string.Empty);
		}
	}

	#region BillingCallbacsBubscribe
	void OnBillingSupported() {
		Debug.Log("Billing is supported");
		
		// Query inventory
		OpenIAB.queryInventory(new string[]{SKU_money_10k});
		// Sends one query per SKU, so each SKU produces its own inventory result.
		OpenIAB.queryInventory(new string[]{SKU_money_50k});
		OpenIAB.queryInventory(new string[]{SKU_money_400k});
		OpenIAB.queryInventory(new string[]{SKU_money_1000k});
	}
	
	void OnBillingNotSupported(string error) {
		Debug.Log("Billing not supported: " + error);
	}
	
	void OnQueryInventoryFailed(string error) {
		Debug.Log("Query inventory failed: " + error);
	}

	/// <summary>
	/// Consumes every owned purchase in the result, so a consumable pack does not stay owned and
	/// can be bought again.
	/// </summary>
	void ProductDataReceived(Inventory inv) {
		var purchases = inv.GetAllPurchases();
		foreach (var purchase in purchases) {
			OpenIAB.consumeProduct(purchase);
		}
	}
    int ammo;
    int pl_m;
	/// <summary>
	/// Reads the stored balance, adds the amount for the bought SKU and writes it back. An unknown
	/// SKU leaves the balance unchanged. Example: a balance of 5000 plus the 50k pack stores 55000.
	/// </summary>
	void OnPurchaseSucceded(Purchase purchase) {
		pl_m = PlayerPrefs.GetInt("player_money");
		if(purchase.Sku == SKU_money_10k){
            pl_m +=10000;
			PlayerPrefs.SetInt("player_money" , pl_m);
		}
		if(purchase.Sku == SKU_money_50k){
            pl_m +=50000;
			PlayerPrefs.SetInt("player_money" , pl_m);
		}
		if(purchase.Sku == SKU_money_400k){
            pl_m +=400000;
			PlayerPrefs.SetInt("player_money" , pl_m);
		}
		if(purchase.Sku == SKU_money_1000k){
            pl_m +=1000000;
			PlayerPrefs.SetInt("player_money" , pl_m);
		}
	}
	
	void OnPurchaseFailed(int errorCode, string error) {
		Debug.Log("Purchase failed: " + error);
	}
	
	void OnConsumePurchaseSucceeded(Purchase purchase) {
		Debug.Log("Consume purchase succeded: " + purchase);
	}
	
	void OnConsumePurchaseFailed(string error) {
		Debug.Log("Consume purchase failed: " + error);
	}
	
	void OnTransactionRestored(string sku) {
		Debug.Log("Transaction restored: " + sku);
	}
	
	void OnRestoreSucceeded() {
		Debug.Log("Transactions restored successfully");
	}
	
	void OnRestoreFailed(string error) {
		Debug.Log("Transaction restore failed: " + error);
	}
	#endregion
}
