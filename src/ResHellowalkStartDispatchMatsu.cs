/// <summary>
/// Returns the dispatch matsu after it has been started.
/// </summary>
[System.Serializable]
public class ResHellowalkStartDispatchMatsu : ResBase
{
	public DispatchMatsuData dispatch_matsu;
}
