// Stand-in for Unity IAP (UnityEngine.Purchasing) and the phone's app store behind it (no store here).
// Every purchase answers unpaid (PaymentDeclined) unless a test's own code sets FakeStore.Pays.
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	public enum ProductType { Consumable, NonConsumable }

	public enum PurchaseProcessingResult { Complete }

	public enum PurchaseFailureReason { PurchasingUnavailable, ProductUnavailable, PaymentDeclined }

	public enum InitializationFailureReason { }

	public static class FakeStore
	{
		// Only a test's own call may set this; nothing else in the project does.
		public static bool Pays { get; set; }
	}

	public class ProductDefinition
	{
		public string id;
	}

	public class Product
	{
		public ProductDefinition definition;
	}

	public class PurchaseEventArgs
	{
		public Product purchasedProduct;
	}

	public interface IExtensionProvider { }

	public interface IStoreController
	{
		void InitiatePurchase(string productId);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller, IExtensionProvider extensions);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public class StandardPurchasingModule
	{
		public static StandardPurchasingModule Instance() { return new StandardPurchasingModule(); }
	}

	public class ConfigurationBuilder
	{
		internal List<Product> products = new List<Product>();

		public static ConfigurationBuilder Instance(StandardPurchasingModule module) { return new ConfigurationBuilder(); }

		/// <summary>
		/// The type is dropped and each product is kept by id alone, unlike Unity IAP, which
		/// records the type in its definition.
		/// </summary>
		public ConfigurationBuilder AddProduct(string id, ProductType type)
		{
			products.Add(new Product { definition = new ProductDefinition { id = id } });
			return this;
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, ConfigurationBuilder builder)
		{
			// Calls OnInitialized synchronously, inside Initialize, with null extensions, unlike
			// Unity IAP, which answers later once the store replies.
			listener.OnInitialized(new StoreController(listener, builder.products.ToArray()), null);
		}

		class StoreController : IStoreController
		{
			IStoreListener listener;
			Product[] products;

			public StoreController(IStoreListener listener, Product[] products)
			{
				this.listener = listener;
				this.products = products;
			}

			public void InitiatePurchase(string productId)
			{
				Product product = System.Array.Find(products, p => p.definition.id == productId);
				if (product == null) {
					listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
				} else if (!FakeStore.Pays) {
					listener.OnPurchaseFailed(product, PurchaseFailureReason.PaymentDeclined);
				} else {
					listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = product });
				}
			}
		}
	}
}
