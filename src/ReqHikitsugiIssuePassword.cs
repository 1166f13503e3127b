/// <summary>
/// Password-issue request that holds a single issue flag.
/// </summary>
[System.Serializable]
public class ReqHikitsugiIssuePassword : ReqBase
{
	public bool issue;
}
