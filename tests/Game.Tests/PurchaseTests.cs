using System.Collections.Generic;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// Shop billing (billing stand-in): PurchaseManager initialises the store with the shop's products; the
/// store answers a purchase unpaid, so the shop's failure callback runs and the product is free again;
/// a paid purchase blocks a second one until the shop confirms it.
/// </summary>
public class PurchaseTests
{
	// A fresh manager (the game's singleton lives for the whole run) with the products, initialised.
	static PurchaseManager Store(params string[] productIds)
	{
		PurchaseManager manager = new PurchaseManager();
		foreach (string id in productIds)
		{
			Assert.True(manager.AddProduct(id, ProductType.Consumable, "GooglePlay", id));
		}
		bool initialised = false;
		manager.onInitialized = () => initialised = true;
		manager.Initialize();
		Assert.True(initialised);
		Assert.True(manager.isInitialized);
		return manager;
	}

	[Fact]
	public void StoreKnowsTheProductsAndAnswersAPurchaseUnpaid()
	{
		PurchaseManager manager = Store("coin_100", "coin_500");
		List<string> failures = new List<string>();
		bool paid = false;
		PurchaseSuccessDelegate onSuccess = data => paid = true;
		PurchaseFailureDelegate onFailure = (id, reason) => failures.Add(id + ":" + reason);

		Assert.Equal("coin_500", manager.GetProduct("coin_500").definition.id);
		Assert.Null(manager.GetProduct("coin_999"));
		manager.BuyProduct("coin_100", onSuccess, onFailure);
		manager.BuyProduct("coin_100", onSuccess, onFailure);
		manager.BuyProduct("coin_999", onSuccess, onFailure);

		Assert.False(paid);
		Assert.Equal(new[] { "coin_100:PurchasingUnavailable", "coin_100:PurchasingUnavailable", "coin_999:DuplicateTransaction" }, failures);
	}

	[Fact]
	public void PaidPurchaseBlocksASecondOneUntilConfirmed()
	{
		PurchaseManager manager = Store("coin_100");
		List<string> failures = new List<string>();
		ReceiptData receipt = null;
		PurchaseFailureDelegate onFailure = (id, reason) => failures.Add(reason.ToString());

		StoreStandIn.ApproveNextPurchaseForTest("receipt-1");
		manager.BuyProduct("coin_100", data => receipt = data, onFailure);
		manager.BuyProduct("coin_100", data => receipt = null, onFailure);
		manager.ConfirmPendingPurchase("coin_100");
		manager.BuyProduct("coin_100", data => receipt = null, onFailure);

		Assert.Equal("coin_100", receipt.productId);
		Assert.Equal("receipt-1", receipt.receipt);
		Assert.Equal(new[] { "ExistingPurchasePending", "PurchasingUnavailable" }, failures);
	}
}
