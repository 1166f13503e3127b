using System;

/// <summary>
/// A store receipt kept until the server has taken it.
/// </summary>
[Serializable]
public class ReceiptData
{
	/// <summary>ストアの商品ID</summary>
	public string productId;
	/// <summary>レシート</summary>
	public string receipt;
	/// <summary>トランザクションID</summary>
	public string transactionID;

	/// <summary>Receipt of a purchase.</summary>
	public ReceiptData(string productId, string receipt, string transactionID)
	{
		this.productId = productId;
		this.receipt = receipt;
		this.transactionID = transactionID;
	}
}
