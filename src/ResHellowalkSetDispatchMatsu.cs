/// <summary>
/// Returns the dispatch matsu after it has been set.
/// </summary>
[System.Serializable]
public class ResHellowalkSetDispatchMatsu : ResBase
{
	public DispatchMatsuData dispatch_matsu;
}
