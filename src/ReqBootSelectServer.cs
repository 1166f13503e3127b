/// <summary>
/// Server-selection request that carries a version string beside id.
/// </summary>
[System.Serializable]
public class ReqBootSelectServer : ReqBase
{
	public string version;
}
