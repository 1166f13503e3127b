using UnityEngine;
using UnityEngine.Purchasing;




/// <summary>Receipt extracted from the first store that OnPurchaseSuccess receives</summary>
public delegate void PurchaseSuccessDelegate(ReceiptData data);

/// <summary>Description of the reason for failed purchase extracted from the first store that OnPurchaseFailure receives</summary>
public delegate void PurchaseFailureDelegate(string productId, PurchaseFailureReason reason);
