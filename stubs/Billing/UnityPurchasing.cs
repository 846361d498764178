// Stand-in for Unity IAP (UnityEngine.Purchasing): the store knows the products and prices of stubs/server/products.txt
// ("productId price"); a purchase is declined unless a test marked the product paid; restore replays owned products only.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine.Purchasing
{
	public class ProductMetadata { public string localizedPriceString; }
	public class ProductDefinition { public string id; }
	public class Product { public ProductDefinition definition; public ProductMetadata metadata; }

	public class ProductCollection
	{
		public Product[] all;
		public Product WithID(string id) { return all.FirstOrDefault(p => p.definition.id == id); }
	}

	public class PurchaseEventArgs { public Product purchasedProduct; }
	public enum PurchaseProcessingResult { Complete, Pending }
	/// <summary>
	/// Only three reasons here, where Unity's enum has more, such as UserCancelled.
	/// </summary>
	public enum PurchaseFailureReason { PaymentDeclined, ProductUnavailable, Unknown }
	public enum InitializationFailureReason { NoProductsAvailable }

	public interface IStoreController
	{
		ProductCollection products { get; }
		void InitiatePurchase(string productId);
		void RestoreTransactions(Action<bool> done);
	}

	public interface IStoreListener
	{
		void OnInitialized(IStoreController controller);
		void OnInitializeFailed(InitializationFailureReason error);
		PurchaseProcessingResult ProcessPurchase(PurchaseEventArgs e);
		void OnPurchaseFailed(Product product, PurchaseFailureReason reason);
	}

	public static class BillingStandIn
	{
		internal static HashSet<string> paid = new HashSet<string>();
		public static void MarkPaid(string productId) { paid.Add(productId); }
	}

	class StoreController : IStoreController
	{
		public ProductCollection products { get; set; }
		public IStoreListener listener;

		/// <summary>
		/// Answers within this call, while Unity IAP reports the outcome later; the result
		/// ProcessPurchase returns is ignored here, whereas in Unity, Pending keeps the purchase
		/// open until confirmed.
		/// </summary>
		public void InitiatePurchase(string productId)
		{
			Product p = products.WithID(productId);
			if (p == null)
				listener.OnPurchaseFailed(null, PurchaseFailureReason.ProductUnavailable);
			else if (BillingStandIn.paid.Contains(productId))
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
			else {
				EngineHost.Report("billing: payment declined for " + productId);
				listener.OnPurchaseFailed(p, PurchaseFailureReason.PaymentDeclined);
			}
		}

		public void RestoreTransactions(Action<bool> done)
		{
			foreach (Product p in products.all.Where(p => BillingStandIn.paid.Contains(p.definition.id)))
				listener.ProcessPurchase(new PurchaseEventArgs { purchasedProduct = p });
			done(true);
		}
	}

	public static class UnityPurchasing
	{
		public static void Initialize(IStoreListener listener, params string[] productIds)
		{
			Product[] all = File.ReadAllLines(ServerFiles.Find("products.txt")).Select(l => l.Split(' ', 2)).Where(p => productIds.Contains(p[0]))
				.Select(p => new Product { definition = new ProductDefinition { id = p[0] }, metadata = new ProductMetadata { localizedPriceString = p[1] } }).ToArray();
			if (all.Length == 0)
				listener.OnInitializeFailed(InitializationFailureReason.NoProductsAvailable);
			else
				listener.OnInitialized(new StoreController { products = new ProductCollection { all = all }, listener = listener });
		}
	}
}
