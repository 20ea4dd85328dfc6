// Stand-in for the OpenIAB billing plugin (namespace OnePF), written from the game's callers: nothing is ever paid,
// so a purchase fails; only a test's own call to OpenIAB.Test_purchase_succeeded makes one succeed. No keys, no network.
using System;
using System.Collections.Generic;

namespace OnePF {

	public class OpenIAB {

		public static void mapSku (string sku, string storeName, string storeSku) {
		}

		/// <summary>
		/// This stub fires billingSupportedEvent at once, whatever the options hold, while the real
		/// plugin checks store support and reports later.
		/// </summary>
		public static void init (Options options) {
			if(OpenIABEventManager.billingSupportedEvent != null) OpenIABEventManager.billingSupportedEvent();
		}

		/// <summary>
		/// Always reports an empty inventory, whichever skus are asked for.
		/// </summary>
		public static void queryInventory (string[] skus) {
			if(OpenIABEventManager.queryInventorySucceededEvent != null) OpenIABEventManager.queryInventorySucceededEvent(new Inventory());
		}

		public static void purchaseProduct (string sku, string developerPayload) {
			if(OpenIABEventManager.purchaseFailedEvent != null) OpenIABEventManager.purchaseFailedEvent(1, "Not paid: " + sku);
		}

		public static void consumeProduct (Purchase purchase) {
			if(OpenIABEventManager.consumePurchaseSucceededEvent != null) OpenIABEventManager.consumePurchaseSucceededEvent(purchase);
		}

		// tests only
		public static void Test_purchase_succeeded (string sku) {
			if(OpenIABEventManager.purchaseSucceededEvent != null) OpenIABEventManager.purchaseSucceededEvent(new Purchase { Sku = sku });
		}
	}

	public class OpenIABEventManager {
		public static Action billingSupportedEvent;
		public static Action<string> billingNotSupportedEvent;
		public static Action<Inventory> queryInventorySucceededEvent;
		public static Action<Purchase> purchaseSucceededEvent;
		public static Action<int, string> purchaseFailedEvent;
		public static Action<Purchase> consumePurchaseSucceededEvent;
		public static Action<string> consumePurchaseFailedEvent;
		public static Action<string> transactionRestoredEvent;
		public static Action restoreSucceededEvent;
		public static Action<string> restoreFailedEvent;
	}

	public class OpenIAB_Android {
		public const string STORE_GOOGLE = "com.google.play";
	}

	public class Options {
		public Dictionary<string, string> storeKeys = new Dictionary<string, string>();
	}

	public class Inventory {
		List<Purchase> purchases = new List<Purchase>();

		public List<Purchase> GetAllPurchases () {
			return purchases;
		}
	}

	public class Purchase {
		public string Sku;
	}
}
