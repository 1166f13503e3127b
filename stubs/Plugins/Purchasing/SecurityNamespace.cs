// Stands in for Unity IAP's receipt validation (UnityEngine.Purchasing.Security): PurchaseManager
// imports the namespace but calls nothing in it, so only the namespace is declared.
namespace UnityEngine.Purchasing.Security
{
}
