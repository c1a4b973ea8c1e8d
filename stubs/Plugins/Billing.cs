// Stand-in for the Android plugin's billing service: it connects and lists products, but answers every purchase unpaid.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace SA.Android.Games.Billing {
	public class AndroidInAppPurchaseManager {
		// Google Play billing response codes.
		private const int OK = 0;
		private const int USER_CANCELED = 1;
		private const int SERVICE_UNAVAILABLE = 2;

		public static event Action<BillingResult> ActionProductPurchased;
		public static event Action<BillingResult> ActionBillingSetupFinished;
		public static event Action<BillingResult> ActionRetrieveProducsFinished;

		public static AndroidInAppPurchaseManager Client { get; private set; } = new AndroidInAppPurchaseManager();

		// Nothing here sets it: only tests do, by reflection, to make purchases go through.
		private bool paid;
		private readonly List<string> products = new List<string>();
		private readonly AndroidInventory inventory = new AndroidInventory();

		private AndroidInAppPurchaseManager() {
		}

		public bool IsConnected { get; private set; }

		public AndroidInventory Inventory {
			get {
				return inventory;
			}
		}

		public void AddProduct(string sku) {
			products.Add(sku);
			Engine.Effect("billing", "add product " + sku);
		}

		public void Connect(string base64EncodedPublicKey) {
			IsConnected = true;
			Engine.Effect("billing", "connect to billing: connected");
			ActionBillingSetupFinished?.Invoke(new BillingResult(OK, "connected", null));
		}

		public void RetrieveProducDetails() {
			if (IsConnected) {
				Engine.Effect("billing", "retrieve product details: " + string.Join(", ", products));
				ActionRetrieveProducsFinished?.Invoke(new BillingResult(OK, "retrieved", null));
			} else {
				Engine.Effect("billing", "retrieve product details: failed, not connected");
				ActionRetrieveProducsFinished?.Invoke(new BillingResult(SERVICE_UNAVAILABLE, "not connected", null));
			}
		}

		public void Purchase(string sku) {
			GooglePurchaseTemplate purchase = new GooglePurchaseTemplate(sku);
			if (paid) {
				inventory.Add(sku);
				Engine.Effect("billing", "purchase " + sku + ": paid");
				ActionProductPurchased?.Invoke(new BillingResult(OK, "paid", purchase));
			} else {
				Engine.Effect("billing", "purchase " + sku + ": declined");
				ActionProductPurchased?.Invoke(new BillingResult(USER_CANCELED, "declined", purchase));
			}
		}
	}

	public class AndroidInventory {
		private readonly HashSet<string> purchased = new HashSet<string>();

		internal AndroidInventory() {
		}

		internal void Add(string sku) {
			purchased.Add(sku);
		}

		public bool IsProductPurchased(string sku) {
			bool owned = purchased.Contains(sku);
			Engine.Effect("billing", "inventory: " + sku + (owned ? " purchased" : " not purchased"));
			return owned;
		}
	}

	public class BillingResult {
		internal BillingResult(int response, string message, GooglePurchaseTemplate purchase) {
			Response = response;
			Message = message;
			Purchase = purchase;
		}

		public bool IsSuccess {
			get {
				return Response == 0;
			}
		}

		public int Response { get; private set; }
		public string Message { get; private set; }
		public GooglePurchaseTemplate Purchase { get; private set; }
	}

	public class GooglePurchaseTemplate {
		internal GooglePurchaseTemplate(string sku) {
			SKU = sku;
		}

		public string SKU { get; private set; }
	}
}
