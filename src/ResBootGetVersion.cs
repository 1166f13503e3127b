/// <summary>
/// Version response holding app_version beside the inherited err_no and err_msg.
/// </summary>
[System.Serializable]
public class ResBootGetVersion : ResBase
{
	public string app_version;
}
