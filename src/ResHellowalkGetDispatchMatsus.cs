/*
 * Response that lists the dispatch matsus as DispatchMatsuData.
 */
using System.Collections.Generic;

[System.Serializable]
public class ResHellowalkGetDispatchMatsus : ResBase
{
	public List<DispatchMatsuData> dispatch_matsus;
}
