// Stands in for Unity IAP (UnityEngine.Purchasing): the store itself, not part of Unity IAP's API. No store is reached: every purchase is answered
// unpaid (PurchasingUnavailable) unless a test has called StoreStandIn.ApproveNextPurchaseForTest.
// Restoring finds nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// The store: answers purchases unpaid.
	/// </summary>
	internal class StandInStore : IStoreController, IExtensionProvider, IAppleExtensions
	{
		private readonly IStoreListener m_Listener;

		public ProductCollection products { get; private set; }

		public StandInStore(IStoreListener listener, List<Product> products)
		{
			m_Listener = listener;
			this.products = new ProductCollection(products);
		}

		public void InitiatePurchase(Product product)
		{
			string receipt = StoreStandIn.TakeApproval();
			if (receipt == null)
			{
				Debug.Log("Billing stand-in: purchase of " + product.definition.id + " answered unpaid");
				m_Listener.OnPurchaseFailed(product, PurchaseFailureReason.PurchasingUnavailable);
				return;
			}
			product.receipt = receipt;
			product.transactionID = Guid.NewGuid().ToString();
			m_Listener.ProcessPurchase(new PurchaseEventArgs(product));
		}

		public void ConfirmPendingPurchase(Product product)
		{
		}

		public T GetExtension<T>()
		{
			return (T)(object)this;
		}

		public void RestoreTransactions(Action<bool> callback)
		{
			callback(true);
		}
	}
}
