/// <summary>
/// Account-transfer response that returns a uuid string.
/// </summary>
[System.Serializable]
public class ResHikitsugiDoHikitsugi : ResBase
{
	public string uuid;
}
