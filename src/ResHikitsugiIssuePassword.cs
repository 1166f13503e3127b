/// <summary>
/// Response that carries the issued password string.
/// </summary>
[System.Serializable]
public class ResHikitsugiIssuePassword : ResBase
{
	public string password;
}
