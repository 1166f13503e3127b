// Stands in for Unity IAP (UnityEngine.Purchasing): a product's ids by store.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine.Purchasing
{
	/// <summary>
	/// A product's ids by store: each pair is (store, id).
	/// </summary>
	public class IDs : IEnumerable<KeyValuePair<string, string>>
	{
		private readonly Dictionary<string, string> m_Ids = new Dictionary<string, string>();

		/// <summary>
		/// Sets the id used in the given stores.
		/// </summary>
		public void Add(string id, params string[] stores)
		{
			foreach (string store in stores)
			{
				m_Ids[store] = id;
			}
		}

		/// <summary>
		/// The (store, id) pairs.
		/// </summary>
		public IEnumerator<KeyValuePair<string, string>> GetEnumerator()
		{
			return m_Ids.GetEnumerator();
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}
}
