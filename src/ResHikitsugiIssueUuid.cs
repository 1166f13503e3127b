/// <summary>
/// Response that carries the issued uuid string.
/// </summary>
[System.Serializable]
public class ResHikitsugiIssueUuid : ResBase
{
	public string uuid;
}
