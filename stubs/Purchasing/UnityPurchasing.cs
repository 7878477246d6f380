// Stand-in for the Unity IAP plugin (UnityEngine.Purchasing): a store that initializes at once
// with the products added and answers every purchase unpaid (OnPurchaseFailed, PaymentDeclined),
// unless a test's own call has set StandInStore.PayNextPurchase: then ProcessPurchase gets a
// Google Play receipt in the store's JSON form. No receipt server is part of it.
using System;
using System.Collections.Generic;
using System.Text.Json;

namespace UnityEngine.Purchasing
{
	public enum ProductType
	{
		Consumable,
		NonConsumable,
		Subscription
	}

	public enum PurchaseProcessingResult
	{
		Complete,
		Pending
	}

	public enum InitializationFailureReason
	{
		PurchasingUnavailable,
		NoProductsAvailable,
		AppNotKnown
	}

	public enum PurchaseFailureReason
	{
		PurchasingUnavailable,
		ExistingPurchasePending,
		ProductUnavailable,
		SignatureInvalid,
		UserCancelled,
		PaymentDeclined,
		DuplicateTransaction,
		Unknown
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason failureReason);
	}

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(Product product);
	}

	public interface IStoreExtension
	{
	}

	public interface IAppleExtensions : IStoreExtension
	{
		void RestoreTransactions(Action<bool> callback);
	}

	public interface IExtensionProvider
	{
		T GetExtension<T>() where T : IStoreExtension;
	}

	public interface IPurchasingModule
	{
	}

	public class ProductDefinition
	{
		public string id { get; private set; }
		public string storeSpecificId { get; private set; }
		public ProductType type { get; private set; }

		public ProductDefinition(string id, string storeSpecificId, ProductType type)
		{
			this.id = id;
			this.storeSpecificId = storeSpecificId;
			this.type = type;
		}
	}

	public class ProductMetadata
	{
		public string localizedPriceString { get; private set; }

		public ProductMetadata(string localizedPriceString)
		{
			this.localizedPriceString = localizedPriceString;
		}
	}

	public class Product
	{
		public ProductDefinition definition { get; private set; }
		public ProductMetadata metadata { get; private set; }
		/// <summary>
		/// Every product is available to purchase in this stub; in Unity IAP the flag comes from
		/// what the store reports for the product.
		/// </summary>
		public bool availableToPurchase { get; private set; }
		public string receipt { get; internal set; }

		internal Product(ProductDefinition definition, ProductMetadata metadata)
		{
			this.definition = definition;
			this.metadata = metadata;
			availableToPurchase = true;
		}
	}

	public class ProductCollection
	{
		readonly List<Product> all = new List<Product>();

		internal ProductCollection(IEnumerable<Product> products)
		{
			all.AddRange(products);
		}

		public Product WithID(string id)
		{
			return all.Find(p => p.definition.id == id);
		}
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct { get; private set; }

		internal PurchaseEventArgs(Product product)
		{
			purchasedProduct = product;
		}
	}

	public class StandardPurchasingModule : IPurchasingModule
	{
		static readonly StandardPurchasingModule instance = new StandardPurchasingModule();

		public static StandardPurchasingModule Instance()
		{
			return instance;
		}
	}

	public class ConfigurationBuilder
	{
		internal readonly List<ProductDefinition> products = new List<ProductDefinition>();

		/// <summary>
		/// The module argument is ignored in this stub, whereas Unity IAP builds its configuration
		/// from the modules it is given.
		/// </summary>
		public static ConfigurationBuilder Instance(IPurchasingModule module)
		{
			return new ConfigurationBuilder();
		}

		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			// The same id given twice (the game adds "test" as two kinds) is kept once.
			if (!products.Exists(p => p.id == id))
				products.Add(new ProductDefinition(id, id, type));
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			var list = new List<Product>();
			foreach (var definition in builder.products)
				list.Add(new Product(definition, new ProductMetadata(StandInStore.PriceOf(definition.id))));
			Debug.Log("Unity IAP stand-in: store ready with " + list.Count + " products");
			var store = new StandInStore(listener, new ProductCollection(list));
			// OnInitialized is called before Initialize returns in this stub, whereas Unity IAP
			// reports initialization later, once the store has answered.
			listener.OnInitialized(store, store);
		}
	}

	/// <summary>
	/// The store that stands in for Google Play. It does not take money: a purchase answers
	/// PaymentDeclined, unless a test has set PayNextPurchase (used once, then reset).
	/// </summary>
	public class StandInStore : IStoreController, IExtensionProvider
	{
		// Test-facing switch: the next purchase is paid. Only a test's own code sets it.
		public static bool PayNextPurchase;

		// Test-facing records: product ids asked for, and the receipts handed out.
		public static readonly List<string> Requested = new List<string>();
		public static readonly List<string> Receipts = new List<string>();

		static int orderNumber;

		readonly IStoreListener listener;

		internal StandInStore(IStoreListener listener, ProductCollection products)
		{
			this.listener = listener;
			this.products = products;
		}

		public ProductCollection products { get; private set; }

		public void InitiatePurchase(Product product)
		{
			Requested.Add(product.definition.id);
			bool pay = PayNextPurchase;
			PayNextPurchase = false;
			if (!pay)
			{
				Debug.Log("Unity IAP stand-in: '" + product.definition.id + "' not paid");
				listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				return;
			}

			orderNumber++;
			string orderId = "GPA.0000-0000-0000-" + orderNumber.ToString("00000");
			string purchaseData = JsonSerializer.Serialize(new Dictionary<string, object>
			{
				["orderId"] = orderId,
				["packageName"] = "com.norrino.computer",
				["productId"] = product.definition.storeSpecificId,
				["purchaseTime"] = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
				["purchaseState"] = 0,
				["purchaseToken"] = "standin-token-" + orderNumber
			});
			string payload = JsonSerializer.Serialize(new Dictionary<string, string>
			{
				["json"] = purchaseData,
				["signature"] = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes("stand-in store, unsigned"))
			});
			product.receipt = JsonSerializer.Serialize(new Dictionary<string, string>
			{
				["Store"] = "GooglePlay",
				["TransactionID"] = orderId,
				["Payload"] = payload
			});
			Receipts.Add(product.receipt);
			Debug.Log("Unity IAP stand-in: '" + product.definition.id + "' paid by a test, receipt " + orderId);
			// The PurchaseProcessingResult returned is ignored here, so Pending changes nothing,
			// unlike Unity IAP, which keeps a pending purchase until it is confirmed.
			listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public T GetExtension<T>() where T : IStoreExtension
		{
			// Any request for IAppleExtensions gets one whose RestoreTransactions answers true at
			// once without contacting a store, unlike Unity IAP on Apple platforms, where it asks
			// the App Store; any other extension type gives the default, null.
			object extension = new AppleExtensions();
			return extension is T ? (T)extension : default(T);
		}

		internal static string PriceOf(string id)
		{
			int won;
			switch (id)
			{
				case "gam_100": won = 1200; break;
				case "gam_300": won = 3300; break;
				case "gam_1000": won = 11000; break;
				case "gam_3000": won = 33000; break;
				case "gam_10000": won = 110000; break;
				default: won = 5500; break;
			}
			return "₩" + won.ToString("N0", System.Globalization.CultureInfo.InvariantCulture);
		}

		class AppleExtensions : IAppleExtensions
		{
			public void RestoreTransactions(Action<bool> callback)
			{
				callback(true);
			}
		}
	}
}
