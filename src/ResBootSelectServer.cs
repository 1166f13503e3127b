/// <summary>
/// Server-selection response with two URL strings and a review flag.
/// </summary>
[System.Serializable]
public class ResBootSelectServer : ResBase
{
	public string url_api;
	public string url_ab;
	public bool review;
}
