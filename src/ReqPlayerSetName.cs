/// <summary>
/// Name-change request that carries the new name string.
/// </summary>
[System.Serializable]
public class ReqPlayerSetName : ReqBase
{
	public string name;
}
